/*
 * Builds SCCM software packages for each checked SoftwareConfig on a background task, while the
 * calling thread feeds queued progress updates to the ProgressDialog until the task completes. For
 * each config it empties the target package folder, downloads and extracts the SoftPaqs straight
 * into it, and writes a silent-install batch file from the batch arguments SoftpaqOperations
 * collected. It then creates a CustomPackage on the site server. For every package created, it
 * queries that package's programs and stores them under its PackageID in the dictionary exposed as
 * SoftwarePackInfo. Each config's outcome is written back to its SoftwareImportStatus, and
 * downloaded archives are deleted after every config.
 */
using AdminUI.DialogFoundation;
using IXVEVO.Client.Catalog;
using IXVEVO.Client.Common;
using IXVEVO.Client.Sccm2012.IntegrationKit.Package;
using IXVEVO.Client.Sccm2012.IntegrationKit.Properties;
using IXVEVO.Client.Sccm2012.IntegrationKit.Sccm;
using IXVEVO.Client.SccmCommon;
using IXVEVO.Common.Utilities;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Serilog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;


namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    public class SoftwarePackWorker : SccmWorker
    {
        /// <summary>
        /// This is the caller's list. Of its items, only SoftwareImportStatus is changed here.
        /// </summary>
        List<SoftwareConfig> softwareConfigs;
        /// <summary>
        /// Maps each created PackageID to its program names. It is filled during DoWork, and a
        /// value is null when the program query failed.
        /// </summary>
        protected Dictionary<string , List<string> > softpaqInfoList;

        // editable parameters
        private string[] targetOS = new string[] { };
        private string softwarePackageName = string.Empty;
        private string softwarePackageVersion = string.Empty;
        private string softwarePackageDesc = string.Empty;
        private string softwarePackageSharePath = string.Empty;
        private string softwareSharePath = string.Empty;
        private bool continueOnError = true;

        /// <summary>
        /// Settings supply the software package share, distribution points, HTTPS flag and
        /// continue-on-error flag.
        /// </summary>
        public SoftwarePackWorker(
            ConnectionManagerBase connection, 
            ProgressDialog progressDialog,
            DoWorkEventArgs workerThreadArgs,
            string[] targetOS,
            SettingsPageSetting settings,
            ref List<SoftwareConfig> softwareConfigs)
        {
            this.sccmServerConnection = connection;
            this.progressDialog = progressDialog;
            this.softpaqInfoList = new Dictionary<string, List<string>>();
            this.targetOS = targetOS;
            this.useHttps = settings.UseHttps;
            this.softwareSharePath = settings.DriverShare;
            this.softwarePackageSharePath = settings.SoftwarePackageShare;
            this.selectedDistributionPoints = settings.SelectedDP;
            this.continueOnError = settings.ContinueOnError;
            this.softwareConfigs = softwareConfigs;
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so it reflects packages added by DoWork. Read
        /// it after DoWork returns.
        /// </summary>
        public Dictionary<string, List<string>> SoftwarePackInfo
        {
            get { return this.softpaqInfoList; }
        }

        /// <summary>
        /// Blocks until all configs are processed: a background task produces progress updates and
        /// this thread consumes them until the task calls CompleteAdding.
        /// </summary>
        public override void DoWork()
        {
            this.updates = new BlockingCollection<ProgressDialogUpdateEventArgs>();
            this.CurrentStep = CreateBootImageStrings.currentStepGeneric;

            Task.Factory.StartNew(() =>
            {
                // Local one-based index used only in the step text. It advances only when a config
                // reaches package creation.
                int counter = 1;
                ProgressDialogUpdateEventArgs eventArgs = new ProgressDialogUpdateEventArgs();
                foreach (var config in softwareConfigs)
                {
                    var downloadedFileList = new List<string>();
                    DownloadImportStatus status = DownloadImportStatus.IN_PROGRESS;
                    try
                    {
                        // Unchecked or empty configs are skipped. The finally block records
                        // USER_SKIPPED only when the checkbox was on.
                        if (!config.DoCreateSoftpaq || config.SoftwareList.Count == 0)
                        {
                            status = DownloadImportStatus.USER_SKIPPED;
                            Log.Debug($"Skipped package creation for {config.platform.Name} as User Unchecked Create Softpaq or there are no SoftwarePaq selected.");
                            continue;
                        }

                        eventArgs.LabelDetailsText = $"Downloading softpaqs for {config.platform.Name}";
                        this.updates.Add(eventArgs);

                        softwarePackageName = config.SoftwarePackageName;
                        softwarePackageDesc = config.SoftwarePackageDescription;
                        softwarePackageVersion = config.SoftwarePackageVersion;
                        // These base flags are forced on for every software config rather than
                        // taken from the config.
                        useSPInfoAsLoc = true;
                        useSPNumAsCategory = true;
                        doCreateDPasSP = true;

                        this.SetServerAndSiteCodeStrings();
                        string downloadDestinationFolder = KitUtilities.GetDriverPackCatalogDownloadFolder();
                        tempDirPath = KitUtilities.GenerateTargetTempFolder(true);
                        string stepImportingDriverPack = string.Empty;
                        string softwarePackLogStr = string.Empty;

                        // The package folder is the share plus the name and version with no
                        // separator: "Tools" and "1.0" give "Tools1.0". SoftPaqs are extracted
                        // straight into this folder.
                        string softwarePackagePath = System.IO.Path.Combine(softwarePackageSharePath, softwarePackageName + softwarePackageVersion);

                        Log.Information($"Use SoftPaq information to form the driver location.\r\ndriverPackagePath={softwarePackagePath}");
                        
                        // The path from GetExtendedLengthPath is the one checked and deleted here,
                        // clearing any earlier package with the same name and version.
                        string driverPackagePathWithExtendedLengthPathPrefix = KitUtilities.GetExtendedLengthPath(softwarePackagePath);
                        
                        if (Directory.Exists(driverPackagePathWithExtendedLengthPathPrefix)) // clean up the existing folder
                        {
                            IO.DirectoryDelete(driverPackagePathWithExtendedLengthPathPrefix);
                        }

                        this.CurrentStep = $"Downloading software for {counter}/{softwareConfigs.Count}";
                        softwarePackLogStr = $"Downloading for {config.platform.Name}...";
                        Log.Information($"extractPath={softwarePackagePath}, downloadPath={downloadDestinationFolder}");
                        this.AddUpdate(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(0, ProgressBarStyle.Marquee), this.CurrentStep, softwarePackLogStr));

                        SoftpaqOperations softpaqOperations = new SoftpaqOperations(downloadDestinationFolder, softwarePackagePath);
                        softpaqOperations.UserAgent = GlobalSettingsHelper.MikUserAgent;
                        // Every SoftPaq of this config is marked in progress before the download
                        // starts.
                        foreach(var sp in config.SoftwareList)
                        {
                            sp.Status = DownloadImportStatus.IN_PROGRESS;
                        }
                        // A synchronous wait on the async download. Null is passed where the
                        // driver worker passes the target OS list, and GetResult rethrows the
                        // original exception to the catch blocks below.
                        DownloadImportStatus downloadStatus = softpaqOperations.DownloadExtractSoftPaqs(config.SoftwareList, true, 3, true, null, continueOnError, false, false).GetAwaiter().GetResult();
                        downloadedFileList = softpaqOperations.DownloadedFileList;

                        // On a failed download the partly filled package folder is removed.
                        // WELTETRAException then sends the loop to the next config with
                        // DOWNLOAD_FAILED kept.
                        if (!IsSuccessDownload(downloadStatus))
                        {
                            status = DownloadImportStatus.DOWNLOAD_FAILED;
                            if(Directory.Exists(softwarePackagePath))
                            {
                                IO.DirectoryDelete(softwarePackagePath);
                            }
                            throw new WELTETRAException(CreateDriverPackStrings.errorProcessDriver);
                        }

                        if (downloadedFileList.Count > 0)
                        {
                            Log.Information("Import software and create the software pack ...");

                            this.CurrentStep = $"Create the software pack for {counter}/{softwareConfigs.Count}";
                            stepImportingDriverPack = $"Creating package for {config.platform.Name}";


                            // Builds a one-entry list holding the generated root batch file's name
                            // and full path. The result is null if generation threw, and it is
                            // passed to CustomPackage as is.
                            List<KeyValuePair<string, string>> cmdFileList = GenerateInstallBatchFile(softwarePackagePath, softpaqOperations.BatchFiles);
                            this.AddUpdate(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(0, ProgressBarStyle.Marquee), this.CurrentStep, stepImportingDriverPack));
                            CustomPackage customPackage = new CustomPackage(softwarePackagePath, cmdFileList);
                            customPackage.Name = this.softwarePackageName;
                            customPackage.Version = config.SoftwarePackageVersion;
                            customPackage.Description = config.SoftwarePackageDescription;
                            // Every package created here gets the same FolderLocation.
                            customPackage.FolderLocation = "IXVEVO Software Packages";

                            // A return value of 0 from InstallPackage is treated as success, and
                            // only then are the PackageID read and its programs queried.
                            if (customPackage.InstallPackage(this.sccmServerConnection, false) == 0)
                            {
                                string packageID = customPackage.PackageID;
                                // Uses indexer assignment, so a repeated PackageID replaces its
                                // earlier program list instead of throwing.
                                softpaqInfoList[packageID] = GetAllPrograms(packageID);
                                status = DownloadImportStatus.SUCCESS;
                                Log.Information($"Successfully created the package:{config.SoftwarePackageName}");
                            }
                            else
                            {
                                status = DownloadImportStatus.PACKAGE_CREATION_FAILED;
                                Log.Error($"Failed to create the package:{config.SoftwarePackageName}");
                            }
                            counter++;
                        }
                        else
                        {
                            // No files were downloaded, so the config is marked SKIPPED. Unlike
                            // the driver worker, no Error is recorded.
                            status = DownloadImportStatus.SKIPPED;
                            Log.Error($"None of the files download . Failed to create the package:" + config.SoftwarePackageName);
                        }
                        
                    }
                    catch (WELTETRAException customEx)
                    {
                        Log.Error($"Failed to create software pack {softwarePackageName} with error {customEx.Message}");
                        continue;
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex.Message);
                        // The status records how far the config got: if any file was downloaded,
                        // the failure is put down to package creation, otherwise to the download.
                        status = downloadedFileList.Count > 0 ? DownloadImportStatus.PACKAGE_CREATION_FAILED : DownloadImportStatus.DOWNLOAD_FAILED;
                        continue;
                    }
                    finally
                    {
                        // Runs on every exit from the try. Checked configs get their status stored
                        // and their downloaded archives deleted.
                        if(config.DoCreateSoftpaq)
                        {
                            config.SoftwareImportStatus = status;
                            foreach (var item in downloadedFileList)
                            {
                                this.RemoveDownloadedSoftwares(item);
                            }
                        }
                    }

                }

                // Clean up
                this.AddUpdate(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(-1, ProgressBarStyle.Marquee), Resources.cleaningUp));
                // Only the temp folder from the last config that reached GenerateTargetTempFolder
                // is deleted. Failures are logged, so CompleteAdding is still reached.
                if (Directory.Exists(tempDirPath))
                {
                    try
                    {
                        IO.DirectoryDelete(this.tempDirPath);
                    }
                    catch (Exception exce)
                    {
                        Log.Error("Warning, after error unable to cleanup temp folder:" + exce.ToString());
                    }
                }

                KitUtilities.CleanResidualFiles();
                updates.CompleteAdding();

            });

            foreach (ProgressDialogUpdateEventArgs updateEvent in this.updates.GetConsumingEnumerable())
            {
                if (this.progressDialog != null)
                {
                    this.progressDialog.UpdateProgress(updateEvent);
                }

            }

            this.updates.Dispose();
        }

        /// <summary>
        /// Returns one pair of file name and full path for the root file made by
        /// SilentInstallBatchGenerator. For example, D:\Share\Tools1.0\setup.cmd gives (setup.cmd,
        /// D:\Share\Tools1.0\setup.cmd). Any exception yields null instead.
        /// </summary>
        private List<KeyValuePair<string,string>> GenerateInstallBatchFile(string sourceLocation, List<BatchFileArgs> batchFileArgsList)
        {
            List<KeyValuePair<string, string>> files = new List<KeyValuePair<string, string>>();
            var generator = new SilentInstallBatchGenerator(sourceLocation, batchFileArgsList);
            try
            {
                string fullPath = generator.GenerateSilentInstallRootFile();
                string name = System.IO.Path.GetFileName(fullPath);
                files.Add(new KeyValuePair<string,string>(name, fullPath));
                return files;
            }
            catch (Exception )
            {
                return null;
            }
        }

        /// <summary>
        /// Returns true when the file is gone, whether it never existed or was just deleted.
        /// Returns false if the file survives deletion or any exception occurs, so it never throws
        /// inside the finally block's loop.
        /// </summary>
        private bool RemoveDownloadedSoftwares(string fileSpec)
        {
            try
            {
                if (!File.Exists(fileSpec))
                {
                    return true;
                }
                File.Delete(fileSpec);
                if (File.Exists(fileSpec))
                {
                    Log.Information($"Warning: Failed to remove the downloaded file {fileSpec}");
                    return false;
                }
                Log.Debug($"Successfully removed the downloaded file {fileSpec}.");
                return true;
            }
            catch (Exception ex)
            {
                Log.Error($"Warning: Failed to remove the file {fileSpec}. Error={ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Collects the ProgramName of every SMS_Program in the package through a WQL query.
        /// Returns an empty list when the package has none and null on any error.
        /// </summary>
        private List<string> GetAllPrograms(string packageID)
        {
            try
            {
                // Backslashes are doubled before quotes are escaped, so the backslash added for a
                // quote is not doubled again: an ID of A'B becomes A\'B inside the single-quoted
                // WQL literal. A null ID becomes an empty string.
                string escapedPackageID = (packageID ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
                string wmiQueryGetProgramList = string.Format("SELECT * FROM SMS_Program WHERE PackageID='" + escapedPackageID + "'");
                IResultObject results = this.sccmServerConnection.QueryProcessor.ExecuteQuery(wmiQueryGetProgramList);
                List <string> programList = new List<string>();
                foreach (IResultObject currentProgram in results)
                {
                    programList.Add(currentProgram["ProgramName"].StringValue);
                }
                return programList;
            }
            catch (Exception )
            {
                return null;
            }

        }

        /// <summary>
        /// Appends the version to the name, or returns the name alone when the version is empty or
        /// whitespace.
        /// </summary>
        private string GetDriverPackagePath(string name, string version)
        {
            if (0 == version.Trim().Length)
                return name;
            return name + version;
        }

    }
}
