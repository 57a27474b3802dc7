/*
 * Downloads driver packages and their CVA description files into DownloadLocation, checks each
 * package's signature and extracts it under ExtractLocation. Both public entry points walk a list
 * of SoftpaqObject entries in the same order: fetch the CVA, reuse a cached package whose MD5
 * matches the value in the CVA or else download it with up to three attempts, verify the
 * signature, then extract. DownloadAndExtractAllInfPaths extracts only the INF folders that the
 * CVA names and reports them with their package id. DownloadAndExtractSoftpaq extracts everything,
 * collects install arguments into BatchFiles and produces a silent-install script. Per-package
 * results go into each entry's Status, and a log text is returned to the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.IO;

using IXVEVO.Client.Catalog;
using IXVEVO.Client.Common;


namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /*
     * Downloads driver to repository and extracts them.
     * */
    public class SoftwareDownloaderV2
    {
        #region Properties

        /// <summary>
        /// Folder where CVA and package files are saved and where cached packages are looked up.
        /// Changing it after construction affects later downloads, but the extract fallback chosen
        /// in the constructor keeps the old value.
        /// </summary>
        public string DownloadLocation { get; set; }

        /// <summary>
        /// Root under which each package gets its own folder, laid out as [category\]id\bin.
        /// DownloadAndExtractSoftpaq also strips this prefix from extracted paths, so it must match
        /// the start of those paths exactly.
        /// </summary>
        public string ExtractLocation
        {
            get
            {
                return this.extractLocation;
            }

            set
            {
                this.extractLocation = value;
            }
        }

        public bool ContinueOnError { get; set; }

        public bool OverwriteExistingFiles { get; set; }

        /// <summary>
        /// Passed to every Download instance created in DownloadAFile, so it applies to both CVA
        /// and package requests.
        /// </summary>
        public string UserAgent { get; set; }

        #endregion

        #region Member Variables
        /// <summary>
        /// Rebuilt from empty on every DownloadAndExtractSoftpaq call, with one entry per extracted
        /// path. It holds only the last run's packages and is null until that method has run once.
        /// </summary>
        public List<BatchFileArgs> BatchFiles { get; private set; }
        private string downloadLocation = string.Empty;
        private string extractLocation = string.Empty;

        #endregion

        #region Constructor and Destructor
        /*
         * Constructor for SoftwareDownload
         * */
        public SoftwareDownloaderV2(string extractLocation)
        {
            // The default is the process's current directory, read once at this point. A later
            // change of directory does not move an already constructed downloader.
            DownloadLocation = GetDefaultDownloadLocation();
            // A blank or whitespace-only argument makes extraction share the download folder, so
            // packages are unpacked beside the downloaded files.
            if (extractLocation.Trim().Length == 0)
                this.extractLocation = DownloadLocation;
            else
                this.extractLocation = extractLocation;
            ContinueOnError = true;
            OverwriteExistingFiles = false;
        }
        #endregion


        /// <summary>
        /// Returns the folders that hold the INF files for targetOS, or null with the reason in
        /// output. It tries a selective extraction of the INF paths listed in the CVA first, then
        /// falls back to unpacking the whole archive. Success is judged by whether any .inf file
        /// exists anywhere under the bin folder, not by the extraction calls themselves. Example:
        /// extractLocation C:\Repo, category Audio, id sp1, useSPInfoAsLoc true gives
        /// C:\Repo\Audio\sp1\bin.
        /// </summary>
        public string[] ExtractInfFilesOfAnUpdate(string id, string softwareFileSpec, string cvaFileSpec, 
            string[] targetOS,string category, out string output, bool useSPInfoAsLoc = false)
        {
            output = string.Empty;
            StringBuilder processingTxt = new StringBuilder();
            try
            {
                string updateExtractLocation = Path.Combine(this.extractLocation, id);

                // New way to match the directory structure for porting the drivers in the servicing pack.
                if (useSPInfoAsLoc)
                    updateExtractLocation = Path.Combine(this.extractLocation, category, id);
                else
                    updateExtractLocation = Path.Combine(this.extractLocation, id);

                // Every package is unpacked into a bin subfolder. DownloadAndExtractSoftpaq relies
                // on this suffix when it derives the package folder.
                updateExtractLocation = Path.Combine(updateExtractLocation, "bin");
                processingTxt.Append("updateExtractLocation=" + updateExtractLocation + "\r\n");
                // The CVA is required because the INF paths come from it. When the CVA download
                // failed earlier, this is where the package ends up as FailedExtracting.
                if (!File.Exists(cvaFileSpec))
                {
                    processingTxt.Append("CVA file does not exist " + cvaFileSpec + ".");
                    output = processingTxt.ToString();
                    return null;
                }
               
                // A null list means the CVA has no usable INF entry for any of the given OS
                // values; that is treated as a failure rather than an empty success.
                string[] infPathList = new CvaFile(cvaFileSpec).GetInfPathList(targetOS);
                if (null == infPathList)
                {
                    processingTxt.Append("Failed to retrieve the INF path list for the target operating system.");
                    output = processingTxt.ToString();
                    return null;
                }


                // The separators are normalised before the root check, so an entry of "/" becomes
                // "\" and is then treated as the archive root.
                FixPathSeparator(infPathList);

                // A root entry means the drivers are spread over the whole package, so a full
                // extraction is done. The result list is then replaced by the single bin folder.
                if (isRootSpecified(infPathList))
                {
                    if (new CompressedFileHelper().ExtractAll(softwareFileSpec, updateExtractLocation))
                        infPathList = new string[] { updateExtractLocation };
                }
                else if (!ExtractFilesInSpecifiedInfPaths(softwareFileSpec, infPathList, updateExtractLocation))
                {
                    // Fallback when selective extraction fails or throws. If this also fails,
                    // infPathList keeps whatever it held before, and only the INF search below
                    // decides the result.
                    if (new CompressedFileHelper().ExtractAll(softwareFileSpec, updateExtractLocation))
                        infPathList = new string[] { updateExtractLocation };
                }

                // Searches recursively, so INF files in any nested folder count. Files left by an
                // earlier extraction into the same folder also count.
                if (ContainInfFile(updateExtractLocation))
                    return infPathList;
                else
                {
                    processingTxt.Append("The SoftPaq contains no INF file.");
                    output = processingTxt.ToString();
                    return null;
                }
            }
            catch (Exception e)
            {
                processingTxt.AppendLine("Unexpected error while extracting inf file of " + id + ". Error=" + e.Message);
                output = processingTxt.ToString();
                return null;
            }

        }

        /// <summary>
        /// Unpacks the whole package into [category\]id\bin and returns a one-element array with
        /// that folder, or null. The CVA must exist even though it is not read here, which keeps
        /// the same precondition as the INF variant.
        /// </summary>
        public string[] ExtractFilesOfAnUpdate(string id, string softwareFileSpec, string cvaFileSpec,
          string category, out string output, bool useSPInfoAsLoc = false)
        {
            output = string.Empty;
            StringBuilder processingTxt = new StringBuilder();
            try
            {
                // New way to match the directory structure for porting the drivers in the servicing pack.
                string updateExtractLocation;
                // Same layout as in ExtractInfFilesOfAnUpdate, so both entry points write to the
                // same folder for a given package.
                if (useSPInfoAsLoc)
                    updateExtractLocation = Path.Combine(this.extractLocation, category, id);
                else
                    updateExtractLocation = Path.Combine(this.extractLocation, id);

                updateExtractLocation = Path.Combine(updateExtractLocation, "bin");
                processingTxt.Append("updateExtractLocation=" + updateExtractLocation + "\r\n");

                if (!File.Exists(cvaFileSpec))
                {
                    processingTxt.Append("CVA file does not exist " + cvaFileSpec + ".");
                    output = processingTxt.ToString();
                    return null;
                }


                // On success, output keeps its initial empty value and the log lines gathered here
                // are dropped; they reach the caller only on failure.
                if (new CompressedFileHelper().ExtractAll(softwareFileSpec, updateExtractLocation))
                    return new string[] { updateExtractLocation };

                output = processingTxt.ToString();
                return null;

            }
            catch (Exception e)
            {
                processingTxt.AppendLine("Unexpected error while extracting file of " + id + ". Error=" + e.Message);
                output = processingTxt.ToString();
                return null;
            }

        }

        /// <summary>
        /// Extracts only the listed paths. On success it rewrites each entry in place as an
        /// absolute path under the bin folder, which the caller sees because arrays are passed by
        /// reference. Example: "src\win10" becomes "C:\Repo\sp1\bin\src\win10". Any exception is
        /// reported as false, so the caller can fall back to a full extraction.
        /// </summary>
        private bool ExtractFilesInSpecifiedInfPaths(string softwareFileSpec, string[] infPathList,
            string updateExtractLocation)
        {
            try
            {
                // The entries are left unchanged when this returns false, so the caller's fallback
                // still works with relative paths.
                if (CompressedFileHelper.ExtractAllFromListOfPaths(softwareFileSpec, infPathList, updateExtractLocation, true))
                {
                    // When successfull, build the new path of the provisioned infs. (the infpath inside the SoftPaq)
                    for (int i = 0; i < infPathList.Length; i++)
                    {
                        // Path.Combine returns the second argument unchanged when it is already
                        // rooted, so an entry with a leading separator is not placed under the bin
                        // folder.
                        infPathList[i] = Path.Combine(updateExtractLocation, infPathList[i]);
                    }
                    return true;
                }
                else
                    return false;
            }
            catch
            {
                // Exceptions are swallowed because a full extraction follows in the caller.
                return false;
            }
        }

        /// <summary>
        /// True when any entry, after trimming, is exactly "\" or "."; for example { "src", " . " }
        /// matches. Subpaths such as "\src" do not count as root.
        /// </summary>
        private bool isRootSpecified(string[] infPathList)
        {
            foreach (string path in infPathList)
            {
                if (path.Trim().Equals("\\") || path.Trim().Equals("."))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false when the folder is missing, which covers the case where every extraction
        /// attempt failed before the folder was created.
        /// </summary>
        private bool ContainInfFile(string path)
        {
            if (!Directory.Exists(path))
                return false;

            DirectoryInfo DirInfo = new DirectoryInfo(path);
            // AllDirectories walks the whole tree, so large extractions pay for a full directory
            // scan.
            FileInfo[] infs = DirInfo.GetFiles("*.inf", SearchOption.AllDirectories);
            if (null != infs && infs.Length != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Changes the array in place and converts every "/" in each entry, for example "src/win10"
        /// to "src\win10".
        /// </summary>
        private void FixPathSeparator(string[] infPathList)
        {
            for (int i = 0; i < infPathList.Length; i++)
            {
                if (infPathList[i].Contains("/"))
                {
                    infPathList[i] = infPathList[i].Replace("/", "\\");
                }
            }
        }

        /// <summary>
        /// Processes each entry in selectedDriverList and appends (INF folder, package id) pairs to
        /// the caller's infPathList, which must be non-null and is not cleared first. Returns every
        /// local file it wrote or reused, including the ".original." CVA name. The continueOnError
        /// parameter, not the ContinueOnError property, decides whether a failure ends the run at
        /// once; in that case downloadImportStatus is that entry's own status. Otherwise any entry
        /// that is not Ok sets the aggregate to File_Download_or_Extract_Failure.
        /// </summary>
        public List<string> DownloadAndExtractAllInfPaths(List<SoftpaqObject> selectedDriverList, string[] targetOS,
            ref List<KeyValuePair<string, string>> infPathList, out DownloadImportStatus downloadImportStatus, out string processingOutput,
            bool continueOnError = true, bool useHttps = true, bool useSPInfoAsLoc = false)
        {
            StringBuilder processingTxt = new StringBuilder();
            processingTxt.AppendLine("Start DownloadAndExtractAllInfPaths");
            DownloadImportStatus overAllStatus = DownloadImportStatus.Ok;

            List<string> fileDownloadList = new List<string>();

            // Each entry is handled in its own try block, so an exception marks only that entry as
            // Error and the loop moves on.
            foreach (SoftpaqObject newDriver in selectedDriverList)
            {
                try
                {
                    if (newDriver.ExistInConfigMgr)
                    {
                        processingTxt.AppendLine("Skip " + newDriver.Id);
                        newDriver.Status = DownloadImportStatus.AlreadyInConfigMgr;
                    }

                    // Both links are rewritten according to useHttps before any request, so the
                    // log and the saved file name use the converted link.
                    string cvaUrl = NetHelper.ConvertToHttpLink(newDriver.CvaFileUrl, useHttps);
                    string url = NetHelper.ConvertToHttpLink(newDriver.Url, useHttps);

                    // Create download location for CVA
                    string cvaDownloadFileSpec = Path.Combine(this.DownloadLocation, UriHelper.GetFileName(cvaUrl));
                    processingTxt.AppendLine((string.Format("Downloading CVA link {0} to file {1}. HTTPS={2}\r\n", cvaUrl, cvaDownloadFileSpec, useHttps)));

                    string md5 = string.Empty;
                    long bytesDownloadedCVA = 0;
                    // If the CVA download fails, md5 stays empty. That turns off cache reuse below
                    // and makes the later extraction fail for lack of a CVA file.
                    if (!DownloadAFile(cvaUrl, cvaDownloadFileSpec, newDriver.Errors, out bytesDownloadedCVA, useHttps))
                    {
                        newDriver.Status = DownloadImportStatus.ErrorDownloadingCVA;
                        processingTxt.AppendLine("Error downloading CVA file:\r\n");
                        foreach (string s in newDriver.Errors) { processingTxt.AppendLine(string.Format("{0}\r\n", s)); }
                    }
                    else
                    {
                        // The path is recorded as soon as the download succeeds, so it is returned
                        // even if later steps fail.
                        fileDownloadList.Add(cvaDownloadFileSpec);
                        // Add the original CVA too (it gets overwritten when generating install scripts)
                        fileDownloadList.Add(cvaDownloadFileSpec.Replace(".", ".original."));

                        // Get MD5Checksum
                        md5 = new CvaFile(cvaDownloadFileSpec).GetMD5Value();
                    }

                    // Create download location for software
                    string softwareDownloadFileSpec = Path.Combine(this.DownloadLocation, UriHelper.GetFileName(url));
                    processingTxt.AppendLine(string.Format("Downloading exe link {0} to file {1}. HTTPS={2}\r\n", url, softwareDownloadFileSpec, useHttps));

                    bool localFileExisted = false;
                    // A file already on disk is reused only when the CVA provided an MD5 and the
                    // file's hash matches it, ignoring case. Without a CVA the package is always
                    // downloaded again.
                    if (File.Exists(softwareDownloadFileSpec) && md5.Length > 0)
                    {
                        string s = GetMD5(softwareDownloadFileSpec);
                        if (s.Length > 0 && s.ToLower().CompareTo(md5.ToLower()) == 0)
                        {
                            localFileExisted = true;
                            newDriver.Status = DownloadImportStatus.Ok;
                            processingTxt.AppendLine(string.Format("Leverage existing file from a previous download {0}.\r\n", softwareDownloadFileSpec));
                        }
                    }

                    // if the download file is the same as one in dowldoad location, no have to re-download
                    if (!localFileExisted)
                    {
                        bool bOK = true;

                        const int RETRY_COUNT = 3;
                        long lastBytes = 0;
                        // Up to three attempts, stopping at the first success. Errors from every
                        // failed attempt pile up in newDriver.Errors, so a final failure logs all
                        // of them.
                        for (int r = 1; r <= RETRY_COUNT; r++)
                        {
                            bOK = DownloadAFile(url, softwareDownloadFileSpec, newDriver.Errors, out lastBytes, useHttps);
                            // Records the byte count of the latest attempt, so after a failure it
                            // shows only how far the last try got.
                            newDriver.BytesDownloaded = lastBytes;

                            processingTxt.AppendLine(string.Format("Download attemp #{0} for {1} to {2}.\r\nOK={3}. Bytes dowloaded={4}", r, url, softwareDownloadFileSpec, bOK, newDriver.BytesDownloaded));
                           
                            if (bOK)
                            {
                                localFileExisted = true;
                                break;
                            }
                        }

                        // A CVA failure that has already been recorded is upgraded to the combined
                        // status, so the caller can tell that both downloads failed.
                        if (!bOK)
                        {
                            if (newDriver.Status == DownloadImportStatus.ErrorDownloadingCVA)
                                newDriver.Status = DownloadImportStatus.ErrorDownloadingBothCVAandEXE;
                            else
                                newDriver.Status = DownloadImportStatus.ErrorDownloadingEXE;

                            newDriver.BytesDownloaded = lastBytes;

                            processingTxt.AppendLine("Error downloading EXE file:\r\n");
                            foreach (string s in newDriver.Errors) { processingTxt.AppendLine(s != null ? s : ""); }
                            processingTxt.AppendLine(string.Format("Bytes dowloaded={0}", newDriver.BytesDownloaded));
                            processingOutput = processingTxt.ToString();

                            // Returning here skips the remaining entries. processingOutput was set
                            // just above because out parameters must be assigned before leaving.
                            if (!continueOnError)
                            {
                                downloadImportStatus = newDriver.Status;
                                return fileDownloadList;
                            }
                        }
                    }

                    // True for both a cache hit and a successful download; a failed download skips
                    // the signature check and extraction.
                    if (localFileExisted)
                    {
                        fileDownloadList.Add(softwareDownloadFileSpec);

                        // An unsigned or wrongly signed package stays in the returned file list
                        // but is never extracted.
                        if (!IsSignedByHP(softwareDownloadFileSpec))
                        {
                            newDriver.Status = DownloadImportStatus.InvalidSigniture;
                            processingTxt.AppendLine("Driver SoftPaq digital signature failed the verification.");
                            processingOutput = processingTxt.ToString();

                            if (!continueOnError)
                            {
                                downloadImportStatus = newDriver.Status;
                                return fileDownloadList;
                            }
                        }
                        else
                        {
                            // Extraction uses the same CVA path whether or not the CVA download
                            // succeeded; a missing CVA makes the extractor return null.
                            processingTxt.AppendLine(string.Format("Use SoftPaq information as location={0}. Extracting INF files of {1}. Driver category={2}", useSPInfoAsLoc, newDriver.Id, newDriver.Category));
                            string extractOutput = string.Empty;
                            /* Exract all INF files of this update to update location */
                            string[] infPaths = ExtractInfFilesOfAnUpdate(newDriver.Id, softwareDownloadFileSpec, cvaDownloadFileSpec, targetOS, newDriver.Category, out extractOutput, useSPInfoAsLoc);
                            // The extractor's own log, such as the reason for a null result, is
                            // merged into this run's log.
                            processingTxt.AppendLine(extractOutput);

                            // A null result marks FailedExtracting. With continueOnError true,
                            // processing goes on and the entry counts against the aggregate
                            // status.
                            if (null == infPaths)
                            {
                                processingTxt.AppendLine("Failed parsing extracting for " + newDriver.Id);
                                newDriver.Status = DownloadImportStatus.FailedExtracting;
                                processingOutput = processingTxt.ToString();

                                if (!continueOnError)
                                {
                                    downloadImportStatus = newDriver.Status;
                                    return fileDownloadList;
                                }
                            }
                            else
                            {
                                // Add the provisioned infs inside the list which is the value of infPathList returned by reference. (all SoftPaqs)
                                foreach (string infPath in infPaths)
                                {
                                    // Each pair is (INF folder, package id). Several folders from
                                    // one package give several pairs with the same id.
                                    infPathList.Add(new KeyValuePair<string, string>(infPath, newDriver.Id));
                               }
                            }
                            processingTxt.AppendLine("Done processing " + newDriver.Id);
                            // Ok is set only when extraction succeeded, so the aggregate status at
                            // the end counts extraction failures that were allowed to continue.
                            if (null != infPaths)
                                newDriver.Status = DownloadImportStatus.Ok;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Whatever status was set before the exception is replaced, so a partly
                    // processed entry always ends as Error.
                    newDriver.Status = DownloadImportStatus.Error;
                    processingTxt.AppendLine("Unexpected error occured for " + newDriver.Id + ". Error = " + e.Message);
                }

                // Every entry not left at Ok, including signature and extraction failures that
                // were allowed to continue, turns the aggregate into the failure value.
                if (newDriver.Status != DownloadImportStatus.Ok)
                {
                    overAllStatus = DownloadImportStatus.File_Download_or_Extract_Failure;
                }
            }
            // Reached only when no early return happened; the out values then hold the full log
            // and the aggregate status.
            processingOutput = processingTxt.ToString();
            downloadImportStatus = overAllStatus;
            return fileDownloadList;
        }

        /// <summary>
        /// Follows the same download, cache and signature steps as DownloadAndExtractAllInfPaths,
        /// but unpacks each whole package and builds an install entry for every extracted folder.
        /// After the loop, infPathList is replaced, not appended to, by the result of the install
        /// script generator: one (file name, full path) pair, or null if generation throws. Early
        /// returns under continueOnError false leave infPathList unchanged and BatchFiles only
        /// partly filled.
        /// </summary>
        public List<string> DownloadAndExtractSoftpaq(List<SoftpaqObject> selectedDriverList,
            ref List<KeyValuePair<string, string>> infPathList, out DownloadImportStatus downloadImportStatus, out string processingOutput,
            bool continueOnError = true, bool useHttps = true, bool useSPInfoAsLoc = false)
        {
            StringBuilder processingTxt = new StringBuilder();
            processingTxt.AppendLine("Start DownloadAndExtractAllInfPaths");
            List<string> fileDownloadList = new List<string>();
            List<string> programList = new List<string>();
            // Cleared at the start of each call, so script generation sees only this run's
            // packages.
            BatchFiles = new List<BatchFileArgs>();
            DownloadImportStatus overAllStatus = DownloadImportStatus.Ok;

            foreach (SoftpaqObject newDriver in selectedDriverList)
            {
                try
                {
                    string cvaUrl = NetHelper.ConvertToHttpLink(newDriver.CvaFileUrl, useHttps);
                    string url = NetHelper.ConvertToHttpLink(newDriver.Url, useHttps);

                    string silentInstallCmd = string.Empty;
                    Hashtable returnCodesTable = new Hashtable();
                    List<string> prereqKbs = new List<string>();

                    // Create download location for CVA
                    string cvaDownloadFileSpec = Path.Combine(this.DownloadLocation, UriHelper.GetFileName(cvaUrl));
                    processingTxt.AppendLine((string.Format("Downloading CVA link {0} to file {1}. HTTPS={2}\r\n", cvaUrl, cvaDownloadFileSpec, useHttps)));

                    string md5 = string.Empty;
                    long bytesDownloadedCVA = 0;
                    // When this fails, the return codes, dependencies and silent command keep
                    // their empty defaults. The batch arguments then fall back to the entry's own
                    // SilentInstall value.
                    if (!DownloadAFile(cvaUrl, cvaDownloadFileSpec, newDriver.Errors, out bytesDownloadedCVA, useHttps))
                    {
                        newDriver.Status = DownloadImportStatus.ErrorDownloadingCVA;
                        processingTxt.AppendLine("Error downloading CVA file:\r\n");
                        foreach (string s in newDriver.Errors) { processingTxt.AppendLine(string.Format("{0}\r\n", s)); }
                    }
                    else
                    {
                        // Get MD5Checksum
                        CvaFile cvaFile = new CvaFile(cvaDownloadFileSpec);
                        // Everything the install script needs is read from the CVA in one go,
                        // while the file is freshly downloaded.
                        md5 = cvaFile.GetMD5Value();
                        returnCodesTable = cvaFile.GetReturnCodes();
                        prereqKbs = cvaFile.GetSoftwareDependencies();
                        silentInstallCmd = cvaFile.GetSilentInstallCommand(true, false);

                        fileDownloadList.Add(cvaDownloadFileSpec);
                        // Add the original CVA too (it gets overwritten when generating install scripts)
                        fileDownloadList.Add(cvaDownloadFileSpec.Replace(".", ".original."));
                    }


                    // Create download location for software
                    string softwareDownloadFileSpec = Path.Combine(this.DownloadLocation, UriHelper.GetFileName(url));
                    processingTxt.AppendLine(string.Format("Downloading exe link {0} to file {1}. HTTPS={2}\r\n", url, softwareDownloadFileSpec, useHttps));

                    bool localFileExisted = false;
                    // Same cache rule as in the INF variant: reuse only when the CVA supplied an
                    // MD5 that matches the file on disk.
                    if (File.Exists(softwareDownloadFileSpec) && md5.Length > 0)
                    {
                        string s = GetMD5(softwareDownloadFileSpec);
                        if (s.Length > 0 && s.ToLower().CompareTo(md5.ToLower()) == 0)
                        {
                            localFileExisted = true;
                            newDriver.Status = DownloadImportStatus.Ok;
                            processingTxt.AppendLine(string.Format("Leverage existing file from a previous download {0}.\r\n", softwareDownloadFileSpec));
                        }
                    }

                    // if the download file is the same as one in dowldoad location, no have to re-download
                    if (!localFileExisted)
                    {
                        bool bOK = true;

                        const int RETRY_COUNT = 3;
                        long lastBytes = 0;
                        for (int r = 1; r <= RETRY_COUNT; r++)
                        {
                            bOK = DownloadAFile(url, softwareDownloadFileSpec, newDriver.Errors, out lastBytes, useHttps);
                            newDriver.BytesDownloaded = lastBytes;

                            processingTxt.AppendLine(string.Format("Download attemp #{0} for {1} to {2}.\r\nOK={3}. Bytes dowloaded={4}", r, url, softwareDownloadFileSpec, bOK, newDriver.BytesDownloaded));

                            if (bOK)
                            {
                                localFileExisted = true;
                                break;
                            }
                        }

                        if (!bOK)
                        {
                            if (newDriver.Status == DownloadImportStatus.ErrorDownloadingCVA)
                                newDriver.Status = DownloadImportStatus.ErrorDownloadingBothCVAandEXE;
                            else
                                newDriver.Status = DownloadImportStatus.ErrorDownloadingEXE;

                            newDriver.BytesDownloaded = lastBytes;

                            processingTxt.AppendLine("Error downloading EXE file:\r\n");
                            foreach (string s in newDriver.Errors) { processingTxt.AppendLine(s != null ? s : ""); }
                            processingTxt.AppendLine(string.Format("Bytes dowloaded={0}", newDriver.BytesDownloaded));
                            processingOutput = processingTxt.ToString();

                            if (!continueOnError)
                            {
                                downloadImportStatus = newDriver.Status;
                                return fileDownloadList;
                            }
                        }
                    }

                    // Reached after a cache hit or a successful download; files that are still
                    // missing never reach the signature check.
                    if (localFileExisted)
                    {
                        fileDownloadList.Add(softwareDownloadFileSpec);

                        // A failed signature keeps the file in the returned list but adds no
                        // BatchFiles entry, so the package is left out of the install script.
                        if (!IsSignedByHP(softwareDownloadFileSpec))
                        {
                            newDriver.Status = DownloadImportStatus.InvalidSigniture;
                            processingTxt.AppendLine("Driver SoftPaq digital signature failed the verification.");
                            processingOutput = processingTxt.ToString();

                            if (!continueOnError)
                            {
                                downloadImportStatus = newDriver.Status;
                                return fileDownloadList;
                            }
                        }
                        else
                        {
                            processingTxt.AppendLine(string.Format("Use SoftPaq information as location={0}. Extracting INF files of {1}. Driver category={2}", useSPInfoAsLoc, newDriver.Id, newDriver.Category));
                            string extractOutput = string.Empty;
                            /* Extract all files of this update to update location */
                            string[] programPaths = ExtractFilesOfAnUpdate(newDriver.Id, softwareDownloadFileSpec, cvaDownloadFileSpec, newDriver.Category, out extractOutput, useSPInfoAsLoc);
                            processingTxt.AppendLine(extractOutput);

                            // With continueOnError true, a failed extraction simply adds no
                            // install entry for this package.
                            if (null == programPaths)
                            {
                                processingTxt.AppendLine("Failed parsing extracting for " + newDriver.Id);
                                newDriver.Status = DownloadImportStatus.FailedExtracting;
                                processingOutput = processingTxt.ToString();

                                if (!continueOnError)
                                {
                                    downloadImportStatus = newDriver.Status;
                                    return fileDownloadList;
                                }
                            }
                            else
                            {
                                // Collect the install arguments of each extracted SoftPaq for the install script.
                                foreach (string programPath in programPaths)
                                {
                                    // Relative command path used for the program list. Example:
                                    // programPath C:\Repo\Audio\sp1\bin with extractLocation
                                    // C:\Repo and SilentInstall setup.exe gives
                                    // Audio\sp1\bin\setup.exe.
                                    string pathToAdd = (programPath.Replace(extractLocation + "\\", string.Empty) + "\\" + newDriver.SilentInstall);
                                    // Removes the trailing bin folder to get the package folder,
                                    // for example C:\Repo\Audio\sp1, where the CVA copy and the
                                    // batch entry point.
                                    string pathToCreateFile = programPath.Replace(Path.DirectorySeparatorChar + "bin",string.Empty);
                                    // Puts the CVA next to the extracted files so that the package
                                    // folder holds its own description for the install step.
                                    copyCVAToSoftpaqDirectory(cvaDownloadFileSpec, pathToCreateFile);
                                    BatchFileArgs args = new BatchFileArgs();
                                    args.SoftpaqName = newDriver.Id;
                                    args.SoftpaqPath = pathToCreateFile;
                                    args.SoftpaqDependencies = prereqKbs;
                                    // The command parsed from the CVA wins; the entry's
                                    // SilentInstall is used only when the CVA gave an empty
                                    // command.
                                    args.SilentInstallCommand = silentInstallCmd == string.Empty ? newDriver.SilentInstall : silentInstallCmd;
                                    args.ReturnCodesTable = returnCodesTable;
                                    // The dependency list and return-code table objects are shared
                                    // by every entry built for this package.
                                    BatchFiles.Add(args);
                                    programList.Add(pathToAdd);
                                }
                            }
                            processingTxt.AppendLine("Done processing " + newDriver.Id);
                            if (null != programPaths)
                                newDriver.Status = DownloadImportStatus.Ok;
                        }
                    }
                }
                catch (Exception e)
                {
                    newDriver.Status = DownloadImportStatus.Error;
                    processingTxt.AppendLine("Unexpected error occured for " + newDriver.Id + ". Error = " + e.Message);
                }

                if (newDriver.Status != DownloadImportStatus.Ok)
                {
                    overAllStatus = DownloadImportStatus.File_Download_or_Extract_Failure;
                }
            }

            // Chooses the BatchFileArgs overload by argument type. The caller's infPathList
            // becomes this single-pair list, or null when generation fails.
            infPathList = generateInstallBatchFile(extractLocation, BatchFiles);
            processingOutput = processingTxt.ToString();
            downloadImportStatus = overAllStatus;
            return fileDownloadList;
        }

        /// <summary>
        /// Copies the CVA into the package folder under its own file name. It does nothing if the
        /// source is missing, and it never overwrites a copy that is already there, so the first
        /// copy stays.
        /// </summary>
        private void copyCVAToSoftpaqDirectory(string cvaDownloadFileSpec, string infFilePath)
        {
            if (!File.Exists(cvaDownloadFileSpec))
                return;
            FileInfo fileInfo = new FileInfo(cvaDownloadFileSpec);
            // The existence check avoids the exception FileInfo.CopyTo throws when the target file
            // already exists.
            if (!(new FileInfo(infFilePath + "\\" + fileInfo.Name).Exists))
            {
                fileInfo.CopyTo(infFilePath + "\\" + fileInfo.Name);
            }
        }

        /// <summary>
        /// Delegates script writing to SilentInstallBatchGenerator and wraps the resulting root
        /// file as a one-element list of (file name, full path). An exception during generation
        /// yields null; the generator is built before the try, so its constructor's exceptions
        /// reach the caller.
        /// </summary>
        private List<KeyValuePair<string, string>> generateInstallBatchFile(string sourceLocation, List<BatchFileArgs> batchFileArgsList)
        {
            List<KeyValuePair<string, string>> infPathList = new List<KeyValuePair<string, string>>();
            SilentInstallBatchGenerator generator = new SilentInstallBatchGenerator(sourceLocation, batchFileArgsList);
            try
            {
                string installFileSpec = generator.GenerateSilentInstallRootFile();
                string installFileName = Path.GetFileName(installFileSpec);
                // The key is the bare file name and the value the full path, matching the pair
                // shape used by the other overload.
                infPathList.Add(new KeyValuePair<string, string>(installFileName, installFileSpec));
                return infPathList;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes InstallAgent.bat into sourceLocation with one echo line and one command line per
        /// non-empty entry. It returns a single ("InstallAgent.bat", full path) pair, or null when
        /// sourceLocation is empty, the list is null or any step throws.
        /// </summary>
        private List<KeyValuePair<string, string>> generateInstallBatchFile(string sourceLocation, List<string> programCommandList)
        {
            List<KeyValuePair<string, string>> infPathList = new List<KeyValuePair<string, string>>();
            // A null sourceLocation is not caught here; only the empty string is.
            if (sourceLocation == string.Empty || programCommandList == null)
                return null;
            try
            {
                string installBatFile = Path.Combine(sourceLocation, "InstallAgent.bat");
                string errMsg = string.Empty;
                // Any earlier script is deleted first. The delete result and errMsg are not
                // checked; the StreamWriter below overwrites the file in any case.
                if (File.Exists(installBatFile))
                    IOFileHelper.DeleteFile(installBatFile, out errMsg);
                StreamWriter sw = new StreamWriter(installBatFile);
                sw.WriteLine("@echo off");
                // The log file name is relative, so it is created in the working directory of
                // whoever runs the script.
                sw.WriteLine("set LOGFILE=batch.log");
                // All output of the :LOG section is redirected to the log file by calling it as a
                // subroutine.
                sw.WriteLine("call :LOG > %LOGFILE%");
                // Ends the script after the subroutine returns, so execution does not fall through
                // into the :LOG body a second time.
                sw.WriteLine("exit /B");
                sw.WriteLine("");
                sw.WriteLine(":LOG");
                foreach (string programCommand in programCommandList)
                {
                    if (string.IsNullOrEmpty(programCommand))
                        continue; 
                    // The first seven characters of the command are used as the display name, for
                    // example "Installing sp12345" for a command starting with sp12345\. A
                    // non-empty command shorter than seven characters makes Substring throw, and
                    // the catch turns that into a null result.
                    string packageName = programCommand.Substring(0, 7);
                    string logMsg = string.Format("@echo \"Installing {0}\"", packageName);
                    sw.WriteLine(logMsg);
                    sw.WriteLine(programCommand);
                }
                sw.Close();
                // Reached only after the writer is closed, so the returned path points to a
                // complete file.
                infPathList.Add(new KeyValuePair<string, string>("InstallAgent.bat", installBatFile));
                return infPathList;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #region Private Methods
        /// <summary>
        ///  Get the MD5 checksum of the file.
        /// </summary>
        /// <param name="fileSpec"></param>
        /// <returns></returns>
        private string GetMD5(string fileSpec)
        {
            // Reads the whole file into memory before hashing, so memory use grows with the
            // package size.
            var MD5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            var MD5bytes = MD5.ComputeHash(File.ReadAllBytes(fileSpec));

            var MD5text = new StringBuilder();
            foreach (var b in MD5bytes)
                MD5text.Append(b.ToString("x2").ToLower());

            return MD5text.ToString();
        }

        /// <summary>
        /// Downloads one link to targetFileSpec, returning false and appending one message to
        /// errorList on failure. The error list is appended to and never cleared, so repeated calls
        /// with the same list keep every message. bytesDownloaded is set on every path through the
        /// method.
        /// </summary>
        private bool DownloadAFile(string link, string targetFileSpec, List<string> errorList, out long bytesDownloaded, bool useHttps = true)
        {
            Download d = new Download { UserAgent = UserAgent };

            // A failure is described by the downloader's own error message when it has one, and by
            // a generic text otherwise.
            if (!d.DownloadFile(link, targetFileSpec))
            {
                if (d.DownloadError == null)
                    errorList.Add(string.Format("Error in downloading!", link));
                else
                    errorList.Add(d.DownloadError.Message);

                bytesDownloaded = d.BytesDownloaded;
                return false;
            }

            bytesDownloaded = d.BytesDownloaded;

            // A download reported as successful still counts as failed if no file ended up at the
            // target path.
            if (!File.Exists(targetFileSpec))
            {
                errorList.Add(string.Format("Error in downloading!", link));
                return false;
            }

            return true;
        }

        /// <summary>
        /// True only for a path with at least one non-whitespace character.
        /// </summary>
        private bool ValidateInfPath(string path)
        {
            return path.Trim().Length > 0;
        }

        /// <summary>
        /// Requires the file to exist, a valid Authenticode signature and a passing signer check.
        /// The &amp;&amp; operators short-circuit, so the signer check runs only after the
        /// Authenticode check has succeeded.
        /// </summary>
        private bool IsSignedByHP(string fileSpec)
        {
            return File.Exists(fileSpec) && SigningVerification.VerifyAuthenticode(fileSpec) && SigningVerification.VerifySignedByHP(fileSpec);
        }

        /// <summary>
        /// Returns the process's current directory at the moment of the call.
        /// </summary>
        private string GetDefaultDownloadLocation()
        {
            return Environment.CurrentDirectory;
        }
        /// <summary>
        /// Also returns the current directory, the same value as the download default.
        /// </summary>
        private string GetDefaultExtractLocation()
        {
            return Environment.CurrentDirectory;
        }
        #endregion
    }
}
