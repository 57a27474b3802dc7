namespace IXVEVO.Client.SccmCommon {
    using IXVEVO.Common.Utilities;
    using Serilog;
    using System;
    using System.IO;
    using System.Net;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;

    /// <summary>
    /// CVA file download class
    /// </summary>
    public class DownloadCVASoftpaq {

        
        private static string baseURI = "http://ftp.downloads.example";
        private static string baseURIRegEx = @"http://ftp\.downloads\.example/.*";
        private static string baseSubURI = "/pub/softpaq/";
        private static string cvaExtension = ".cva";

        /// <summary>
        /// Only DownloadSuccess, ParameterError, WebException and OtherException are returned by
        /// the shown code.
        /// </summary>
        public enum DownloadStatus {
            DownloadSuccess,
            Success = DownloadSuccess,
            RequestSent,
            ResponseOK,
            ResponseError,
            WebException,
            ParameterError,
            FileIOError,
            OtherException
        }

        /// <summary>
        /// Determines what type of file will be downloaded from the server Exec or CVA
        /// </summary>
        public enum DownloadType {
            Softpaq,
            CVA
        }

        private System.Net.WebPermission hpHttpDownloadPermission;

        /// <summary>
        /// Constructor
        /// </summary>
        public DownloadCVASoftpaq() {
            // Grants connect access only to URIs that match baseURIRegEx.
            hpHttpDownloadPermission = new System.Net.WebPermission();
            hpHttpDownloadPermission.AddPermission(NetworkAccess.Connect, new Regex(baseURIRegEx));
        }

        /// <summary>
        /// Constructor the older console's kit calls with its log.
        /// </summary>
        public DownloadCVASoftpaq(IXVEVO.Client.Common.SimpleLog log) : this() {
        }

        #region DownloadCVAFileAsync

        /// <summary>
        /// Download cva to the specified directory
        /// </summary>
        /// <param name="softpaqId">Takes the softpaqID and parses the one to determine the remote path</param>
        /// <param name="targetFolder">Full path to the folder</param>
        public async Task<DownloadStatus> DownloadCVAFile(string softpaqId, string targetFolder) {

            WriteDebugLog("In DownloadCVAFile function.");

            // parse the softpaq id to determine softpaq number
            // this must starts with sp and followed by unsigned int
            if (!softpaqId.StartsWith("sp")) return DownloadStatus.ParameterError;
            // Expects a lower-case "sp" prefix; "SP123456" is rejected.
            string sfNumberString = softpaqId.Substring(2);
            UInt32 sfNumber = 0;
            // Rejects signs, non-digits and values above UInt32.MaxValue.
            if (!UInt32.TryParse(sfNumberString, out sfNumber))
                return DownloadStatus.ParameterError;

            // generate the uri 

            string URI = GetURIToDownload(sfNumber, DownloadType.CVA);
            WriteDebugLog("target URI:" + URI);

            DownloadHelper dlHelper = new DownloadHelper();
            try
            {
                // A false result maps to OtherException, while a thrown error maps to
                // WebException.
                if (!await dlHelper.DownloadFileAsync(new Uri(URI), targetFolder + Path.DirectorySeparatorChar + softpaqId + cvaExtension))
                {
                    return DownloadStatus.OtherException;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                return DownloadStatus.WebException;
            }
            WriteLog("Successfully downloaded CVA file.");
            return DownloadStatus.DownloadSuccess;
        }

        #endregion DownloadCVAFileAsync

        /// <summary>
        /// Translates the softpaq number into a remote URI e.g. sp123456 will equate to &lt;base&gt;/pub/softpaq/sp123001-123500/sp123456.exe
        /// </summary>
        /// <param name="softpaqNumber"></param>
        /// <param name="targetType">Exe or CVA</param>
        /// <returns></returns>
        public string GetURIToDownload(uint softpaqNumber, DownloadType targetType) {
            String uri = baseURI + baseSubURI + ConvertSpNumberToUri(softpaqNumber);

            switch (targetType) {
                case DownloadType.Softpaq:
                    uri = uri + ".exe";
                    break;

                case DownloadType.CVA:
                    uri = uri + ".cva";
                    break;
            }
            return uri;
        }

        /// <summary>
        /// Generates a remote target path below /pub/softpaq/
        /// SP 123456 will equate to sp123001-123500/sp123456
        /// </summary>
        /// <param name="spnum">123456</param>
        /// <returns></returns>
        private string ConvertSpNumberToUri(uint spnum) {
            // Groups numbers into blocks of 500: 123456 gives low 123001, high 123500. For 0, the
            // subtraction wraps around, giving a meaningless block.
            uint low = (uint)(((spnum - 1) / 500) * 500) + 1;
            uint high = ((spnum - 1) / 500 + 1) * 500;
            return "sp" + low + "-" + high + "/sp" + spnum;
        }

        private void WriteLog(string message) {
            Log.Information(message);
        }

        private void WriteDebugLog(string message) {
            Log.Information(message);
        }
    }
}
