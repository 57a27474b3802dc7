/*
 * Creates a driver pack for each DriverConfig on a background task, while the calling thread
 * passes queued progress updates to the ProgressDialog and returns only after the task calls
 * CompleteAdding. For each config that is checked and has SoftPaqs, it picks a source folder and a
 * package folder, downloads and extracts the SoftPaqs through SoftpaqOperations, and hands the
 * extracted INF paths to ImportDriverPack to build the SCCM package. Results come back through
 * shared state: each config's DriverImportStatus, the inherited DriverPackIDList of created
 * package IDs, and the Error property, which holds the latest failure. Per-config fields are
 * overwritten on every pass, so configs are handled strictly one after another.
 */
using AdminUI.DialogFoundation;
using IXVEVO.Client.Catalog;
using IXVEVO.Client.Common;
using IXVEVO.Client.Sccm2012.IntegrationKit.Properties;
using IXVEVO.Client.Sccm2012.IntegrationKit.Sccm;
using IXVEVO.Client.SccmCommon;
using IXVEVO.Common.Utilities;
using Microsoft.ConfigurationManagement.AdminConsole.WqlQueryEngine;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Serilog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Management;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    public class DriverPackWorker : SccmWorker
    {
        /// <summary>
        /// This is the caller's list. Each config object gets its DriverImportStatus written in the
        /// loop's finally block, so the caller sees per-config results after DoWork returns.
        /// </summary>
        private List<DriverConfig> driverConfigs;
        private List<SoftpaqObject> driverSoftpaqList;
        /// <summary>
        /// One-based index of the next config to import, used for the "n/total" step text and the
        /// progress percentage. It advances only when a config reaches the import stage, so skipped
        /// configs and failed downloads do not move it.
        /// </summary>
        private int counter = 1;
        private string driverSharePath = string.Empty;
        private string driverPackageSharePath = string.Empty;
        /// <summary>
        /// Passed to DownloadExtractSoftPaqs with each config's SoftPaq list.
        /// </summary>
        private bool continueOnError = true;
        /// <summary>
        /// Only checked in DoWork to tell the interactive CreateDriverPackDialog apart from any
        /// other caller.
        /// </summary>
        private readonly System.Windows.Forms.Form parentForm;

        // editable fields
        private string[] targetOS = new string[] { };
        /// <summary>
        /// These three fields are overwritten from each config before its import and are handed to
        /// ImportDriverPack as constructor arguments.
        /// </summary>
        private string driverPackageName = string.Empty;
        private string driverPackageVersion = string.Empty;
        private string driverPackageDesc = string.Empty;

        /// <summary>
        /// Copies the connection, distribution points, HTTPS flag and continue-on-error flag from
        /// settings into the inherited fields. The list is taken by ref, but only its reference is
        /// stored, so changes to its items are seen by the caller.
        /// </summary>
        public DriverPackWorker(ConnectionManagerBase connection, ProgressDialog progressDialog, DoWorkEventArgs workerThreadArgs, string[] targetOS, SettingsPageSetting settings, ref List<DriverConfig> driverConfigs, Form parentForm)
        {
            this.sccmServerConnection = connection;
            this.progressDialog = progressDialog;
            this.workerThreadArgs = workerThreadArgs;
            this.targetOS = targetOS;
            this.selectedDistributionPoints = settings.SelectedDP;
            this.useHttps = settings.UseHttps;
            this.continueOnError = settings.ContinueOnError;

            // For now assume that driver packs are saved in driver packages location
            this.driverPackageSharePath = settings.DriverPackageShare;
            // Extracted drivers go under DriverShare and built packages under DriverPackageShare.
            // DoWork combines each share with a per-config folder name.
            this.driverSharePath = settings.DriverShare;
            this.driverConfigs = driverConfigs;
            this.parentForm = parentForm;
        }

        /// <summary>
        /// Blocks the calling thread until every config has been processed and cleanup is done,
        /// because the consumer loop at the end waits for CompleteAdding.
        /// </summary>
        public override void DoWork()
        {
            this.CurrentStep = CreateDriverPackStrings.currentStepGeneric;
            // A fresh collection is created for each call. The background task is its only
            // producer and the loop at the end of this method is its only consumer.
            updates = new BlockingCollection<ProgressDialogUpdateEventArgs>();
            DriverPackIDList = new List<string>();
            driverSoftpaqList = new List<SoftpaqObject>();

            // Ignore the DoCreateDPasSP flag from dpinfo.json when run in UI mode
            if (this.parentForm is CreateDriverPackDialog)
            {
                ProductUserControl data = (this.parentForm as CreateDriverPackDialog).ProductUserControl;
                // A missing ProductUserControl counts as checked, so the flag is then true, as it
                // is in silent mode.
                this.doCreateDPasSP = data == null || data.CreateDriverPackAsSoftwarePack;
            }
            else
            {
                // If it's running in silent mode , set doCreateDPasSP to true. We need a soft pack entry 
                // to associate the SoftPaq numbers for the driver packs in the deployment list
                this.doCreateDPasSP = true;
            }

            // The whole per-config pipeline runs off the calling thread so that progress can be
            // pumped to the dialog at the same time. Exceptions are caught per config inside the
            // loop, so a failing config still lets the loop go on to the cleanup and
            // CompleteAdding.
            Task.Factory.StartNew(() =>
                {
                    ProgressDialogUpdateEventArgs eventArgs = new ProgressDialogUpdateEventArgs();
                    foreach (var config in driverConfigs)
                    {
                        var downloadedFileList = new List<string>();
                        DownloadImportStatus status = DownloadImportStatus.IN_PROGRESS;
                        try
                        {
                            // Configs that are unchecked or have an empty list are skipped. The
                            // finally block still runs and records USER_SKIPPED, but only when the
                            // checkbox was on and the list was empty.
                            if (!config.DoCreateDriverpaq ||  config.DriverList.Count == 0)
                            {
                                status = DownloadImportStatus.USER_SKIPPED;
                                Log.Debug($"Skipped package creation for {config.platform.Name} as User Unchecked Create DriverPaq or there are no DriverPaq selected.");
                                continue;
                            }

                            eventArgs.LabelDetailsText = $"Downloading driver pack for {config.platform.Name}";
                            // Integer percentage of configs reached so far: with counter 2 and 4
                            // configs, 100*2/4 gives 50.
                            int pc = 100 * this.counter / driverConfigs.Count;
                            eventArgs.BarEventArgs = new ProgressBarUpdateEventArgs(pc);
                            this.updates.Add(eventArgs);

                            driverPackageName = config.DriverPackageName;
                            driverPackageDesc = config.DriverPackageDescription;
                            driverPackageVersion = config.DriverPackageVersion;
                            // The config's flags are copied into shared base fields, which the
                            // rest of this pass reads in place of the config.
                            useSPInfoAsLoc = config.UseSPInfoAsLoc;
                            useSPNumAsCategory = config.UseSPNumAsCategory;
                            driverSoftpaqList = config.DriverList;
                            
                            // Server name and site code are re-read from the connection's
                            // NamedValueDictionary for each config.
                            this.SetServerAndSiteCodeStrings();
                            string downloadDestinationFolder = KitUtilities.GetDriverPackCatalogDownloadFolder();
                            // tempDirPath is replaced on every pass, so the cleanup after the loop
                            // sees only the folder from the last config that reached this step.
                            tempDirPath = KitUtilities.GenerateTargetTempFolder(true);
                            string driverPackLogStr = string.Empty;
                            Log.Information("Download drivers and extract INF ...");

                            // This driverSourcePath is where the drivers will be extracted to.  
                            string driverSourcePath = String.Empty;
                            string driverPackagePath = String.Empty;
                            // With SoftPaq-based locations, extraction goes straight into the
                            // driver share. The package folder is named from the name and version
                            // joined together (e.g. "Pack" and "A1" give "PackA1") and then passed
                            // through GetPathFromName. Any existing folder there is deleted so the
                            // new package starts empty.
                            if (useSPInfoAsLoc)
                            {
                                driverSourcePath = this.driverSharePath;
                                driverPackagePath = Path.Combine(this.driverPackageSharePath, IODirectoryHelper.GetPathFromName(this.GetDriverPackagePath(driverPackageName, driverPackageVersion)));
                                Log.Information($"Use SoftPaq information to form the driver location.\r\ndriverPackagePath={driverPackagePath}");
                                if (Directory.Exists(driverPackagePath)) // clean up the existing folder
                                {
                                    IO.DirectoryDelete(driverPackagePath);
                                }
                            }
                            else
                            {
                                // Otherwise one new GUID names a subfolder in both shares, giving
                                // each config its own source and package folders.
                                string folderName = System.Guid.NewGuid().ToString();
                                driverSourcePath = Path.Combine(this.driverSharePath, folderName );
                                driverPackagePath = Path.Combine(this.driverPackageSharePath, folderName );
                                Log.Information($"driverSourcePath={driverSourcePath}\r\ndriverPackagePath={driverPackagePath}");
                            }
                            
                            this.CurrentStep = $"Downloading driver for {this.counter}/{driverConfigs.Count}";

                            driverPackLogStr = $"Downloading for {config.platform.Name}...";
                            // A value of 0 with Marquee style shows indeterminate progress while
                            // the download runs.
                            this.AddUpdate(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(0, ProgressBarStyle.Marquee), this.CurrentStep, driverPackLogStr));
                            Log.Information($"targetOS=[{string.Join(", ", targetOS)}]");
                            Log.Information($"extractPath={driverSourcePath}, downloadPath={downloadDestinationFolder}");
                            SoftpaqOperations softpaqOperations = new SoftpaqOperations(downloadDestinationFolder, driverSourcePath);
                            softpaqOperations.UserAgent = GlobalSettingsHelper.MikUserAgent;

                            // Every SoftPaq of this config is marked in progress before the
                            // download starts.
                            foreach (var sp in this.driverSoftpaqList) {
                                sp.Status = DownloadImportStatus.IN_PROGRESS;
                            }
                            // Blocks this background thread on the async download.
                            // GetAwaiter().GetResult() rethrows the original exception rather than
                            // an AggregateException, and the catch blocks below handle it.
                            DownloadImportStatus downloadStatus = softpaqOperations.DownloadExtractSoftPaqs(driverSoftpaqList, true, 3, false, targetOS, continueOnError, useSPInfoAsLoc, true).GetAwaiter().GetResult();
                            // Captured right after the download so the finally block can delete
                            // these files even if a later step throws.
                            downloadedFileList = softpaqOperations.DownloadedFileList;
                            // Only SUCCESS and DOWNLOAD_PARTIAL_SUCCESS let the config go on.
                            // Anything else records DOWNLOAD_FAILED and throws WELTETRAException;
                            // its catch logs the error and moves to the next config with that
                            // status kept.
                            if (!IsSuccessDownload(downloadStatus))
                            {
                                status = DownloadImportStatus.DOWNLOAD_FAILED;
                                if (!useSPInfoAsLoc) // let driver path without SoftPaq info to remain for troubleshooting
                                {
                                    if (Directory.Exists(driverPackagePath))
                                    {
                                        IO.DirectoryDelete(driverPackagePath);
                                    }
                                }
                                throw new WELTETRAException(CreateDriverPackStrings.errorEmptyDriverSource);
                            }

                            // A partial success still goes on to the import, using whatever files
                            // did download.
                            if (downloadStatus != DownloadImportStatus.SUCCESS)
                            {
                                Log.Error($"one or more files download failed");
                                if (downloadStatus != DownloadImportStatus.DOWNLOAD_PARTIAL_SUCCESS)
                                {
                                    Log.Information("Continue on error is set..");
                                }
                            }

                            // The import runs only if at least one file came down.
                            // ImportDriverPack gets the INF paths collected during extraction
                            // along with the config's name, version and description.
                            if (downloadedFileList.Count > 0)
                            {
                                Log.Information("Import drivers and create the driver pack ...");

                                this.CurrentStep = CreateDriverPackStrings.currentStepCreateDriverPack;

                                string stepImportingDriverPack = CreateDriverPackStrings.progressCreateDriverPack;
                                driverPackLogStr = CreateDriverPackStrings.stepImportingDriver;

                                ImportDriverPack driverPackage = new ImportDriverPack(string.Empty, driverSourcePath, driverPackagePath, progressDialog, workerThreadArgs, this.selectedDistributionPoints, this.driverPackageName, this.driverPackageVersion, this.driverPackageDesc, this.driverCategory, softpaqOperations.InfPaths, this.useSPInfoAsLoc, false);
                                driverPackage.SccmServerConnection = this.sccmServerConnection;
                                driverPackage.WinPEDriverImport = false;
                                driverPackage.IsCustomDriverPack = true;
                                driverPackage.DoCreateDPasSP = this.doCreateDPasSP;
                                driverPackage.UseSPNumberAsCategory = this.useSPNumAsCategory;
                                driverPackage.CheckDriverPackExistence = false;
                                driverPackage.DoWork();

                                // ImportDriverPack reports failure through its Error property
                                // rather than by throwing. That error is copied into this.Error,
                                // which keeps the most recent failure across all configs and is
                                // not cleared by a later success.
                                if (driverPackage.Error != null)
                                {
                                    status = DownloadImportStatus.IMPORT_FAILED;
                                    Log.Error($"Failed to create the package:{config.DriverPackageName}");
                                    this.Error = driverPackage.Error;
                                }
                                else
                                {
                                    if (driverPackage.ImportedDriverPack != null)
                                    {
                                        // The new package's PackageID is collected so the caller
                                        // can find every package built in this run.
                                        this.DriverPackIDList.Add(driverPackage.ImportedDriverPack["PackageID"].StringValue);
                                    }

                                    status = DownloadImportStatus.SUCCESS;
                                    Log.Information($"Successfully created the package:{config.DriverPackageName}");
                                }

                                this.counter++;
                            }
                            else
                            {
                                // The download status passed the check but no files were produced,
                                // so the config is marked SKIPPED and Error is set.
                                status = DownloadImportStatus.SKIPPED;
                                Log.Error($"None of the files downloaded , Failed to create the package:" + config.DriverPackageName);
                                this.Error = new Exception($"File(s) download Failed. Failed to create the package:" + config.DriverPackageName);
                            }
                        }
                        catch (WELTETRAException customEx)
                        {
                            Log.Error($"Failed to create software pack {driverPackageName} with error {customEx.Message}");
                            continue;
                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex.Message);
                            // A status that was already set, such as DOWNLOAD_FAILED, is kept.
                            // IMPORT_FAILED is used only when the exception came before any
                            // outcome was chosen.
                            if (status == DownloadImportStatus.IN_PROGRESS)
                            {
                                status = DownloadImportStatus.IMPORT_FAILED;
                            }
                            this.Error = ex;
                            continue;
                        }
                        finally
                        {
                            // Runs on every exit from the try, including the skip through
                            // continue. Configs with the checkbox off keep whatever status they
                            // had; for the others the status is stored and the downloaded archives
                            // are deleted.
                            if (config.DoCreateDriverpaq)
                            {
                                config.DriverImportStatus = status;
                                foreach (var item in downloadedFileList)
                                {
                                    this.RemoveDownloadedSoftwares(item);
                                }
                            }
                        }

                    }

                    // Clean up
                    this.AddUpdate(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(-1, ProgressBarStyle.Marquee), Resources.cleaningUp));
                    // A failed delete is only logged, so cleanup cannot stop the task before
                    // CompleteAdding.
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
                    // Tells the consumer loop below that no more updates will come, which lets
                    // DoWork return.
                    updates.CompleteAdding();
                });



            // GetConsumingEnumerable blocks until an update arrives or adding is complete. Updates
            // are dropped when no dialog was supplied.
            foreach (ProgressDialogUpdateEventArgs updateEvent in updates.GetConsumingEnumerable())
            {
                if (progressDialog != null)
                {
                    progressDialog.UpdateProgress(updateEvent);
                }

            }

            // Disposed only after the producer has finished and every queued update has been
            // consumed.
            updates.Dispose();
        }


        /// <summary>
        /// Appends the version directly to the name, or returns the name alone when the version is
        /// empty or whitespace: "Pack" with "2.1" gives "Pack2.1", and "Pack" with " " gives
        /// "Pack".
        /// </summary>
        private string GetDriverPackagePath(string name, string version)
        {
            if (0 == version.Trim().Length)
                return name;
            return name + version;
        }


        /// <summary>
        /// Returns true when the file is gone, whether it never existed or was just deleted.
        /// Returns false if the file survives deletion or any exception occurs, so it never throws
        /// and one stuck file cannot break the cleanup loop.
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
                    Log.Warning($"Warning: Failed to remove the downloaded file {fileSpec}");
                    return false;
                }
                Log.Information($"Successfully removed the downloaded file {fileSpec}.");
                return true;
            }
            catch (Exception ex)
            {
                Log.Error($"Warning: Failed to remove the file {fileSpec}. Error={ex.Message}");
                return false;
            }
        }


    }
}
