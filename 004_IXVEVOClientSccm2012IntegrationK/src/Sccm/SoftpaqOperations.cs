using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using IXVEVO.Client.Catalog;
using IXVEVO.Client.Common;
using IXVEVO.Client.SccmCommon;
using IXVEVO.Common.Utilities;
using Serilog;

namespace IXVEVO.Client.Sccm2012.IntegrationKit.Sccm
{
    /// <summary>
    /// Downloads SoftPaqs (their CVA file and executable) into a download folder, checks each one
    /// (the catalog's SHA-256 when it gives one, and the vendor's signature) and extracts it below
    /// an extract folder, in &lt;id&gt; or &lt;category&gt;\&lt;id&gt;.
    /// </summary>
    public class SoftpaqOperations
    {
        private readonly string downloadFolder;
        private readonly string extractFolder;

        public SoftpaqOperations(string downloadFolder, string extractFolder)
        {
            this.downloadFolder = downloadFolder;
            this.extractFolder = extractFolder;
        }

        public string UserAgent { get; set; }

        /// <summary>
        /// The files downloaded so far (the caller removes them when done).
        /// </summary>
        public List<string> DownloadedFileList { get; } = new List<string>();

        /// <summary>
        /// The extracted driver folders of the target OS, each with its SoftPaq id.
        /// </summary>
        public List<KeyValuePair<string, string>> InfPaths { get; } = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// The silent installs of the extracted software, for the package's install scripts.
        /// </summary>
        public List<BatchFileArgs> BatchFiles { get; } = new List<BatchFileArgs>();

        /// <summary>
        /// Processes the SoftPaqs, recording each one's Status and Errors. With infOnly only the driver
        /// folders the CVA names for targetOS are extracted, and recorded in InfPaths; with softwareMode each
        /// SoftPaq keeps its CVA beside it and gets an entry in BatchFiles. Returns SUCCESS when all
        /// succeeded, DOWNLOAD_PARTIAL_SUCCESS when some did, else DOWNLOAD_FAILED; without
        /// continueOnError it stops at the first failure.
        /// </summary>
        public async Task<DownloadImportStatus> DownloadExtractSoftPaqs(List<SoftpaqObject> softpaqs, bool useHttps, int retries, bool softwareMode,
            string[] targetOS, bool continueOnError, bool useSPInfoAsLoc, bool infOnly)
        {
            Directory.CreateDirectory(downloadFolder);
            int succeeded = 0;
            foreach (SoftpaqObject softpaq in softpaqs)
            {
                try
                {
                    softpaq.Status = await DownloadExtractSoftPaq(softpaq, useHttps, retries, softwareMode, targetOS, useSPInfoAsLoc, infOnly);
                }
                catch (Exception e)
                {
                    softpaq.Errors.Add(e.Message);
                    softpaq.Status = DownloadImportStatus.Failed;
                }
                Log.Information($"SoftPaq {softpaq.Id}: {softpaq.Status}");
                if (softpaq.Status == DownloadImportStatus.Success)
                {
                    succeeded++;
                }
                else if (!continueOnError)
                {
                    return DownloadImportStatus.DOWNLOAD_FAILED;
                }
            }
            if (succeeded == softpaqs.Count)
            {
                return DownloadImportStatus.SUCCESS;
            }
            return succeeded > 0 ? DownloadImportStatus.DOWNLOAD_PARTIAL_SUCCESS : DownloadImportStatus.DOWNLOAD_FAILED;
        }

