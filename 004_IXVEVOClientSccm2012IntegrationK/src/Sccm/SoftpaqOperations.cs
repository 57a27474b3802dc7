using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using IXVEVO.Client.Catalog;
using IXVEVO.Client.Common;
using IXVEVO.Client.SccmCommon;
using Serilog;

namespace IXVEVO.Client.Sccm2012.IntegrationKit.Sccm
{
    /// <summary>
    /// The workers' entry to SoftwareDownloaderV2: it downloads SoftPaqs (their CVA file and
    /// executable) into a download folder, checks the vendor's signature and extracts each one
    /// below an extract folder.
    /// </summary>
    public class SoftpaqOperations
    {
        private readonly string downloadFolder;
        private readonly SoftwareDownloaderV2 downloader;

        public SoftpaqOperations(string downloadFolder, string extractFolder)
        {
            this.downloadFolder = downloadFolder;
            // In the long-path form that the import gives the INF files it matches these folders with.
            downloader = new SoftwareDownloaderV2(KitUtilities.GetExtendedLengthPath(extractFolder)) { DownloadLocation = downloadFolder };
        }

        public string UserAgent { get; set; }

        /// <summary>
        /// The files downloaded (the caller removes them when done).
        /// </summary>
        public List<string> DownloadedFileList { get; private set; } = new List<string>();

        /// <summary>
        /// With infOnly, the extracted driver folders of the target OS, each with its SoftPaq id.
        /// </summary>
        public List<KeyValuePair<string, string>> InfPaths { get; private set; } = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Without infOnly, the silent installs of the extracted software, for the package's install scripts.
        /// </summary>
        public List<BatchFileArgs> BatchFiles => downloader.BatchFiles;

        /// <summary>
        /// Processes the SoftPaqs, recording each one's Status and Errors: with infOnly only the
        /// driver folders the CVA names for targetOS are extracted, else the whole SoftPaq with its
        /// silent install. Returns SUCCESS when all succeeded, DOWNLOAD_PARTIAL_SUCCESS when some
        /// did, else DOWNLOAD_FAILED; without continueOnError it stops at the first failure. The
        /// downloader makes its own three tries and decides the mode by infOnly alone, so retries
        /// and softwareMode are not used.
        /// </summary>
        public Task<DownloadImportStatus> DownloadExtractSoftPaqs(List<SoftpaqObject> softpaqs, bool useHttps, int retries, bool softwareMode,
            string[] targetOS, bool continueOnError, bool useSPInfoAsLoc, bool infOnly)
        {
            Directory.CreateDirectory(downloadFolder);
            downloader.UserAgent = UserAgent;
            List<KeyValuePair<string, string>> paths = new List<KeyValuePair<string, string>>();
            DownloadImportStatus status;
            string output;
            DownloadedFileList = infOnly
                ? downloader.DownloadAndExtractAllInfPaths(softpaqs, targetOS ?? new string[0], ref paths, out status, out output, continueOnError, useHttps, useSPInfoAsLoc)
                : downloader.DownloadAndExtractSoftpaq(softpaqs, ref paths, out status, out output, continueOnError, useHttps, useSPInfoAsLoc);
            InfPaths = paths;
            Log.Information(output);
            if (status != DownloadImportStatus.SUCCESS)
            {
                status = continueOnError && softpaqs.Any(s => s.Status == DownloadImportStatus.Success)
                    ? DownloadImportStatus.DOWNLOAD_PARTIAL_SUCCESS : DownloadImportStatus.DOWNLOAD_FAILED;
            }
            return Task.FromResult(status);
        }
    }
}
