/*
 * Holds the input values for a task sequence step as public fields, and builds a single text
 * summary of them for logging. GetDataToPrint writes a start and an end debug entry around the
 * summary, and calls FormatDataToPrint once for each field it includes.
 */
using System;
using System.Text;
using IXVEVO.Client.Common;

namespace IXVEVO.Client.SccmIntegrationKit
{
	/// <summary>
	/// Set Task Sequence step's Input.
	/// </summary>
	public class TaskSequenceInput
	{
        /// <summary>
        /// Printed through bool.ToString, so it shows as 'True' or 'False'.
        /// </summary>
        public bool SetBIOSConfig = false;

        /// <summary>
        /// Joins the pairs with no separator, for example
        /// "SetBIOSConfig='False'AccountName=''OSPackageId=''...". Password, ConfirmPassword and
        /// IsOSImage are not part of the output.
        /// </summary>
        public string GetDataToPrint(IXVEVO.Client.Common.SimpleLog log)
        {
            try
            {
                SimpleLog.WriteDebugLog(IXVEVO.Client.Common.FormatLogString.FormatMethodStart("GetDataToPrint"), log);

                StringBuilder sb = new StringBuilder();
                sb.Append(FormatDataToPrint("SetBIOSConfig", this.SetBIOSConfig.ToString()));                

                sb.Append(FormatDataToPrint("AccountName", this.AccountName));
                sb.Append(FormatDataToPrint("OSPackageId", this.OSPackageId));
                sb.Append(FormatDataToPrint("HpClientHWConfigPackageId", this.HpClientHWConfigPackageId));
                sb.Append(FormatDataToPrint("HpClientRebootPackageId", this.HPClientSupportToolsPackageId));
                sb.Append(FormatDataToPrint("DriverPackageId", this.DriverPackageId));
                sb.Append(FormatDataToPrint("SccmClientPackageId", this.SccmClientPackageId));                

                SimpleLog.WriteDebugLog(IXVEVO.Client.Common.FormatLogString.FormatMethodEnd("GetDataToPrint"), log);

                return sb.ToString();
            }
            catch (Exception)
            {                
                // On any exception the end entry is not logged and the caller gets an empty
                // string.
                return string.Empty;
            }
        }

        private string FormatDataToPrint(string fieldName, string value)
        {
            // A null value formats as empty, giving for example "DriverPackageId=''".
            return string.Format("{0}='{1}'", fieldName, value);
        }

        #region Properties
        public string AccountName = string.Empty;
        public string Password = string.Empty;
        public string ConfirmPassword = string.Empty;
        public string HpClientHWConfigPackageId = string.Empty;
        public string HPClientSupportToolsPackageId = string.Empty;
        public string DriverPackageId = string.Empty;
        public string SccmClientPackageId = string.Empty;
        public string OSPackageId = string.Empty;
        public bool IsOSImage = true;
        #endregion

    }
}