        private async Task<DownloadImportStatus> DownloadExtractSoftPaq(SoftpaqObject softpaq, bool useHttps, int retries, bool softwareMode,
            string[] targetOS, bool useSPInfoAsLoc, bool infOnly)
        {
            string cvaFile = await Download(softpaq, softpaq.CvaFileUrl, useHttps, retries);
            string exeFile = await Download(softpaq, softpaq.Url, useHttps, retries);
            if (cvaFile == null || exeFile == null)
            {
                return DownloadImportStatus.DownloadFailed;
            }
            if (!string.IsNullOrEmpty(softpaq.SHA256) && !string.Equals(softpaq.SHA256, CryptographyHelper.GetSHA256Hash(exeFile), StringComparison.OrdinalIgnoreCase))
            {
                softpaq.Errors.Add($"The SHA-256 of {exeFile} does not match the catalog.");
                return DownloadImportStatus.DownloadFailed;
            }
            if (!SigningVerification.VerifySignedByHP(exeFile))
            {
                softpaq.Errors.Add($"{exeFile} is not signed by IXVEVO.");
                return DownloadImportStatus.NonHPSoftPaqFailed;
            }

            string target = KitUtilities.GetExtendedLengthPath(useSPInfoAsLoc ? Path.Combine(extractFolder, softpaq.Category, softpaq.Id) : Path.Combine(extractFolder, softpaq.Id));
            CvaFile cva = new CvaFile(cvaFile);
            string[] infFolders = null;
            if (infOnly)
            {
                // Only the driver folders of the target OS are extracted, so only its drivers are imported.
                infFolders = cva.GetInfPathList(targetOS ?? new string[0]);
                if (infFolders == null)
                {
                    softpaq.Errors.Add($"{softpaq.Id} has no driver folder for {string.Join(", ", targetOS ?? new string[0])}.");
                    return DownloadImportStatus.ExtractFailed;
                }
            }
            bool extracted = infFolders == null || Array.Exists(infFolders, f => f.Trim() == "\\")
                ? new CompressedFileHelper().ExtractAll(exeFile, target)
                : CompressedFileHelper.ExtractAllFromListOfPaths(exeFile, infFolders, target, true);
            if (!extracted)
            {
                softpaq.Errors.Add($"Cannot extract {exeFile}.");
                return DownloadImportStatus.ExtractFailed;
            }
            if (infOnly)
            {
                foreach (string infFolder in infFolders)
                {
                    InfPaths.Add(new KeyValuePair<string, string>(Path.Combine(target, infFolder.Trim('\\', '/').Replace('\\', Path.DirectorySeparatorChar)), softpaq.Id));
                }
            }
            if (softwareMode)
            {
                File.Copy(cvaFile, Path.Combine(target, Path.GetFileName(cvaFile)), true);
                BatchFiles.Add(new BatchFileArgs
                {
                    SoftpaqName = softpaq.Id,
                    SilentInstallCommand = cva.GetSilentInstallCommand(true, true),
                    SoftpaqPath = target,
                    SoftpaqDependencies = cva.GetSoftwareDependencies(),
                    ReturnCodesTable = cva.GetReturnCodes()
                });
            }
            return DownloadImportStatus.Success;
        }

        /// <summary>
        /// Downloads the URL into the download folder, trying up to retries times; null when every
        /// try failed (the errors go to the SoftPaq).
        /// </summary>
        private async Task<string> Download(SoftpaqObject softpaq, string url, bool useHttps, int retries)
        {
            string link = NetHelper.ConvertToHttpLink(url, useHttps);
            string target = Path.Combine(downloadFolder, UriHelper.GetFileName(link));
            for (int attempt = 1; attempt <= Math.Max(1, retries); attempt++)
            {
                try
                {
                    if (await new IXVEVO.Common.Utilities.DownloadHelper { UserAgent = UserAgent }.DownloadFileAsync(new Uri(link), target))
                    {
                        DownloadedFileList.Add(target);
                        softpaq.BytesDownloaded += new FileInfo(target).Length;
                        return target;
                    }
                    softpaq.Errors.Add($"Download of {link} failed (attempt {attempt}).");
                }
                catch (Exception e)
                {
                    softpaq.Errors.Add($"Download of {link} failed (attempt {attempt}): {e.Message}");
                }
            }
            return null;
        }
    }
}
