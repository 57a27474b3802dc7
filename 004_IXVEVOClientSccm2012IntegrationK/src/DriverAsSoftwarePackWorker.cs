/*
 * Downloads the SoftPaqs chosen for each driver configuration, extracts them under the driver
 * package share and registers each extracted folder as an SCCM package, recording a status on each
 * configuration. DoWork runs the per-configuration loop on a background task. Meanwhile the
 * calling thread drains a blocking collection of progress updates into the dialog, and that drain
 * ends only when the task calls CompleteAdding. CreatePackage installs one package and appends its
 * ID and platform to PackageInfoList, which callers read after DoWork returns. Per-configuration
 * values are copied into fields at the start of each iteration, so those fields describe the
 * configuration currently being processed.
 */
using IXVEVO.Client.Catalog;
using IXVEVO.Client.Common;
using IXVEVO.Client.Sccm2012.IntegrationKit.Package;
using IXVEVO.Client.Sccm2012.IntegrationKit.Sccm;
using IXVEVO.Client.Sccm2012.IntegrationKit.Properties;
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
using System.Windows.Forms;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// This class sets up a worker for downloading Driver SoftPaqs and Adding them to Software as software Pack.
    /// </summary>
    public class DriverAsSoftwarePackWorker : SccmWorker
    {
        /// <summary>
        /// The caller's own DriverConfig objects. DoWork writes DriverImportStatus back onto them,
        /// so the caller sees each result in its list after DoWork returns.
        /// </summary>
        private List<DriverConfig> driverConfigs;
        private SettingsPageSetting settingsPage;
        /// <summary>
        /// Passed unchanged to every SoftPaq download and logged once per configuration.
        /// </summary>
        private string[] targetOS;
        /// <summary>
        /// Reassigned at each iteration to that configuration's DriverList.
        /// </summary>
        private List<SoftpaqObject> driverSoftpaqList;

        /// <summary>
        /// Folder under the driver package share that holds extracted drivers. With share S,
        /// package name Drv and version 1.0, the extract path is S\Dpsp\Drv1.0, because name and
        /// version are joined with no separator.
        /// </summary>
        public static readonly string SubFolder = "Dpsp";

        private List<SoftwarePackInput> _packageInfoList;
        /// <summary>
        /// Gains one entry for each package that InstallPackage reports as Success. Skipped or
        /// failed configurations add nothing.
        /// </summary>
        public List<SoftwarePackInput> PackageInfoList
        {
            get
            {
                return _packageInfoList;
            }
        }

        private readonly Form parentForm;

        /// <summary>
        /// Copied from settingsPage when the background task starts, not in the constructor.
        /// </summary>
        private string driverPackageSharePath = string.Empty;
        /// <summary>
        /// Holds true until the task copies the setting, and is then passed through to
        /// DownloadExtractSoftPaqs.
        /// </summary>
        private bool continueOnError = true;
        /// <summary>
        /// Name, version and description are overwritten from each DriverConfig at the start of its
        /// iteration.
        /// </summary>
        private string driverPackageName = string.Empty;
        private string driverPackageVersion = string.Empty;
        private string driverPackageDesc = string.Empty;

        /// <summary>
        /// Work constructor
        /// </summary>
        public DriverAsSoftwarePackWorker(ConnectionManagerBase sccmServerConnection, ProgressDialog progressDialog, DoWorkEventArgs workerThreadArgs, string[] targetOS, SettingsPageSetting settingsPage, ref List<DriverConfig> driverConfigs, Form parentForm)
        {
            this.sccmServerConnection = sccmServerConnection;
            this.progressDialog = progressDialog;
            this.workerThreadArgs = workerThreadArgs;
            this.targetOS = targetOS;
            this.settingsPage = settingsPage;
            useHttps = settingsPage.UseHttps;
            this.driverConfigs = driverConfigs;
            // Created empty here, so PackageInfoList is never null even when every configuration
            // is skipped.
            this._packageInfoList = new List<SoftwarePackInput>();
            this.parentForm = parentForm;
        }

        /// <summary>
        /// At any point in this thread if an error is thrown where the user would not be able to recover,
        /// end the thread by throwing a WELTETRAException.This is to notify the user about the error and
        /// safely close the dialog.This can happen when a catalog download fails, navigating to an invalid folder,
        /// or the file itself being locked or deleted. To handle this safely we catch that WELTETRAException and
        /// continue on to the next config/driverdownload.
        /// </summary>
        public override void DoWork()
        {
            CurrentStep = CreateDriverPackStrings.currentStepDPasSP;

            // create updates collection to track driver download
            updates = new BlockingCollection<ProgressDialogUpdateEventArgs>();

            // check whether user wants to create driver pack as a software pack
            ProductUserControl productUserControl = (parentForm as CreateDriverPackDialog)?.ProductUserControl;
            // default to true if something is a bit off with productUserControl
            doCreateDPasSP = true;
            // When parentForm is not a CreateDriverPackDialog, or it has no ProductUserControl,
            // the null-conditional cast yields null and doCreateDPasSP stays true.
            if (productUserControl != null)
                doCreateDPasSP = productUserControl.CreateDriverPackAsSoftwarePack;

            // The loop runs on a background task so this thread can stay in the consuming loop
            // below. The task must reach CompleteAdding in its outer finally, or that loop never
            // ends.
            Task.Factory.StartNew(() =>
            {
                driverPackageSharePath = settingsPage.DriverPackageShare;
                continueOnError = settingsPage.ContinueOnError;

                ProgressDialogUpdateEventArgs progressDialogUpdateEventArgs = new ProgressDialogUpdateEventArgs();
                int nDriver = 1;
                foreach (var driverConfig in driverConfigs)
                {
                    List<string> downloadedSoftwares = new List<string>();
                    DownloadImportStatus status = DownloadImportStatus.Success;
                    try
                    {
                        // A skipped configuration still runs the finally block below. Skipped is
                        // recorded only when DoCreateDriverpaq is true and the list is empty; an
                        // unchecked configuration keeps its previous status.
                        if (!driverConfig.DoCreateDriverpaq || driverConfig.DriverList.Count == 0)
                        {
                            status = DownloadImportStatus.Skipped;
                            Log.Information($"Skipped package creation for {driverConfig.platform.Name} as User Unchecked Create DriverPaq or there are no DriverPaq selected.");
                            continue;
                        }

                        progressDialogUpdateEventArgs.LabelDetailsText = "Downloading softpaqs for " + driverConfig.platform.Name;
                        updates.Add(progressDialogUpdateEventArgs);

                        driverPackageName = driverConfig.DriverPackageName;
                        driverPackageDesc = driverConfig.DriverPackageDescription;
                        driverPackageVersion = driverConfig.DriverPackageVersion;
                        useSPInfoAsLoc = driverConfig.UseSPInfoAsLoc;
                        useSPNumAsCategory = driverConfig.UseSPNumAsCategory;


                        string message_to_log = string.Empty;

                        //SoftPaq ID for the selected drivers
                        driverSoftpaqList = driverConfig.DriverList;

                        SetServerAndSiteCodeStrings();

                        string baseDriverDownloadFolder = KitUtilities.GetDriverPackCatalogDownloadFolder();
                        tempDirPath = KitUtilities.GenerateTargetTempFolder(true);

                        Log.Information("Download drivers and extract INF ...");
                        string extractPath = Path.Combine(driverPackageSharePath, SubFolder, driverPackageName + driverPackageVersion);
                        Log.Information("Use SoftPaq information to form the driver location = " + extractPath);
                        // A previous extraction with the same name and version is removed first,
                        // so the package source holds only this run's drivers.
                        if (Directory.Exists(extractPath))
                        {
                            IO.DirectoryDelete(extractPath);
                            Log.Information("Deleted existing Driver at location = " + extractPath);
                        }
                        string downloadPath = baseDriverDownloadFolder;

                        CurrentStep = string.Format("Downloading driver for {0}/{1}", nDriver, driverConfigs.Count);
                        Log.Information("targetOS=[" + string.Join(", ", targetOS) + "]");
                        Log.Information("extractPath=" + extractPath +", downloadPath=" + downloadPath);
                        Log.Information(message_to_log);
                        // With the three-argument constructor, CurrentStep goes to the overall
                        // label and the "Downloading for" text goes to the driver pack progress
                        // label. Position 0 with Marquee style switches the bar to its animated
                        // mode.
                        updates.Add(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(0, ProgressBarStyle.Marquee), CurrentStep, "Downloading for " + driverConfig.platform.Name + "..."));
                        SoftpaqOperations softpaqHandler = new SoftpaqOperations(downloadPath, extractPath)
                        {
                            UserAgent = GlobalSettingsHelper.MikUserAgent
                        };
                        // Blocks the background task on the asynchronous download, so
                        // configurations are processed strictly one after another.
                        DownloadImportStatus downloadStatus = softpaqHandler.DownloadExtractSoftPaqs(
                            driverSoftpaqList, true, 3, false, targetOS, continueOnError, false, true
                        ).GetAwaiter().GetResult();
                        
                        // The status is set before throwing, so the WELTETRAException handler
                        // leaves Failed in place and the finally block writes it to the
                        // configuration. The extracted folder is kept when useSPInfoAsLoc is true.
                        if (!IsSuccessDownload(downloadStatus))
                        {
                            status = DownloadImportStatus.Failed;
                            // remove driver folder
                            if (!useSPInfoAsLoc && Directory.Exists(extractPath))
                            {
                                IO.DirectoryDelete(extractPath);
                            }
                            throw new WELTETRAException(CreateDriverPackStrings.errorProcessDriver);
                        }
                        // Filled only after a successful download. After a failed download the
                        // list is still empty, so the finally block removes nothing.
                        downloadedSoftwares = softpaqHandler.DownloadedFileList;

                        Log.Information("create the driver as software pack...");
                        CurrentStep = string.Format("Create the software pack for {0}/{1}", nDriver, driverConfigs.Count);
                        // Position -1 tells the dialog to leave the bar value alone while still
                        // applying Marquee style.
                        updates.Add(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(-1, ProgressBarStyle.Marquee), "Creating driver packs as software packs.", "Creating package for " + driverConfig.platform.Name));
                        // CreatePackage returns Success or CreatePackageFailed, and that value
                        // becomes the configuration's DriverImportStatus in the finally block.
                        status = this.CreatePackage(extractPath, driverConfig);
                        nDriver++;
                    }
                    catch (WELTETRAException excp)
                    {
                        // A possible catch scenario here is catching a WELTETRAException thrown when an driver download failed. To handle this we
                        // log the error and continue on to the next driver.
                        Log.Error("Skipped package creation " + driverPackageName + " with error " + excp.Message);
                        // The continue still runs the finally block, which records the Failed
                        // status.
                        continue;
                    }
                    catch (Exception excp)
                    {
                        // Any other exception marks the configuration Error, and the loop moves on
                        // to the next configuration.
                        status = DownloadImportStatus.Error;
                        Log.Error(excp.Message);
                        continue;
                    }
                    finally
                    {
                        if (driverConfig.DoCreateDriverpaq)
                        {
                            driverConfig.DriverImportStatus = status;

                            //Remove the downloaded file once package is created
                            foreach (string fileSpec in downloadedSoftwares)
                            {
                                RemoveDownloadedSoftwares(fileSpec);
                            }
                        }
                    }
                }

                try
                {
                    AddUpdate(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(-1, ProgressBarStyle.Marquee), Properties.Resources.cleaningUp));

                    // remove the driver download folder
                    if (Directory.Exists(tempDirPath))
                    {
                        // The inner try keeps a failed delete from skipping CleanResidualFiles.
                        try
                        {
                            IO.DirectoryDelete(tempDirPath);
                        }
                        catch (Exception e)
                        {
                            Log.Error("Warning, after error unable to cleanup temp folder:" + e.ToString());
                        }
                    }

                    //clean up
                    KitUtilities.CleanResidualFiles();
                }
                catch (Exception ex)
                {
                    Log.Error("Cleanup after driver processing failed: " + ex.ToString());
                }
                finally
                {
                    // Runs even if cleanup throws, which lets the consuming loop in DoWork finish
                    // and DoWork return.
                    updates.CompleteAdding();
                }
            });

            // monitor updates if any
            foreach (ProgressDialogUpdateEventArgs update in updates.GetConsumingEnumerable())
            {
                // Without a dialog, updates are still consumed and simply dropped, so the loop
                // still ends.
                if (progressDialog != null)
                    progressDialog.UpdateProgress(update);
            }

            // Reached only after the consuming loop ends, which follows CompleteAdding, so the
            // task no longer adds items.
            updates.Dispose();
        }

        private DownloadImportStatus CreatePackage(string driverSourcePath, DriverConfig driverConfig)
        {
            DownloadImportStatus resultStatus;
            // Every package from this worker is placed in the same fixed folder location.
            CustomPackage cPackageManager = new CustomPackage(driverSourcePath)
            {
                Name = driverConfig.DriverPackageName,
                Version = driverConfig.DriverPackageVersion,
                Description = driverConfig.DriverPackageDescription,
                FolderLocation = "IXVEVO Driver Packages"
            };

            InstallStatus installStatus = cPackageManager.InstallPackage(sccmServerConnection, false);
            if (installStatus == InstallStatus.Success)
            {
                // Each entry links the new package ID to the single platform SystemID of its
                // configuration.
                SoftwarePackInput packageInfo = new SoftwarePackInput()
                {
                    SoftwarePackID = cPackageManager.PackageID,
                    SelectedPlatforms = new List<string>
                    {
                        driverConfig.platform.SystemID
                    },
                    StepName = driverConfig.DriverPackageName,
                    Description = driverConfig.DriverPackageDescription
                };
                _packageInfoList.Add(packageInfo);
                resultStatus = DownloadImportStatus.Success;
                Log.Information("Successfully created the package:" + driverConfig.DriverPackageName);
            }
            else
            {
                resultStatus = DownloadImportStatus.CreatePackageFailed;
                Log.Error("Failed to create the package:" + driverConfig.DriverPackageName);
            }

            return resultStatus;
        }

        /// <summary>
        /// Remove the downloaded file if successful but return false if there was an error.
        /// </summary>
        /// <param name="fileSpec"></param>
        /// <returns></returns>
        private bool RemoveDownloadedSoftwares(string fileSpec)
        {
            // Stays true when the file does not exist, so a file that is already gone counts as
            // removed.
            bool success = true;
            try
            {
                if (File.Exists(fileSpec))
                {
                    File.Delete(fileSpec);
                    // Existence is checked again after Delete, and a file still present is
                    // reported as a failure.
                    if (File.Exists(fileSpec))
                    {
                        Log.Warning("Warning: Failed to remove the downloaded file " + fileSpec);
                        success = false;
                    }
                    else
                    {
                        Log.Information("Successfully removed the downloaded file " + fileSpec + ".");
                        success = true;
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("Warning: Failed to remove the file " + fileSpec + ". Error=" + e.Message);
                success = false;
            }
            return success;
        }

    }
}
