/*
 * Runs a driver and software import and then task sequence creation against a Configuration
 * Manager site, with the work on a background task while the calling thread shows progress. DoWork
 * picks one of two driver workers depending on the dialog's product control, always runs the
 * software pack worker afterwards, then turns the package IDs they return into task sequence step
 * inputs and runs TaskSequenceWorker. The workers, the background task and the progress loop share
 * the updates collection and the Error property. The helpers read the import status that the
 * workers leave in importSettings' config lists, so they must run after those workers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

using IXVEVO.Client.Catalog;
using IXVEVO.Client.Common;
using IXVEVO.Client.SccmCommon;
using IXVEVO.Client.Sccm2012.IntegrationKit;
using IXVEVO.Client.Sccm2012.IntegrationKit.CreateTaskSequence;
using IXVEVO.Client.Sccm2012.IntegrationKit.Properties;
using IXVEVO.Common.Utilities;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Serilog;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// Worker for the driver pack dialog: it runs the other SCCM workers in sequence and passes
    /// their results on, rather than creating packages itself.
    /// </summary>
    public class CreateDriverPack : SccmWorker
    {
        /// <summary>
        /// Used to read the product control that decides the driver branch, and passed on to the
        /// driver workers.
        /// </summary>
        private Form parentForm;
       
        /// <summary>
        /// Holds the config lists that the workers update by ref and the helpers read later, plus
        /// the task sequence arguments filled in by DoWork.
        /// </summary>
        private ImportSettings importSettings;

        /// <summary>
        /// Generic OS codes derived from the selected operating system; every worker receives the
        /// same array.
        /// </summary>
        private string[] targetOS = new string[0];
        /// <summary>
        /// Only its length is read, to pick the wording of log messages.
        /// </summary>
        private string driverPackageName = string.Empty;
        #region ctors

        /// <summary>
        /// Copies the inputs into fields and derives targetOS, but takes no connection and makes no
        /// calls to the server.
        /// </summary>
        public CreateDriverPack
          (
            ConnectionManagerBase serverConnection,
            ProgressDialog progressDialog,
            Form parentForm,
            DoWorkEventArgs workerThreadArgs,
            ImportSettings importSettings
       )
        {
            this.progressDialog = progressDialog;
            // Requires importSettings.OperatingSystemObj to be set; the generic codes are computed
            // once here, not per worker.
            this.targetOS = GenericOScodeHelper.GetGenericOSCode(importSettings.OperatingSystemObj.SSMName);
            this.parentForm = parentForm;
            this.workerThreadArgs = workerThreadArgs;
            this.importSettings = importSettings;
            // The distribution points chosen on the settings page are kept for TaskSequenceWorker
            // at the end of DoWork.
            selectedDistributionPoints = importSettings.SettingsPage.SelectedDP;
        }


        #endregion
        #region DoImportWork

        /// <summary>
        /// Blocks the caller until the background task has finished every phase, because the
        /// progress loop below only ends when that task calls CompleteAdding.
        /// </summary>
        public override void DoWork()
        {
            CurrentStep = CreateBootImageStrings.currentStepGeneric;
            // A fresh collection on each call, because the previous one is completed and disposed
            // by the end of DoWork.
            updates = new BlockingCollection<ProgressDialogUpdateEventArgs>();
            string progressText = string.Empty;
            string actionText = string.Empty;

            // Producer side: every phase runs here and posts progress through AddUpdate, while the
            // calling thread consumes those updates.
            var captureTask = Task.Factory.StartNew(() =>
            {
                string currentOperation = "importing drivers and creating the driver pack";
                if (driverPackageName.Length == 0) { currentOperation = "importing drivers"; }
                string output = string.Empty;

                try
                {
                    List<string> driverPackIDList = new List<string>();
                    List<SoftwarePackInput> driverAsSoftwarePackIDList = new List<SoftwarePackInput>();

                    // The cast yields null when parentForm is not a CreateDriverPackDialog or the
                    // dialog has no product control.
                    ProductUserControl comp = (this.parentForm as CreateDriverPackDialog)?.ProductUserControl;
                    // With no control available, the default is the software pack route. For
                    // example, a plain Form as parent gives comp == null, so doCreateDPasSP is
                    // true.
                    doCreateDPasSP = (comp == null || comp.CreateDriverPackAsSoftwarePack);

                    if (doCreateDPasSP)                    
                    {
                        actionText = "Download and Create Driver Pack as Software Pack";
                        progressText = "Downloading files and creating Software Package(s)....";
                        AddUpdate(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(0, ProgressBarStyle.Marquee), actionText,
                            progressText));

                        // proceed to driver and software import
                        DriverAsSoftwarePackWorker dworker = new DriverAsSoftwarePackWorker
                            (sccmServerConnection, progressDialog, workerThreadArgs, targetOS,
                            this.importSettings.SettingsPage, ref this.importSettings.DriverConfigs, parentForm);

                        dworker.DoWork();
                        // An empty worker result leaves the initial empty list in place, so later
                        // steps get a non-null list.
                        if (dworker.PackageInfoList.Count > 0)
                            driverAsSoftwarePackIDList = dworker.PackageInfoList;

                        // A failed driver phase is logged and stored in Error, but the software
                        // and task sequence phases still run.
                        if (dworker.Error != null)
                        {
                            Log.Error("Failed the operation: " + currentOperation + ".");
                            Log.Error(string.Format("Error: {0}.", dworker.Error));
                            Error = dworker.Error;
                        }
                        else
                        {
                            Log.Information("Successfully carried out the operation: " + currentOperation);
                        }
                    }
                    else
                    {
                        actionText = "Download and Import Drivers Phase";
                        progressText = "Downloading files and importing drivers....";
                        AddUpdate(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(0, ProgressBarStyle.Marquee), actionText,
                            progressText));
                        // proceed to driver and software import
                        DriverPackWorker dworker = new DriverPackWorker
                            (sccmServerConnection, progressDialog, workerThreadArgs, targetOS,
                            this.importSettings.SettingsPage, ref this.importSettings.DriverConfigs, parentForm);

                        dworker.DoWork();
                        if (dworker.DriverPackIDList.Count > 0)
                            driverPackIDList = dworker.DriverPackIDList;

                        if (dworker.Error != null)
                        {
                            Log.Error("Failed the operation: " + currentOperation + ".");
                            Log.Error(string.Format("Error: {0}.", dworker.Error));
                            Error = dworker.Error;
                        }
                        else
                        {
                            Log.Information("Successfully carried out the operation: " + currentOperation);
                        }
                    }
                        // Runs whichever driver branch was taken, so software packages are created
                        // in both modes.
                        actionText = "Software Download and Package Creation";
                        progressText = "Downloading files and extracting software....";
                        AddUpdate(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(0, ProgressBarStyle.Marquee), actionText,
                            progressText));

                        SoftwarePackWorker sworker = new SoftwarePackWorker
                            (sccmServerConnection, progressDialog, workerThreadArgs, targetOS,
                            this.importSettings.SettingsPage, ref this.importSettings.SoftwareConfigs);

                        sworker.DoWork();

                        Dictionary<string, List<string>> softwarePackInfo = new Dictionary<string, List<string>>();
                        if (sworker.SoftwarePackInfo.Count > 0)
                            softwarePackInfo = sworker.SoftwarePackInfo;

                        if (sworker.Error != null)
                        {
                            Log.Error("Failed the operation: " + currentOperation + ".");
                            Log.Error(string.Format("Error: {0}.", sworker.Error));
                            Error = sworker.Error;
                        }
                        else
                        {
                            Log.Information("Successfully carried out the operation: " + currentOperation);
                        }

                    // continue to create task sequence
                    CurrentStep = "Creating Task Sequence..";
                    actionText = "Task Sequence Phase";

                    AddUpdate(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(0, ProgressBarStyle.Marquee), actionText,
                        CurrentStep));
                    // Only one driver list is filled in, matching the mode passed to
                    // TaskSequenceWorker as its last argument. Software packs are converted the
                    // same way in both cases.
                    if (doCreateDPasSP)
                    {
                        importSettings.taskSequenceArgument.DriverAsSoftwarePackIDList = driverAsSoftwarePackIDList;
                        importSettings.taskSequenceArgument.SoftwarePackIDList = GenerateTaskSequenceSPInput(softwarePackInfo);
                    }
                    else
                    {
                        importSettings.taskSequenceArgument.DriverPackIDList = GenerateTaskSequenceDpInput(driverPackIDList);
                        importSettings.taskSequenceArgument.SoftwarePackIDList = GenerateTaskSequenceSPInput(softwarePackInfo);
                    }
                    // Tells the task sequence worker that this is not the download-and-import
                    // workflow.
                    importSettings.taskSequenceArgument.IsDownloadAndImportWorkflow =false;
                    TaskSequenceWorker tsworker =
                        new TaskSequenceWorker(sccmServerConnection, importSettings.taskSequenceArgument, progressDialog,
                            workerThreadArgs, this.selectedDistributionPoints, doCreateDPasSP);
                    tsworker.DoWork();

                    // When Mode is NoTaskSequence, an error from the task sequence worker is not
                    // copied into Error and success is logged.
                    if (importSettings.taskSequenceArgument.Mode != TaskSequenceMode.NoTaskSequence && tsworker.Error != null)
                    {
                        Log.Error("Failed the operation: " + currentOperation + ".");
                        Log.Error(string.Format("Error: {0}.", tsworker.Error));
                        Error = tsworker.Error;
                    }
                    else
                    {
                        Log.Information("Successfully carried out the operation: " + currentOperation);
                    }
                }
                catch (Exception e)//other non custom errors
                {
                    Log.Error("Unexpected error during " + currentOperation + ". Error=" + e.Message);
                    Log.Debug("Output=" + output);
                    Error = e;
                    return;
                }
                finally
                {
                    // Without this, GetConsumingEnumerable below would wait forever and DoWork
                    // would never return, including after an exception.
                    updates.CompleteAdding();
                }
            });
            // Runs on the calling thread and applies each update in order. A null progressDialog
            // still drains the queue.
            foreach (ProgressDialogUpdateEventArgs update in updates.GetConsumingEnumerable())
            {
                if (progressDialog != null)
                {
                    progressDialog.UpdateProgress(update);
                }
            }
            // Safe to dispose only here, after CompleteAdding, because the producer adds nothing
            // more.
            updates.Dispose();
        }
        #endregion DoImportWork
        #region Helpers
      

        /// <summary>
        /// Pairs each created software package, in the dictionary's enumeration order, with the
        /// next SoftwareConfig entry that has DoCreateSoftpaq set and a Success import status, and
        /// takes that entry's platform. For example, configs [A failed, B ok, C ok] with packages
        /// P1 and P2 give P1 with B's SystemID and P2 with C's.
        /// </summary>
        private List<SoftwarePackInput> GenerateTaskSequenceSPInput(Dictionary<string, List<string>> softwarePackIDList)
        {
            List<SoftwarePackInput> SoftwarePackInputList = new List<SoftwarePackInput>();

            int driverIndex = 0;
            foreach (var currSoftwarePackID in softwarePackIDList)
            {
                // driverIndex keeps its value between packages, so each eligible config is used at
                // most once.
                while (driverIndex < importSettings.SoftwareConfigs.Count)
                {
                    if (importSettings.SoftwareConfigs[driverIndex].DoCreateSoftpaq &&
                        importSettings.SoftwareConfigs[driverIndex].SoftwareImportStatus ==
                        DownloadImportStatus.Success) break;
                    driverIndex++;
                }

                // If no eligible config is left, the remaining packages are dropped from the
                // result.
                if (driverIndex >= importSettings.SoftwareConfigs.Count) break;

                SoftwarePackInput softwarePackInput = new SoftwarePackInput
                {
                    StepName = sccmServerConnection.GetInstance("SMS_Package.PackageID='" + currSoftwarePackID.Key + "'")["Name"].StringValue,
                    SoftwarePackID = currSoftwarePackID.Key,
                    SelectedPlatforms = new List<string> { importSettings.SoftwareConfigs[driverIndex].platform.SystemID },
                    Programs = currSoftwarePackID.Value,
                    Description = sccmServerConnection.GetInstance("SMS_Package.PackageID='" + currSoftwarePackID.Key + "'")["Description"].StringValue
                };

                driverIndex++;
                SoftwarePackInputList.Add(softwarePackInput);
            }

            return SoftwarePackInputList;
        }

        /// <summary>
        /// Matches driver package IDs to eligible DriverConfigs entries, those with
        /// DoCreateDriverpaq set and a Success status, by position, and builds one step input per
        /// pair.
        /// </summary>
        private List<DriverStepInput> GenerateTaskSequenceDpInput(List<string> driverPackIDList)
        {
            List<DriverStepInput> DriverStepInputList = new List<DriverStepInput>();

            int driverPackIDListIndex = 0;

            int driverIndex = 0;
            // Skips ahead to the first eligible config before any ID is used.
            while ((driverIndex < importSettings.DriverConfigs.Count) &&
                   (!importSettings.DriverConfigs[driverIndex].DoCreateDriverpaq ||
                    importSettings.DriverConfigs[driverIndex].DriverImportStatus !=
                    DownloadImportStatus.Success))
            {
                driverIndex++;
            }


            // Stops when either list runs out. For example, three IDs with two eligible configs
            // give two steps, and the third ID is left out.
            while ((driverIndex < importSettings.DriverConfigs.Count) && (driverPackIDListIndex < driverPackIDList.Count))
            {
                // Name and Description are read from the SMS_DriverPackage instance with this
                // PackageID.
                IResultObject driverPackDetails =
                    sccmServerConnection.GetInstance("SMS_DriverPackage.PackageID='" +
                                                     driverPackIDList[driverPackIDListIndex] + "'");


                DriverStepInput driverStepInput = new DriverStepInput
                {
                    StepName = driverPackDetails["Name"].StringValue,
                    DriverPackID = driverPackIDList[driverPackIDListIndex],
                    SelectedPlatforms = importSettings.DriverConfigs[driverIndex]?.platform != null
                        ? new List<string> { importSettings.DriverConfigs[driverIndex].platform.SystemID }
                        : new List<string>(),
                    Description = driverPackDetails["Description"].StringValue
                };


                driverPackIDListIndex++;
                driverIndex++;

                // Moves to the next eligible config so the next ID pairs with it. The same test is
                // used as before the loop.
                while ((driverIndex < importSettings.DriverConfigs.Count) &&
                       (!importSettings.DriverConfigs[driverIndex].DoCreateDriverpaq ||
                        importSettings.DriverConfigs[driverIndex].DriverImportStatus !=
                        DownloadImportStatus.Success))
                {
                    driverIndex++;
                }

                DriverStepInputList.Add(driverStepInput);
            }

            return DriverStepInputList;
        }

        #endregion Helpers
    }
}
