using System;
using System.Net;

namespace IXVEVO.Client.Common
{
    /// <summary>
    /// Synchronous download of one URL (ftp, http, https or file) to a local file.
    /// </summary>
    public class DownloadHelper
    {
        private string sourceUrl;
        private string destinationFile;

        public DownloadHelper(string sourceUrl, string destinationFile)
        {
            this.sourceUrl = sourceUrl;
            this.destinationFile = destinationFile;
        }

        /// <summary>
        /// The exception of the last failed download, or null.
        /// </summary>
        public Exception DownloadError { get; private set; }

        public bool DownloadFile()
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(this.sourceUrl, this.destinationFile);
                }
                return true;
            }
            catch (Exception ex)
            {
                this.DownloadError = ex;
                return false;
            }
        }
    }
}
