using System;
using System.IO;

namespace IXVEVO.Client.Common
{
    public class FtpDownloader
    {
        // Current FTP Download instance
        private DownloadHelper _ftpDownloadHelper;
        // Directory where the downloaded files will be saved.
        private string _downloadDirectory;
        private SimpleLog log;

        public FtpDownloader(string downloadDirectory, SimpleLog log)
        {
            _downloadDirectory = downloadDirectory;
            this.log = log;
        }

        ~FtpDownloader()
        {
            this.log = null;
        }

        public bool DownloadUrl(string url)
        {
            // The target file name comes from the URL, so two URLs ending in the same name write
            // to the same path in the folder. The helper is replaced on every call and only the
            // last one is kept.
            _ftpDownloadHelper = new DownloadHelper(url, Path.Combine(_downloadDirectory, UriHelper.GetFileName(url)));
            // Start downloading the file and check for success
            if (!_ftpDownloadHelper.DownloadFile())
            {
                log.WriteLog(string.Format("Error occured while attempting to download {0}.", url));
                // Print Exception details if available. Else the the error would be invalid url or something else.
                if (_ftpDownloadHelper.DownloadError != null)
                {
                    log.WriteLog(string.Format("Exception:\r\n{0}", _ftpDownloadHelper.DownloadError.Message));
                }
                else
                {
                    log.WriteLog("No exception available. Possible invalid parameter.");
                }
                return false;
            }
            
            log.WriteLog(string.Format("{0} downloaded successfully.\r\nDownloaded to:{1}.", url, _downloadDirectory));
            return true;
        }

        public bool DownloadAllUrls(string[] downloadUrls)
        {
            // The folder must exist before any file is written into it.
            if (!Directory.Exists(_downloadDirectory))
                Directory.CreateDirectory(_downloadDirectory);
            // Iterate all the Urls and start download in the provided path
            foreach (string url in downloadUrls)
            {
                if (!DownloadUrl(url))
                    return false;
            }

            // All files downloaded successfully. Return true.
            return true;
        }
        private void OnDownloadUpdateEvent(long bytesReceived, long totalBytes, long percentageComplete)
        {
            string s = string.Format("{0} of {1} bytes received, {2}% complete"
                , bytesReceived, totalBytes, percentageComplete);
            log.WriteLog(s);
        }
    }
} //  namespace IXVEVO.Client.Common
