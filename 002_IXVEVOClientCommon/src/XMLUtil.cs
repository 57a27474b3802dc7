/*
 * Moves a timestamp string forward by two minutes.
 */
using System;

namespace IXVEVO.Client.Common
{
    public class XMLUtil
    {
        //修改时间速度为2分钟，以便保证下载
        public String ModifyDate(String strIPDate)
        {
            DateTime dt;
            String strNewOutDate = "";
            // A "T" separator becomes a space before parsing. Blank input returns an empty string,
            // and unparsable text throws.
            strIPDate = strIPDate.Replace("T", " ");
            if (strIPDate.Trim() != "")
            {
                dt = DateTime.Parse(strIPDate);
                dt=dt.AddMinutes(2);
                strNewOutDate = dt.ToString("yyyy-MM-ddTHH:mm:ss");
            }
            return strNewOutDate;
        }
    }
}
