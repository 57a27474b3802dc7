using System.Linq;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// OS codes to look a driver's INF folders up by ([Devices_INFPath] "&lt;code&gt;_INFPath" of
    /// a CVA file).
    /// </summary>
    public static class GenericOScodeHelper
    {
        /// <summary>
        /// The OS's own code and its generic code, the part before the release ("WT64_23H2" gives
        /// "WT64_23H2" and "WT64"). An empty code gives none.
        /// </summary>
        public static string[] GetGenericOSCode(string ssmName)
        {
            if (string.IsNullOrWhiteSpace(ssmName))
            {
                return new string[0];
            }
            string code = ssmName.Trim();
            return new[] { code, code.Split('_')[0] }.Distinct().ToArray();
        }
    }
}
