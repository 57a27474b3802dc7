/*
 * Downloads the driver packs chosen in the driver configs and checks each file against its SHA-256
 * hash. Each pack is then either imported into Configuration Manager as a driver package, or
 * extracted and installed as a standard package, depending on DPAsSP. After that it runs the
 * software-pack worker and builds the OSD task sequence from the package IDs it collected. DoWork
 * runs the whole workflow on a background task, while the calling thread drains a blocking queue
 * of progress updates into the progress dialog until the task completes the queue. Configs that
 * share a first driver pack id (trimmed, lowercased) are processed once, and the resulting import
 * status is then copied to each config with that id.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using IXVEVO.Client.Catalog;
using IXVEVO.Client.Common;
using IXVEVO.Client.Sccm2012.IntegrationKit.CreateTaskSequence;
using IXVEVO.Client.Sccm2012.IntegrationKit.Properties;
using IXVEVO.Client.SccmCommon;
using Serilog;


namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// Worker driven through DoWork. It reads settings.DriverConfigs and settings.SoftwareConfigs
    /// from the ImportSettings it was given, writes their import statuses back, and fills
    /// settings.taskSequenceArgument.
    /// </summary>
    public class DownloadImportDriverPack : SccmWorker
    {       
        Form parentForm;
        ImportSettings settings;
        /// <summary>
        /// True when driver packs become standard software packages rather than driver packages;
        /// set once in the constructor and also handed to the TaskSequenceWorker.
        /// </summary>
        bool DPAsSP;
        string driverSharePath = string.Empty;
        string driverPackageSharePath = string.Empty;
        bool continueOnError = true;

        /// <summary>
        /// Filled only in the software-pack branch, one entry per successfully installed package;
        /// it reaches the task sequence argument only when DPAsSP is true.
        /// </summary>
        List<SoftwarePackInput> packageInfoList;

        /// <summary>
        /// Only captures state; nothing is downloaded or imported until DoWork. settings is
        /// dereferenced first, so it must be non-null, and its SettingsPage supplies the shares,
        /// the distribution points, continue-on-error and the HTTPS flag.
        /// </summary>
        public DownloadImportDriverPack(ProgressDialog progressDialog,
            Form parentForm,
            DoWorkEventArgs workerThreadArgs,
            ImportSettings settings
            )
        {       
            driverPackFilePath = string.Empty;
            driverSharePath = settings.SettingsPage.DriverShare;
            driverPackageSharePath = settings.SettingsPage.DriverPackageShare;
            selectedDistributionPoints = settings.SettingsPage.SelectedDP;
            this.progressDialog = progressDialog;
            CurrentStep = string.Empty;

            var parentFormConverted = parentForm as CreateDriverPackDialog;
            ProductUserControl productUserControl = parentFormConverted?.ProductUserControl;
            // Example: a parent form that is null or not a CreateDriverPackDialog gives a null
            // control, so DPAsSP is true and the software-pack branch is used.
            DPAsSP = productUserControl == null || productUserControl.CreateDriverPackAsSoftwarePack;

            this.parentForm = parentForm;
            this.continueOnError = settings.SettingsPage.ContinueOnError;
            this.useHttps = settings.SettingsPage.UseHttps;

            packageInfoList = new List<SoftwarePackInput>();
            this.workerThreadArgs = workerThreadArgs;
            this.settings = settings;
        }

        //We run the workflow here.
        public override void DoWork()
        {
           
            CurrentStep = CreateBootImageStrings.currentStepGeneric;
            // A fresh queue per run. The background task below produces into it, this thread
            // consumes it, and it is disposed once the consuming loop ends.
            updates = new BlockingCollection<ProgressDialogUpdateEventArgs>();

            // The task body catches every exception and stores it in Error, so failures are
            // reported through Error rather than thrown to the caller of DoWork. Its finally
            // always completes the queue, which is what lets the consuming loop below return.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // This list and newPackageConfigList grow together, so the id at index k was
                // imported for the config at index k; generateTaskSequenceDPInput depends on that
                // pairing.
                List<string> newPackageIDList = new List<string>(); // collection of package's ids 
                List<DriverConfig> newPackageConfigList = new List<DriverConfig>(); // the config each of those ids was imported for
                try
                {                    
                    // Paths already handled within the current config. It stops a file from being
                    // fetched twice for one config and is emptied in the per-config finally.
                    List<string> downloadedFileSpecList = new List<string>(); // collection of the downloaded files

                    //Create list of unique driver packs.
                    List<DriverConfig> driverConfigsToProcess = new List<DriverConfig>();
                    
                    List<string> uniqueDriverPackList = new List<string>();

                    //UI driver configs can have multiple configs for the same driver pack.
                    //This step creates list of unique driver packs that we need to download and import.
                    //Since the UI driver configs are already updated, we need not update the UI driver configs.
                    UniqueDriverPacks(uniqueDriverPackList, driverConfigsToProcess);

                    ProgressDialogUpdateEventArgs updateEventArgs = new ProgressDialogUpdateEventArgs();
                    // 1-based position of the config being processed, shown as "config N of total"
                    // in the progress text.
                    int driverConfigCount = 0;
                                       
                    foreach (DriverConfig driverConfig in driverConfigsToProcess)
                    {
                        driverConfigCount++;
                        if (driverConfig.DriverList == null)
                        {
                            Log.Information("The driver pack list is not defined. No download and import.");
                            return;
                        }

                        updateEventArgs.LabelDetailsText = string.Format(ImportDriverPackStrings.usingDriverPackTemplate, driverConfig.DriverList[0].Name);
                        updates.Add(updateEventArgs);
                        driverConfig.DriverImportStatus = DownloadImportStatus.InProgress;

                        var ids = string.Empty;
                        // Builds a comma list of the config's pack ids. Example: ids a and b give
                        // "a, b, ", and the trim below makes it "a, b"; an empty list leaves ids
                        // empty and nothing is logged.
                        for (int i = 0; i < driverConfig.DriverList.Count; i++)
                        {
                            ids = ids + driverConfig.DriverList[i].Id + ", ";
                        }
                        if (ids.Length > 2) //remove the last delimeter if not empty
                        {
                            ids = ids.Substring(0, ids.Length - 2);
                            Log.Information("Selected driver packs: " + ids);
                        }

                        try
                        {
                            SetServerAndSiteCodeStrings();
                            string downloadDir = KitUtilities.GetDriverPackCatalogDownloadFolder();
                            // Counts the packs of this config that were not skipped, up to and
                            // including the current one; it feeds the "X of Y" success message.
                            int SelectedDriverPackCount = 0;

                            for (int selectedDriverPackIndex = 0; selectedDriverPackIndex < driverConfig.DriverList.Count; selectedDriverPackIndex++)
                            {
                                SoftpaqObject driverPackDataObject = driverConfig.DriverList[selectedDriverPackIndex];
                                Log.Information("Start processing " + driverPackDataObject.Id + "-" + driverPackDataObject.Name + ".");

                                // Skipped packs are not counted and are never added to
                                // downloadedFileSpecList, so they leave nothing to clean up.
                                if (driverPackDataObject.Status == DownloadImportStatus.Skipped)
                                {
                                    Log.Information(driverPackDataObject.Id + " is skipped. No download and import.");
                                    continue;
                                }

                                //Generate Driver
                                string downloadDestinationFileName = UriHelper.GetFileName(driverPackDataObject.Url);
                                CurrentStep = string.Format(DownloadImportDriverPackStrings.currentStepDownloadingDriverPack, downloadDestinationFileName);
                                SelectedDriverPackCount++;
                                string progressStatus = string.Format(DownloadImportDriverPackStrings.stepProcessingDriverPack, driverConfigCount, driverConfigsToProcess.Count);                                
                                string downloadingTitle = string.Format(DownloadImportDriverPackStrings.stepDownloadingDriverPack, downloadDestinationFileName);
                                AddUpdate(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(0, ProgressBarStyle.Marquee), downloadingTitle, progressStatus));
                                // The field and the local below hold the same path. The field is
                                // used for validation, import and the outer error log; the local
                                // is used for duplicate checks and deletion.
                                driverPackFilePath = System.IO.Path.Combine(downloadDir, downloadDestinationFileName);
                                string downloadFileSpec = System.IO.Path.Combine(downloadDir, downloadDestinationFileName);
                                // A new temporary folder is made for each pack and is passed to
                                // the validation step below.
                                tempDirPath = KitUtilities.GenerateTargetTempFolder(isExtendedLength: true);

                                //Essentially download one file one time
                                if (!downloadedFileSpecList.Contains(downloadFileSpec))
                                {
                                    Log.Information(string.Format("Downloading {0} to {1}...HTTPS={2}", driverPackDataObject.Url, downloadFileSpec, useHttps));
                                    // Makes up to three download attempts with hash checks. On
                                    // failure it returns false, appends messages to the pack's
                                    // Errors, and leaves the file path out of
                                    // downloadedFileSpecList.
                                    if (!DownloadDriverPackAndVerifyHash(downloadFileSpec, ref driverPackDataObject, useHttps))
                                    {
                                        Log.Error("Failed to download the driver pack " + driverPackDataObject.Id + ".");
                                        LogErrorsToDetailLog(driverPackDataObject);
                                        driverPackDataObject.Status = DownloadImportStatus.DownloadFailed;

                                        //Do not break or we would skip all the next driver packs
                                        if (continueOnError)
                                        {
                                            Log.Error("Continue on error is set. Continue to the next driver pack if any.");
                                            driverPackDataObject.Status = DownloadImportStatus.DownloadFailed;
                                            continue;
                                        }
                                        // With continue-on-error off, this exception reaches the
                                        // per-config catch, which marks the config Error and
                                        // rethrows to the outer catch. That ends the whole
                                        // workflow, so neither the software step nor the task
                                        // sequence runs.
                                        throw new WELTETRAException(DownloadImportDriverPackStrings.errorDownloadDriverPackErrorStatus);                                    
                                    }
                                    Log.Information("Successfully downloaded the driver pack " + driverPackDataObject.Id);
                                }
                                else
                                {
                                    // Skip the downloading for the repetition if any
                                    Log.Information("Skipping download to avoid duplicate download the driver pack " + driverPackDataObject.Id);
                                }

                                //Driver Pack validation
                                driverPackFileInfo = new System.IO.FileInfo(driverPackFilePath);
                                // The returned info file is used only by the software-pack branch,
                                // which throws when it is null; the driver-package branch ignores
                                // it.
                                InfoFileDriverPack infFile = KitUtilities.ValidateDriverPackAndGetInfoFile(driverPackFileInfo, tempDirPath, true, useHttps);
                 
                                //Generate Driver Package
                                Log.Information("Importing " + driverPackFilePath + " to ConfigMgr...");
                                string normalPackagePath = driverPackageSharePath;

                                // Driver-package branch: the pack is imported through
                                // ImportDriverPack and its resulting package ID is recorded for
                                // the task sequence.
                                if (!DPAsSP)
                                {
                                    CurrentStep = string.Format(DownloadImportDriverPackStrings.currentStepImportingDriverPack, downloadDestinationFileName);
                                    //Update the driver's status in the driver dialog
                                    progressStatus = string.Format(DownloadImportDriverPackStrings.stepImportingDriverPack, downloadDestinationFileName);
                                    AddUpdate(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(0, ProgressBarStyle.Marquee), progressStatus));

                                    // The import runs synchronously on this background thread and
                                    // reuses this worker's server connection. The existence check
                                    // is turned off, so each import here creates a package.
                                    var importDriverPack = new ImportDriverPack(driverPackFilePath, driverSharePath, driverPackageSharePath, progressDialog, workerThreadArgs,
                                                            selectedDistributionPoints, "", "", "", "", null, false, useHttps)
                                                            {
                                                                SccmServerConnection = sccmServerConnection,
                                                                WinPEDriverImport = false,
                                                                CheckDriverPackExistence = false

                                                            }
                                                            ;

                                    importDriverPack.DoWork();
                                    // Failure is detected either by a recorded Error or by a
                                    // missing imported package object; the pack and its config are
                                    // both marked ImportFailed.
                                    if (importDriverPack.Error != null || importDriverPack.ImportedDriverPack == null)
                                    {
                                        Log.Error("Failed to import the driver pack " + driverPackDataObject.Id + ", path=" + driverPackFilePath);
                                        driverPackDataObject.Errors.Add(importDriverPack.Error?.Message ?? "Failed to import the driver pack " + driverPackDataObject.Id + ".");
                                        driverPackDataObject.Status = DownloadImportStatus.ImportFailed;
                                        
                                        driverConfig.DriverImportStatus = driverPackDataObject.Status;
                                        LogErrorsToDetailLog(driverPackDataObject);

                                        if (continueOnError)
                                        {
                                            Log.Information("Continue on error is set. Continue to the next driver pack if any.");
                                            // The failed file is deleted at once. Because continue
                                            // skips the add to downloadedFileSpecList, a later
                                            // pack in this config with the same path downloads it
                                            // again.
                                            RemoveDownloadedDriverPack(downloadFileSpec);
                                            continue;
                                        }
                                        Log.Information("Continue on error is not set. Hence, stop the downloading and importing process when this error is encountered.");
                                        RemoveDownloadedDriverPack(downloadFileSpec);
                                        // Rethrows the import's own exception when there is one,
                                        // so its message survives; otherwise a new one names the
                                        // pack.
                                        throw importDriverPack.Error ?? new WELTETRAException("Failed to import the driver pack " + driverPackDataObject.Id + ".");
                                    }

                                    // The package ID is read from the imported driver package and
                                    // kept with its config for generateTaskSequenceDPInput.
                                    string packageID = importDriverPack.ImportedDriverPack["PackageID"].StringValue;
                                    // The ID and its config are added together to keep the two
                                    // lists index-aligned.
                                    newPackageIDList.Add(packageID);
                                    newPackageConfigList.Add(driverConfig);



                                    Log.Information("Successfully imported the driver pack " + driverPackDataObject.Id);
                                    driverPackDataObject.Status = DownloadImportStatus.ImportSucceed;                                    
                                    driverConfig.DriverImportStatus = DownloadImportStatus.ImportSucceed;

                                    // Example: a config of three packs whose first pack is skipped
                                    // reports "1 of 3" after the second pack, because
                                    // SelectedDriverPackCount leaves out skipped packs.
                                    AddUpdate(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(0, ProgressBarStyle.Marquee), string.Format(DownloadImportDriverPackStrings.successDriverPackImportMultiple, SelectedDriverPackCount, driverConfig.DriverList.Count)));
                                    Log.Information("Successfully download and import the driver pack " + driverPackFilePath);

                                }
                                else  //Generate Driver as Software Pack
                                {
                                    // Software-pack branch: the pack is extracted under the
                                    // package share and installed as a standard package whose
                                    // source is that folder.
                                    CurrentStep = "Generating " + downloadDestinationFileName + " as Software Pack.";
                                    //Update the driver's status in the driver dialog
                                    progressStatus = "Extracting " + downloadDestinationFileName + ".";
                                    AddUpdate(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(0, ProgressBarStyle.Marquee), progressStatus));

                                    // Example: a download named X.exe is extracted to
                                    // driverPackageSharePath\<SubFolder>\X, and that folder is the
                                    // package source path.
                                    normalPackagePath = System.IO.Path.Combine(driverPackageSharePath, DriverAsSoftwarePackWorker.SubFolder, System.IO.Path.GetFileNameWithoutExtension(downloadDestinationFileName));

                                    //Extraction
                                    string extractionTarget = KitUtilities.GetExtendedLengthPath(normalPackagePath);
                                    // Extraction writes through the extended-length form of the
                                    // path, while the package below is given the normal path.
                                    bool result = new CompressedFileHelper().ExtractAll(driverPackFilePath, extractionTarget);
                                    if (result && System.IO.Directory.Exists(extractionTarget))
                                    {
                                        //Create SoftwarePack
                                        if (infFile == null)
                                        {
                                            Log.Information("Selected softpaq does not contain a valid information file.");
                                            throw new WELTETRAException(Resources.errorDriverPackInvalidInfoFile);
                                        }
                                        // The info file description becomes the package
                                        // description, capped at 512 characters.
                                        string softwarePackDescription = TruncateDriverPackageStringIfNeeded(infFile.Description, 512, "description");             
                                        newDriverPackVersion = infFile.Version;
                                        var sccmHPPackage = new IXVEVO.Client.Sccm2012.IntegrationKit.Package.CustomPackage(normalPackagePath){
                                        Name = driverPackDataObject.Name.Trim(),
                                        Version = newDriverPackVersion,
                                        Description = softwarePackDescription,
                                        FolderLocation = "IXVEVO Driver Packages"
                                    };

                                        progressStatus = "Creating " + downloadDestinationFileName + " as Software Package...";
                                        AddUpdate(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(-1, ProgressBarStyle.Marquee), progressStatus));

                                        // Only a return of 0 counts as success. Any other value
                                        // marks the config PakageGenerationFailed without
                                        // throwing, so processing goes on even with
                                        // continue-on-error off.
                                        if (sccmHPPackage.InstallPackage(sccmServerConnection, false) == 0)
                                        {
                                            //Associate the software packge with their target platforms (driver_as_software_pack -> this platform package),
                                            //those of all configs that chose the same driver pack (see UniqueDriverPacks)
                                            var softwarePackageInput = new SoftwarePackInput()
                                            {
                                                SoftwarePackID = sccmHPPackage.PackageID,
                                                SelectedPlatforms = settings.DriverConfigs.FindAll(c => GetFirstDriverPackId(c) == GetFirstDriverPackId(driverConfig)).ConvertAll(c => c.platform.SystemID),
                                                StepName = sccmHPPackage.Name,
                                                Description = softwarePackDescription
                                            };
                                            // Collected for
                                            // settings.taskSequenceArgument.DriverAsSoftwarePackIDList,
                                            // which is assigned after all configs are processed.
                                            packageInfoList.Add(softwarePackageInput);

                                            driverConfig.DriverImportStatus = DownloadImportStatus.ImportSucceed;
                                            Log.Information("Successfully created the package:" + driverConfig.DriverPackageName);
                                        }
                                        else
                                        {
                                            driverConfig.DriverImportStatus = DownloadImportStatus.PakageGenerationFailed;
                                            Log.Error("Failed to creat the package:" + driverConfig.DriverPackageName);

                                        }

                                    }
                                    else
                                    {
                                        // An extraction failure only sets the status and logs;
                                        // like a failed install, it throws nothing.
                                        driverConfig.DriverImportStatus = DownloadImportStatus.ExtractionFailed;
                                        Log.Error("Extraction of software pack failed...");

                                    }

                                }
                                // Recorded after either branch finishes, including failed
                                // extraction or install, so the per-config finally deletes the
                                // file.
                                downloadedFileSpecList.Add(downloadFileSpec);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception for one config marks only that config Error. With
                            // continue-on-error on, the outer loop moves on to the next unique
                            // config.
                            Log.Error(ex.Message);
                            driverConfig.DriverImportStatus = DownloadImportStatus.Error;
                            if (!continueOnError)
                            {
                                throw;
                            }
                        }
                        finally
                        {
                            // This deletes every file downloaded for this config and clears the
                            // list, so a later config sharing a file downloads it again.
                            removeAllCurrentSessionDownloadedSoftpaqs(downloadedFileSpecList);
                            downloadedFileSpecList.Clear();
                        }
                        
                        if (ids.Length > 0)
                        {
                            Log.Information("Done processing the selected driver packs: " + ids);
                        }

                    } //outer foreach


                    //We may run into duplicate tasks in the task sequence if we have two same drivers selected.
                    //We need to ensure the update of driver config's import status.
                    foreach (DriverConfig driverConfig in driverConfigsToProcess)
                    {
                        // Configs reach this loop only if they had a non-empty id.
                        string processedDriverID = GetFirstDriverPackId(driverConfig);
                        // Example: configs A and B both have first id sp1, but only A was in
                        // driverConfigsToProcess; B now gets A's final status, so later steps
                        // treat them alike.
                        foreach (DriverConfig configToUpdateImportStatus in settings.DriverConfigs)
                        {
                            string id = GetFirstDriverPackId(configToUpdateImportStatus);
                            if (!string.IsNullOrEmpty(id) && processedDriverID == id)
                            {
                                configToUpdateImportStatus.DriverImportStatus = driverConfig.DriverImportStatus;
                            }
                        }
                    }


                    //Handle software
                    var progressStatus1 = "Downloading and Extracting Software in Configuration Manager...";
                    AddUpdate(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(-1, ProgressBarStyle.Marquee), progressStatus1));

                    // Runs after all driver packs, with settings.SoftwareConfigs passed by
                    // reference. Its error is copied into Error but does not stop the task
                    // sequence step.
                    var softpaqWorker = new SoftwarePackWorker(sccmServerConnection, progressDialog, workerThreadArgs, null, settings.SettingsPage, ref settings.SoftwareConfigs);
                    softpaqWorker.DoWork();

                    var opItemDescription = "Extracting softpaq";
                    if (softpaqWorker.Error != null)
                    {
                        Log.Error("Failed the operation: " + opItemDescription + ".");
                        Log.Error(string.Format("Error: {0}.", softpaqWorker.Error));
                        Error = softpaqWorker.Error;
                    }
                    else
                    {
                        Log.Error("Successfully carried out the operation: " + opItemDescription);
                    }

                    //Create driver as software pack.
                    if (DPAsSP)
                    {
                        // Only one of the two driver lists is set, chosen by DPAsSP, which matches
                        // the branch used for every pack.
                        settings.taskSequenceArgument.DriverAsSoftwarePackIDList = packageInfoList;
                    }
                    else
                    {
                        // Turns the index-aligned IDs and configs into one task sequence step per
                        // imported package, covering every platform whose config chose that pack.
                        settings.taskSequenceArgument.DriverPackIDList = generateTaskSequenceDPInput(newPackageIDList, newPackageConfigList);
                    }

                    
                    // Software steps come from the package IDs the software worker produced, keyed
                    // by package ID with program names as values.
                    settings.taskSequenceArgument.SoftwarePackIDList = generateTaskSequenceSPInput(softpaqWorker.SoftwarePackInfo);


                    // The flag is set on the shared argument before the task sequence worker reads
                    // it.
                    settings.taskSequenceArgument.IsDownloadAndImportWorkflow = true;
                    //Create OSD task sequence
                    var taskSequenceWorker = new TaskSequenceWorker(sccmServerConnection, settings.taskSequenceArgument, progressDialog, workerThreadArgs, selectedDistributionPoints, DPAsSP);
                    taskSequenceWorker.DoWork();

                    // In Simple mode a task sequence error is only logged as success here and is
                    // not copied into Error.
                    if (settings.taskSequenceArgument.Mode != TaskSequenceMode.Simple && taskSequenceWorker.Error != null)
                    {
                        Log.Error("Failed the operation: " + opItemDescription + ".");
                        Log.Error(string.Format("Error: {0}.", taskSequenceWorker.Error));
                        Error = taskSequenceWorker.Error;
                    }
                    else
                    {
                        Log.Information("Successfully carried out the operation: " + opItemDescription);
                    }

                }
                catch (Exception e)
                {
                    Log.Error("Unexpected error during downloading and importing the driver pack " + driverPackFilePath + ". Error=" + e.Message);
                    Error = e;
                }
                finally
                {
                    // Runs on success and failure alike, before the queue is completed.
                    KitUtilities.CleanResidualFiles();
                    updates.CompleteAdding();    // This will cause the foreach below to end when all ProgressDialogUpdates have been processed.
                }
            });
            // This will effectively block until updates.CompleteAdding() is called.
            foreach (ProgressDialogUpdateEventArgs update in updates.GetConsumingEnumerable())
            {
                // Updates are drained even without a dialog, so the producer never blocks on a
                // full queue and the loop still ends.
                if (progressDialog != null)
                {
                    progressDialog.UpdateProgress(update);
                }
            }
            // Disposed only after GetConsumingEnumerable has finished, that is, after
            // CompleteAdding.
            updates.Dispose();
        }


        //Create list of unique driver packs.
        //UI driver configs can have multiple configs for the same driver pack.
        //This step creates list of unique driver packs that we need to download and import.
        private void UniqueDriverPacks(List<string> uniqueDriverPackIds, List<DriverConfig> uniqueDriverPacks)
        {           
            // Keeps the first config seen for each normalised first id, in the order of
            // settings.DriverConfigs, and drops configs with no id. Example: first ids "SP1", "
            // sp1 ", "sp2" keep the first and third configs.
            foreach (DriverConfig driverConfig in settings.DriverConfigs)
            {
                string driverID = GetFirstDriverPackId(driverConfig);
                if (!string.IsNullOrEmpty(driverID) && !uniqueDriverPackIds.Contains(driverID))
                {
                    uniqueDriverPackIds.Add(driverID);
                    uniqueDriverPacks.Add(driverConfig);
                }
            }
        }

        /// <summary>
        /// The id of the config's first driver pack, trimmed and lowercased: configs with the same
        /// one count as one driver pack. Null when the config has no driver pack.
        /// </summary>
        private static string GetFirstDriverPackId(DriverConfig driverConfig)
        {
            if (driverConfig.DriverList == null || driverConfig.DriverList.Count == 0)
            {
                return null;
            }
            // A pack whose Id is null also yields null, so its config is treated like one without
            // a driver pack.
            return driverConfig.DriverList[0].Id?.Trim().ToLower();
        }

        /// <summary>
        /// Example: a 600-character description with maxLength 512 logs a warning and returns its
        /// first 512 characters; shorter strings come back unchanged.
        /// </summary>
        string TruncateDriverPackageStringIfNeeded(string packageString, int maxLength, string stringLogDescription)
        {
            if (packageString.Length > maxLength)
            {
                
                Serilog.Log.Information(string.Format("Warning {0} is > {1} characters in length; truncating...", stringLogDescription, maxLength));
                return packageString.Substring(0, maxLength);
            }
            return packageString;
        }


        //PackageIDList is keyed to SoftpaqID
        private List<SoftwarePackInput> generateTaskSequenceSPInput(Dictionary<string, List<string>> softwarePackIDList)
        {

            var workflowContainer = new List<SoftwarePackInput>();



            // Pairs each dictionary entry with the next config in SoftwareConfigs that has
            // DoCreateSoftpaq set and an ImportSucceed status. Example: configs [ok, failed, ok]
            // with two entries pair entry 1 with config 0 and entry 2 with config 2.
            int softwareConfigIndex = 0;
            foreach (var pair in softwarePackIDList)
            {
                while (softwareConfigIndex < settings.SoftwareConfigs.Count && (!settings.SoftwareConfigs[softwareConfigIndex].DoCreateSoftpaq || settings.SoftwareConfigs[softwareConfigIndex].SoftwareImportStatus != DownloadImportStatus.ImportSucceed))
                {
                    softwareConfigIndex++;
                }

                // When no matching config is left, the remaining entries get no step.
                if (softwareConfigIndex >= settings.SoftwareConfigs.Count) break;


                var softwarePackageParameter = new SoftwarePackInput()
                {
                    SoftwarePackID = pair.Key,
                    StepName = sccmServerConnection.GetInstance("SMS_Package.PackageID='" + pair.Key + "'")["Name"].StringValue,
                    SelectedPlatforms = new List<string>() { settings.SoftwareConfigs[softwareConfigIndex].platform.SystemID },
                    Programs = pair.Value,
                    Description = sccmServerConnection.GetInstance("SMS_Package.PackageID='" + pair.Key + "'")["Description"].StringValue,

                };
                // Moves past the config just used, so each config serves at most one entry.
                softwareConfigIndex++;
                workflowContainer.Add(softwarePackageParameter);

            }

            return workflowContainer;

        }


        //We cannot use the Index of the list here. We need to consider the config setting.
        //After Resetting the config. User may delete some driver packs of the selected OS.
        //So each id goes to the configs that chose the driver pack it was imported for.
        private List<DriverStepInput> generateTaskSequenceDPInput(List<string> driverPackIDList, List<DriverConfig> driverPackConfigList)
        {

            var workflowContainer = new List<DriverStepInput>();

            // Index into driverPackConfigList that advances with each package ID and is
            // incremented before the continue below, so the pairing stays aligned.
            int count = 0;
           
            foreach (var item in driverPackIDList)
            {             
                // The same first driver pack makes the same config, as in UniqueDriverPacks. A
                // config that creates no driver package or failed to import gets no step.
                string driverID = GetFirstDriverPackId(driverPackConfigList[count]);
                // The status check uses the statuses already propagated across configs that share
                // an id, so every config that chose this pack gets its platform added.
                List<DriverConfig> driverConfigs = settings.DriverConfigs.FindAll(c => c.DoCreateDriverpaq && c.DriverImportStatus == DownloadImportStatus.ImportSucceed && GetFirstDriverPackId(c) == driverID);
                count++;
                if (driverConfigs.Count == 0) continue;

                // The step name and description come from the imported SMS_DriverPackage instance.
                var driverPackInstance = sccmServerConnection.GetInstance("SMS_DriverPackage.PackageID='" + item + "'");
                var driverPackParameter = new DriverStepInput()
                {
                    StepName = driverPackInstance["Name"].StringValue,
                    DriverPackID = item,
                    SelectedPlatforms = driverConfigs.FindAll(c => c.platform != null).ConvertAll(c => c.platform.SystemID),
                    Description = driverPackInstance["Description"].StringValue,
                };

                workflowContainer.Add(driverPackParameter);

            }

            return workflowContainer;

        }


       

        /// <summary>
        /// Deletes every listed path in order; RemoveDownloadedDriverPack catches and logs its own
        /// failures, so one failure does not stop the rest.
        /// </summary>
        private void removeAllCurrentSessionDownloadedSoftpaqs(List<string> fileSpecList)
        {

            foreach (string fileSpec in fileSpecList)
            {
                RemoveDownloadedDriverPack(fileSpec);
            }
        }


        /// <summary>
        /// Returns true only when the file is absent after the delete. File.Delete does not throw
        /// for a missing file, so a path that was never created also returns true; exceptions are
        /// logged and return false.
        /// </summary>
        bool RemoveDownloadedDriverPack(string fileSpec)
        {
            try
            {
                System.IO.File.Delete(fileSpec);
                if (System.IO.File.Exists(fileSpec))
                {
                    Log.Warning("Warning: Failed to remove the downloaded driver pack " + fileSpec);
                    return false;
                }
                Log.Debug("Successfully removed the downloaded driver pack " + fileSpec + ".");
                return true;
            }
            catch (Exception ex)
            {
                Log.Error("Warning: Failed to remove the downloaded driver pack " + fileSpec + ". Error=" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Writes the pack's title, version and id, then all collected error messages joined with
        /// CRLF, to the error log.
        /// </summary>
        private void LogErrorsToDetailLog(SoftpaqObject driverPackDataObject)
        {
            Log.Error("Driver pack title=" + driverPackDataObject.Name + ", version=" + driverPackDataObject.Version + ", id=" + driverPackDataObject.Id + ".\r\n");
            Log.Error("Error(s): " + StringListHelper.GetAllStrings(driverPackDataObject.Errors, "\r\n"));
        }



        /// <summary>
        /// Returns false without adding an error when the URL or the target path is empty. The pack
        /// is passed by reference and receives error messages on failure.
        /// </summary>
        private bool DownloadDriverPackAndVerifyHash(string downloadFileSpec, ref SoftpaqObject driverPackDataObject, bool useHttps)
        {
            if (string.IsNullOrEmpty(driverPackDataObject.Url) || string.IsNullOrEmpty(downloadFileSpec))
            {
                return false;
            }
            
            string link = driverPackDataObject.Url;
            // The catalog URL is converted according to the HTTPS setting before downloading.
            link = NetHelper.ConvertToHttpLink(link, useHttps);
            Log.Information(FormatLogString.FormatLine("DownloadDriverPack", "link={0}, HTTPS={1}", link, useHttps));

            try
            {
                var helper = new IXVEVO.Common.Utilities.DownloadHelper()
                {
                    UserAgent = GlobalSettingsHelper.MikUserAgent
                };

                bool validated = false;
                // Makes at most three attempts, each writing to the same path. Example: attempt 1
                // downloads but the hash differs, so validated is reset to false and attempt 2
                // downloads again; an exception from any attempt stops the retries.
                for (int i = 0; i < 3; i++)
                {
                    validated = helper.DownloadFileAsync(new Uri(link), downloadFileSpec).GetAwaiter().GetResult();
                    if (validated && ValidateHash(downloadFileSpec, driverPackDataObject.SHA256))
                        break;
                    validated = false;
                }

                if (!validated)
                {
                    // A generic error message is recorded only after all three attempts fail.
                    driverPackDataObject.Errors.Add(DownloadImportDriverPackStrings.errorDownloadDriverPackUnknownError);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                if (ex.InnerException != null)
                {
                    Log.Error(ex.InnerException.ToString());
                }
                driverPackDataObject.Errors.Add(ex.Message);
                return false;
            }


            return true;
        }

        /// <summary>
        /// Compares the file's SHA-256 text with the expected value, ignoring case; an empty
        /// expected hash always fails, so such a pack never counts as downloaded.
        /// </summary>
        private bool ValidateHash(string fileSpec, string sha256ExpectedHash)
        {
            string fileHash = IXVEVO.Common.Utilities.CryptographyHelper.GetSHA256Hash(fileSpec);
            if (!string.IsNullOrEmpty(sha256ExpectedHash) && string.Equals(fileHash, sha256ExpectedHash, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }




    }
}
