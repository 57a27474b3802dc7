using System;
using System.IO;
using IXVEVO.Common.Utilities;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// Downloads one file from an http(s) or file URL and keeps what happened: the bytes written,
    /// or the error.
    /// </summary>
    public class Download
    {
        /// <summary>
        /// User-Agent of http requests.
        /// </summary>
        public string UserAgent { get; set; }

        /// <summary>
        /// The exception of the last failed download; null when the server refused without one.
        /// </summary>
        public Exception DownloadError { get; private set; }

        public long BytesDownloaded { get; private set; }

        public bool DownloadFile(string link, string targetFileSpec)
        {
            DownloadError = null;
            BytesDownloaded = 0;
            try
            {
                bool done = new DownloadHelper { UserAgent = UserAgent }.DownloadFileAsync(new Uri(link), targetFileSpec).GetAwaiter().GetResult();
                if (File.Exists(targetFileSpec))
                {
                    BytesDownloaded = new FileInfo(targetFileSpec).Length;
                }
                return done;
            }
            catch (Exception e)
            {
                DownloadError = e;
                return false;
            }
        }
    }
}
