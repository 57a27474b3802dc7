/*
 * Builds a task sequence from driver-pack and software-pack inputs, or adds those steps to an
 * existing one, and sends the packages involved to the selected distribution points. DoWork runs
 * CreateTaskSequence on a background task while the calling thread passes queued progress updates
 * to the dialog. CreateTaskSequence picks one of three paths by mode: create a new sequence,
 * update an existing one, or only distribute packages. The step generators read the lists in
 * tsInParams and attach WMI platform conditions. TaskSequenceEditor and the SetSequence method
 * then write the steps back. ValidateExistingTaskSequence and ExistsInTaskSequence count which
 * configured packs already have matching steps, and most failures are stored in Error and logged
 * rather than thrown.
 */
using System;
using System.Windows.Forms;
using Serilog;
using IXVEVO.SCCM.SDK.TaskSequence.GeneralSteps;
using IXVEVO.SCCM.SDK.TaskSequence.DriversSteps;
using Microsoft.ConfigurationManagement.ManagementProvider;
using System.Collections.Generic;
using IXVEVO.SCCM.SDK.TaskSequence.Conditions;
using IXVEVO.SCCM.SDK.TaskSequence;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using IXVEVO.SCCM.SDK.TaskSequence.SoftwareSteps;
using IXVEVO.Client.Catalog;
using System.Linq;
using IXVEVO.Client.Sccm2012.IntegrationKit.Properties;

namespace IXVEVO.Client.Sccm2012.IntegrationKit.CreateTaskSequence
{
    /// <summary>
    /// Worker for one task-sequence job; the connection, progress dialog, distribution point list
    /// and Error come from SccmWorker, and the step generators read their inputs from the
    /// tsInParams field.
    /// </summary>
    class TaskSequenceWorker : SccmWorker
    {
        /// <summary>
        /// Step names are cut to 50 characters by ToDriverPackStepName and ToSoftwarePackStepName,
        /// so ValidateExistingTaskSequence applies the same cut before comparing names against
        /// saved steps.
        /// </summary>
        const int MaxLengthStepName = 50;
        /// <summary>
        /// Upper bound used by ToDescription; a 200-character description is stored as its first
        /// 128 characters, trimmed.
        /// </summary>
        const int MaxLengthDescription = 128;
        /// <summary>
        /// Overwritten by AddToExistingTaskSeqStep and addRebootandSoftwareStep; AddStep and
        /// CreateNewTaskSequence declare a local of the same name that hides this field.
        /// </summary>
        IResultObject taskSequence;
        /// <summary>
        /// The generators read DriverPackIDList, DriverAsSoftwarePackIDList and SoftwarePackIDList
        /// from this field, not from the argument passed to CreateTaskSequence; DoWork passes this
        /// same object, so both refer to the same data.
        /// </summary>
        TaskSequenceArgument tsInParams = null;
        /// <summary>
        /// actionText and progressText fill the progress dialog labels; operation names the job in
        /// log lines and in the failure exception.
        /// </summary>
        string actionText = null;
        string progressText = null;
        string operation = null;
        /// <summary>
        /// Selects the step shape: false gives ApplyDriverPackage steps, true gives
        /// DownloadPackageContent steps plus a DISM command that adds the downloaded drivers.
        /// </summary>
        private bool driverPackAsSoftpaq;

        // To Report Distribution status
        bool distributionStatus = false;

        ///<summary>
        /// Constructor
        ///</summary>
        public TaskSequenceWorker(ConnectionManagerBase connection, TaskSequenceArgument tsInParams,
            ProgressDialog progressDialog,
            System.ComponentModel.DoWorkEventArgs workerThreadArgs, List<string> selectedDP, bool driverPackAsSoftpaq = false)
        {
            this.sccmServerConnection = connection;
            this.tsInParams = tsInParams;
            this.progressDialog = progressDialog;
            // Cleared so that the null-coalescing assignment in DoWork only keeps an exception
            // raised during this run.
            this.Error = null;
            this.workerThreadArgs = workerThreadArgs;
            this.CurrentStep = string.Empty;
            // A null list is replaced by an empty one, so every loop over distribution points
            // simply runs zero times instead of throwing.
            if (selectedDP == null)
            {
                selectedDistributionPoints = new List<string>();
            }
            else
            {
                this.selectedDistributionPoints = selectedDP;
            }
            this.driverPackAsSoftpaq = driverPackAsSoftpaq;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public TaskSequenceWorker(ConnectionManagerBase connection, bool driverPackAsSoftpaq)
        {
            // Sets only the connection and the mode flag; tsInParams stays null, so DoWork and the
            // generators cannot run on an instance built this way, while
            // ValidateExistingTaskSequence and the static name helpers need nothing more.
            this.sccmServerConnection = connection;
            this.driverPackAsSoftpaq = driverPackAsSoftpaq;
        }

        // Expose distribution status - if atleast one DP has succeeded
        public bool DistributionStatus => distributionStatus;
        /// <summary>
        /// For use by ProgressWorkerDoWork to execute job
        /// </summary>
        public override void DoWork()
        {
            // CurrentStep is set before the background task starts, so a reader sees this label
            // for the whole job.
            this.CurrentStep = "Generate Task Sequence Steps";
            // A new collection is made on each call because the previous one is disposed at the
            // end of DoWork.
            updates = new BlockingCollection<ProgressDialogUpdateEventArgs>();
            // The background task is the only producer; the calling thread stays in the consuming
            // loop below until this task calls CompleteAdding.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    this.actionText = "Task Sequence Action";
                    this.progressText = "Creating the task sequence steps.";
                    // The first update sets only the two labels; the next one also switches the
                    // bar to marquee style with value 0.
                    var creatingTSSteps = new ProgressDialogUpdateEventArgs();
                    creatingTSSteps.LabelDetailsText = this.actionText;
                    creatingTSSteps.LabelDriverPackProgressText = this.progressText;
                    updates.Add(creatingTSSteps);
                    updates.Add(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(0, ProgressBarStyle.Marquee),
                    this.actionText, this.progressText));
                    this.operation = "Task Sequence Package";
                    // The out argument writes straight into the distributionStatus field, so
                    // DistributionStatus reflects this run even if the check below reports
                    // failure.
                    string tsId = CreateTaskSequence(tsInParams, out distributionStatus);
                    // In DownloadOnly mode an empty ID is expected, so this is never treated as
                    // failure. In other modes it fails only when there is both no ID and no
                    // distribution success. Any exception already stored is kept, so the caller
                    // sees an error for this failure.
                    if (tsInParams.Mode != TaskSequenceMode.DownloadOnly && 
                        (string.IsNullOrEmpty(tsId) && distributionStatus == false))
                    {
                        Log.Information("Failed the operation: " + this.operation + ".");
                        this.Error = this.Error ?? new InvalidOperationException("Failed the operation: " + this.operation + ".");
                    }
                    else
                    {
                        Log.Information("Successfully carried out the operation: " + this.operation);
                    }
                }
                catch (Exception ex)
                {
                    // An exception from any step replaces an Error set earlier, so the caller sees
                    // the one that ended the job.
                    this.Error = ex;
                    Log.Error("Failed to import the driver pack. " + ex.Message);
                }
                finally
                {
                    // The finally block always posts the cleanup message and closes the queue;
                    // without CompleteAdding the consuming loop on the calling thread would never
                    // end, even after an exception.
                    updates.Add(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(-1, ProgressBarStyle.Marquee),
                    Properties.Resources.cleaningUp));
                    updates.CompleteAdding();
                }
            });
            // GetConsumingEnumerable blocks while the queue is empty and ends after CompleteAdding
            // once every queued update is taken; updates are still drained when no dialog is
            // attached.
            foreach (var update in updates.GetConsumingEnumerable())
            {
                if (this.progressDialog != null)
                {
                    this.progressDialog.UpdateProgress(update);
                }
            }
            // Reached only after the producer has called CompleteAdding, so no Add can follow the
            // Dispose.
            updates.Dispose();
        }

        /// <summary>
        /// Returns the task sequence ID, which is empty in the default mode, and reports through
        /// distributionStatus whether the net counts were positive. Each flag is successes minus
        /// failures, so success needs more successes than failures. Example: one driver pack and
        /// two distribution points, with the pack sent to both (flag 2) but the task sequence
        /// package accepted by only one (distPointFlag 1-1 = 0); distributionStatus stays false.
        /// </summary>
        string CreateTaskSequence(TaskSequenceArgument inParams, out bool distributionStatus)
        {
            distributionStatus = false; ;
            string tsId = string.Empty;
            int flag = 0;
            int distPointFlag = 0;
            switch (inParams.Mode)
            {
                // New sequence: create it first so tsId is known, then send the packs, then send
                // the task sequence package itself to each selected distribution point.
                case TaskSequenceMode.NewTaskSeqContent:
                    tsId = CreateNewTaskSequence(inParams);
                    DistributePackages(inParams, ref flag);
                    foreach (string distPoint in selectedDistributionPoints)
                    {
                        if (SupportKit.DistributeTaskSequencePackage(sccmServerConnection, distPoint, tsId))
                        {
                            distPointFlag += 1;
                        }
                        else
                        {
                            distPointFlag -= 1;
                        }
                    }
                    if (distPointFlag > 0 && flag > 0)
                    {
                        distributionStatus = true;
                    }
                    break;
                // Update path: steps are added to the existing package in place, so the ID
                // returned is the one given in inParams rather than a new one.
                case TaskSequenceMode.ExistingForUpdate:
                    distPointFlag = 0;
                    AddToExistingTaskSequence(inParams);
                    tsId = inParams.TaskSequenceID;
                    DistributePackages(inParams, ref flag);
                    foreach (string distPoint in selectedDistributionPoints)
                    {
                        if (SupportKit.DistributeTaskSequencePackage(sccmServerConnection, distPoint, tsId))
                        {
                            distPointFlag += 1;
                        }
                        else
                        {
                            distPointFlag -= 1;
                        }
                    }
                    if (distPointFlag > 0 && flag > 0)
                    {
                        distributionStatus = true;
                    }
                    break;
                // Every other mode, DownloadOnly among them, sends only the packs; no task
                // sequence is touched and the status depends on the pack count alone.
                default:
                    // initialise distPointFlag so you can subsequently determine the distribution status
                    distPointFlag = 0;
                    tsId = string.Empty;
                    if (selectedDistributionPoints == null)
                    {
                        distributionStatus = false;
                    }
                    // Here the pack counter is distPointFlag itself; for example, two packs on one
                    // distribution point with one failure give 1-1 = 0, so the status stays false.
                    DistributePackages(inParams, ref distPointFlag);
                    if (distPointFlag > 0)
                    {
                        distributionStatus = true;
                    }
                    break;
            }
            return tsId;
        }
        /// <summary>
        /// Adds +1 or -1 to flag for every pack and distribution point pair. Driver-as-software
        /// packs take the place of driver packs when both lists are filled, because of the else-if.
        /// Software packs are always added. Example: two software packs on three distribution
        /// points with one failure give 5-1 = 4.
        /// </summary>
        private void DistributePackages(TaskSequenceArgument inParams, ref int flag)
        {
            if (inParams.DriverAsSoftwarePackIDList != null && inParams.DriverAsSoftwarePackIDList.Count > 0)
            {
                foreach(SoftwarePackInput da in inParams.DriverAsSoftwarePackIDList)
                {
                    foreach (string distPoint in selectedDistributionPoints)
                    {
                        if (distributePackage(distPoint, da.SoftwarePackID))
                        {
                            flag += 1;
                        }
                        else
                        {
                            flag -= 1;
                        }
                    }
                }
            }
            else if (inParams.DriverPackIDList != null && inParams.DriverPackIDList.Count > 0)
            {
                foreach (DriverStepInput di in inParams.DriverPackIDList)
                {
                    foreach (string distPoint in selectedDistributionPoints)
                    {
                        if (distributePackage(distPoint, di.DriverPackID))
                        {
                            flag += 1;
                        }
                        else
                        {
                            flag -= 1; ;
                        }
                    }
                }
            }
            if (inParams.SoftwarePackIDList != null && inParams.SoftwarePackIDList.Count > 0)
            {
                foreach (SoftwarePackInput si in inParams.SoftwarePackIDList)
                {
                    foreach (string distPoint in selectedDistributionPoints)
                    {
                        if (distributePackage(distPoint, si.SoftwarePackID))
                        {
                            flag += 1; ;
                        }
                        else
                        {
                            flag -= 1; ;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds driver and software steps to the sequence named by inParams.TaskSequenceID. Driver
        /// steps go in as a flat list next to an existing step of the same kind when their group
        /// already exists. Otherwise a whole new group goes after the network settings step.
        /// Software steps follow the same pattern, and a new software group is placed after the
        /// setup Windows and ConfigMgr step. Exceptions are stored in Error and logged, not
        /// rethrown.
        /// </summary>
        void AddToExistingTaskSequence(TaskSequenceArgument inParams)
        {
            try
            {
                //Retrieving taskSequence for Update
                IResultObject instanceOfSMS_TaskSequencePackage = sccmServerConnection.GetInstance("SMS_TaskSequencePackage.PackageID='" + inParams.TaskSequenceID + "'");
                TaskSequenceEditor taskSequenceEditor = new TaskSequenceEditor(this.sccmServerConnection, instanceOfSMS_TaskSequencePackage);
                // Stays empty, and addStepbefore stays true, unless a generator yields steps; both
                // are passed to AddStep together.
                string anchorStepType = "";
                string targetTaskSequenceID = inParams.TaskSequenceID;

                List<IResultObject> driverPackStepList = new List<IResultObject>();
                bool addStepbefore = true; 
                if (this.driverPackAsSoftpaq == false)
                {
                    //Perform driverpack TS update
                    if (taskSequenceEditor.IsGroupWithFilterExist("SMS_TaskSequence_Group", Properties.Resources.TSGroupDriverPackTitle))
                    {
                        // Returns null when there are no driver-pack inputs, and an empty list
                        // when every listed pack is missing from the site.
                        driverPackStepList = generateDrivePackGroupStepList();
                        if (driverPackStepList != null)
                        {
                            anchorStepType = "SMS_TaskSequence_ApplyDriverPackageAction";
                        }
                    }
                    else
                    {
                        // No driver group yet: the whole group is built with the update-time
                        // description, so it is one step placed after the network settings step.
                        IResultObject driverPackStep = generateDrivePackGroupStep(false);
                        if (driverPackStep != null)
                        {
                            driverPackStepList.Add(driverPackStep);
                            anchorStepType = "SMS_TaskSequence_ApplyNetworkSettingsAction";
                            addStepbefore = false;
                        }
                    }
                }
                else
                {
                    if (taskSequenceEditor.IsGroupWithFilterExist("SMS_TaskSequence_Group", Properties.Resources.DriverPackAsSoftwarePackTitle))
                    {
                        // Flat DownloadPackageContent steps without a DISM step; they go next to
                        // an existing DownloadPackageContent step, in the group that already holds
                        // one.
                        driverPackStepList = generateDriverPackAsSoftpaqStepList();
                        if (driverPackStepList != null)
                        {
                            anchorStepType = "SMS_TaskSequence_DownloadPackageContentAction";
                        }
                    }
                    else
                    {
                        IResultObject driverPackStep = generateDriverPackAsSoftpaqStep(false);
                        if (driverPackStep != null)
                        {
                            driverPackStepList.Add(driverPackStep);
                            anchorStepType = "SMS_TaskSequence_ApplyNetworkSettingsAction";
                            addStepbefore = false;
                        }
                    }
                }

                // driverPackStepList is null when the generator found no inputs, or empty when
                // every driver pack was missing. In both cases nothing is saved and
                // targetTaskSequenceID remains the task sequence ID.
                if (driverPackStepList != null && driverPackStepList.Count > 0)
                {
                    // AddStep saves at once, so the software insertion below reloads the package
                    // and sees these driver steps.
                    targetTaskSequenceID = AddStep(inParams.TaskSequenceID ,driverPackStepList, anchorStepType, addStepbefore);
                }
                
                // Checked on the editor loaded before the driver save; the driver steps added
                // above do not create or remove a software-group title.
                if (taskSequenceEditor.IsGroupWithFilterExist("SMS_TaskSequence_Group", Properties.Resources.TSGroupSoftwarePackTitle))
                {
                    driverPackStepList = generateSoftwarePackGroupStepList();
                    if (driverPackStepList != null)
                    {
                        anchorStepType = "SMS_TaskSequence_InstallSoftwareAction";
                        // The ID AddStep returns is not kept here; this branch saves to
                        // inParams.TaskSequenceID directly.
                        AddStep(inParams.TaskSequenceID, driverPackStepList, anchorStepType, true);
                    }

                }
                else
                {
                    // A new software group also ends with a restart step, because
                    // generateSoftwarePackGroupStep appends one.
                    IResultObject softwarePackStep = generateSoftwarePackGroupStep(false);
                    if (softwarePackStep != null)
                    {
                        // The software group is inserted after the setup Windows and ConfigMgr
                        // step in the package targetTaskSequenceID names. That is the ID returned by
                        // the driver insertion, or the original ID if no driver steps were added.
                        targetTaskSequenceID = addRebootandSoftwareStep(targetTaskSequenceID, softwarePackStep);
                    }

                }
            }
            catch (Exception e)
            {
                // Error set here is kept by DoWork's null-coalescing assignment, which reports
                // this failure even though the update mode returns the original ID.
                Error = e;
                Log.Error("Failed to add to the existing TasksequenceID " + inParams.TaskSequenceID + " With the error " + e.Message);
            }

        }
        // Method for adding Steps 
        private string AddStep(string taskSequenceID, List<IResultObject> driverPackStepList, string filter, bool addStepbefore)
        {
            IResultObject instanceOfSMS_TaskSequencePackage = sccmServerConnection.GetInstance("SMS_TaskSequencePackage.PackageID='" + taskSequenceID + "'");
            TaskSequenceEditor taskSequenceEditor = new TaskSequenceEditor(this.sccmServerConnection, instanceOfSMS_TaskSequencePackage);
            IResultObject taskSequence = sccmServerConnection.CreateInstance("SMS_TaskSequence");
            List<IResultObject> addStep = taskSequenceEditor.AddStepInExistingList(driverPackStepList, filter, addStepbefore); 
            taskSequence.SetArrayItems("Steps", addStep);
            Dictionary<string, object> inParams = new Dictionary<string, object>();
            inParams.Add("TaskSequence", taskSequence);
            inParams.Add("TaskSequencePackage", instanceOfSMS_TaskSequencePackage);

            string savedPackagePath = sccmServerConnection.ExecuteMethod("SMS_TaskSequencePackage", "SetSequence", inParams)["SavedTaskSequencePackagePath"].StringValue;
            // The saved path is cut at '=' and then at the double quote; for a path shaped like
            // SMS_TaskSequencePackage.PackageID="P0100001" this yields P0100001.
            string packageId = savedPackagePath.Split('=')[1].Split('"')[1];
            // Temp package issue
            if (!string.Equals(packageId, tsInParams.TaskSequenceID))
            {
                // The saved ID is compared with tsInParams.TaskSequenceID, and a package with any
                // other ID is deleted, so the sequence being edited is the one kept.
                SupportKit.DeleteSingleTaskSequence(packageId);
            }
            // This returns the original task sequence ID, never a temporary package deleted above.
            // In AddToExistingTaskSequence, that return value becomes the target of the later
            // software step insertion.
            return taskSequenceID;
        }


        /// <summary>
        /// To generate the drivepack steps for addin to existing task sequence 
        /// </summary>
        private List<IResultObject> generateDrivePackGroupStepList()
        {
            if (this.tsInParams.DriverPackIDList == null || this.tsInParams.DriverPackIDList.Count == 0)
            {
                return null;
            }
            List<IResultObject> ittStepList = new List<IResultObject>();
            foreach (DriverStepInput input in this.tsInParams.DriverPackIDList)
            {
                if (!IsDriverPackPresent(input.DriverPackID))
                {
                    Log.Error(string.Format("{0} Not Present!", input.DriverPackID));
                    continue;
                }
                // Names are trimmed and cut to 50 characters, and descriptions to 128, so that
                // ValidateExistingTaskSequence can find these steps by name.
                IXVEVO.SCCM.SDK.TaskSequence.DriversSteps.ApplyDriverPackage applyDriverPkg = new IXVEVO.SCCM.SDK.TaskSequence.DriversSteps.ApplyDriverPackage(sccmServerConnection as WqlConnectionManager)
                {
                    Name = ToDriverPackStepName(input.StepName, false), 
                    Description = ToDescription(input.Description),
                    ContinueOnError = false,
                    DriverPackageID = input.DriverPackID,
                    Enabled = true,
                    Condition = null
                };
                //Check existence of Driver Pack
                IResultObject instanceOfSMS_DriverPackage = sccmServerConnection.GetInstance("SMS_DriverPackage.PackageID='" + input.DriverPackID + "'");

                // GetStep turns the configured object into the step result object that the
                // condition is then set on.
                IResultObject driverPackStep = applyDriverPkg.GetStep();

                // A pack with an empty platform list gets a null condition; a null platform list
                // throws here.
                IResultObject platformCondition = GetPlatformCondition(input.SelectedPlatforms);
                driverPackStep.SetSingleItem("Condition", platformCondition);

                ittStepList.Add(driverPackStep);
            }
            return ittStepList;

        }
        /// <summary>
        /// Update Existing Task Sequence method made for try catch 
        /// </summary>
        string AddToExistingTaskSeqStep(List<IResultObject> modifiedSteps, string taskSequenceID)
        {
            IResultObject instanceOfSMS_TaskSequencePackage = sccmServerConnection.GetInstance("SMS_TaskSequencePackage.PackageID='" + taskSequenceID + "'");
            TaskSequenceEditor taskSequenceEditor = new TaskSequenceEditor(this.sccmServerConnection, instanceOfSMS_TaskSequencePackage);
            taskSequence = sccmServerConnection.CreateInstance("SMS_TaskSequence");
            taskSequence.SetArrayItems("Steps", modifiedSteps);
            Dictionary<string, object> inParams = new Dictionary<string, object>();
            inParams.Add("TaskSequence", taskSequence);
            inParams.Add("TaskSequencePackage", instanceOfSMS_TaskSequencePackage);
            string savedPackagePath = sccmServerConnection.ExecuteMethod("SMS_TaskSequencePackage", "SetSequence", inParams)["SavedTaskSequencePackagePath"].StringValue;
            string packageId = savedPackagePath.Split('=')[1].Split('"')[1];
            // Temp package issue
            if (!string.Equals(packageId, taskSequenceID))
            {
                SupportKit.DeleteSingleTaskSequence(packageId);
            }
            return taskSequenceID;
        }

        /// <summary>
        /// To generate the group of softwarepack steps
        /// </summary>
        /// <returns></returns>
        private List<IResultObject> generateSoftwarePackGroupStepList()
        {

            if (this.tsInParams.SoftwarePackIDList == null || this.tsInParams.SoftwarePackIDList.Count == 0)
            {
                return null;
            }
            List<IResultObject> ittStepList = new List<IResultObject>();


            foreach (SoftwarePackInput input in this.tsInParams.SoftwarePackIDList)
            {
                foreach (string programName in input.Programs)
                {
                    IXVEVO.SCCM.SDK.TaskSequence.SoftwareSteps.InstallPackage installPkg = new IXVEVO.SCCM.SDK.TaskSequence.SoftwareSteps.InstallPackage(sccmServerConnection as WqlConnectionManager)
                    {
                        Name = ToSoftwarePackStepName(input.StepName),
                        Description = ToDescription(input.Description),
                        ContinueOnError = false,
                        PackageID = input.SoftwarePackID,
                        ProgramName = programName,
                        Enabled = true
                    };

                    IResultObject softwarePackStep = installPkg.GetStep();
                    IResultObject platformCondition = GetPlatformCondition(input.SelectedPlatforms);
                    softwarePackStep.SetSingleItem("Condition", platformCondition);

                    ittStepList.Add(softwarePackStep);
                }
            }
            return ittStepList;

        }

        /// <summary>
        /// To add the softwarepack group step to an existing task sequence
        /// </summary>
        /// <returns></returns>
        private string addRebootandSoftwareStep(string taskSequenceID, IResultObject softwareStep, string applyAfterStepType = null)
        {
            IResultObject instanceOfSMS_TaskSequencePackage = sccmServerConnection.GetInstance("SMS_TaskSequencePackage.PackageID='" + taskSequenceID + "'");
            TaskSequenceEditor taskSequenceEditor = new TaskSequenceEditor(this.sccmServerConnection, instanceOfSMS_TaskSequencePackage);

            taskSequence = sccmServerConnection.CreateInstance("SMS_TaskSequence");

            List<IResultObject> addSame = new List<IResultObject>()
            {
                softwareStep
            };

            // The false argument places the group after the anchor step, not before it.
            List<IResultObject> modifiedSteps = taskSequenceEditor.AddStepInExistingList(addSame, "SMS_TaskSequence_SetupWindowsAndSMSAction", false);
            taskSequence.SetArrayItems("Steps", modifiedSteps);
            Dictionary<string, object> inParams = new Dictionary<string, object>();
            inParams.Add("TaskSequence", taskSequence);
            inParams.Add("TaskSequencePackage", instanceOfSMS_TaskSequencePackage);

            string savedPackagePath = sccmServerConnection.ExecuteMethod("SMS_TaskSequencePackage", "SetSequence", inParams)["SavedTaskSequencePackagePath"].StringValue;
            string packageId = savedPackagePath.Split('=')[1].Split('"')[1];
            // Temp package issue
            if (!string.Equals(packageId, taskSequenceID))
            {
                SupportKit.DeleteSingleTaskSequence(packageId);
            }
            return taskSequenceID;
        }

        /// <summary>
        /// Builds the driver group, in the mode chosen by driverPackAsSoftpaq, and the software
        /// group, then creates the package through the SDK Package class. It returns the new
        /// package ID. The result is empty when creation yields no package object or throws, and in
        /// the throwing case Error is set.
        /// </summary>
        string CreateNewTaskSequence(TaskSequenceArgument inParams)
        {
            try
            {
                IResultObject taskSequence = sccmServerConnection.CreateInstance("SMS_TaskSequence");
                List<IResultObject> steps = new List<IResultObject>();
                IResultObject driverPkgStep = null;
                if (this.driverPackAsSoftpaq == false)
                {
                    driverPkgStep = generateDrivePackGroupStep(true);
                }
                else
                {
                    driverPkgStep = generateDriverPackAsSoftpaqStep(true);
                }
                IResultObject softwareGrpStep = generateSoftwarePackGroupStep(true);
                // The three branches add whichever groups exist, driver group first; when both are
                // null the sequence is created with an empty step list.
                if (driverPkgStep != null && softwareGrpStep != null)
                {
                    steps.Add(driverPkgStep);
                    steps.Add(softwareGrpStep);
                }
                else if (driverPkgStep == null && softwareGrpStep != null)
                {
                    steps.Add(softwareGrpStep);
                }
                else if (driverPkgStep != null && softwareGrpStep == null)
                {
                    steps.Add(driverPkgStep);
                }
                taskSequence.SetArrayItems("Steps", steps);
                // Filled by CreatePackage through its out argument; it stays null when no package
                // object comes back.
                IResultObject tsPkg = null;
                //To create and publish in Packages
                SCCM.SDK.TaskSequence.Package package = new(this.sccmServerConnection)
                {
                    Name = inParams.TaskSequenceName,
                    Description = inParams.TaskSequenceDescription,
                    Category = inParams.Category
                };
                package.CreatePackage(taskSequence, out tsPkg);
                if (tsPkg != null)
                {
                    // Same parse as in AddStep: the text after '=' split on double quotes, taking
                    // the part between the first pair.
                    return tsPkg["SavedTaskSequencePackagePath"].StringValue.Split('=')[1].Split('"')[1];
                }
                return string.Empty;
            }
            catch (Exception e)
            {
                Error = e;
                Log.Error("Failed to create Task Sequence! with the Eroor " + e.Message);
            }
            return string.Empty;

        }

        /// <summary>
        /// To generate the drivepack group steps
        /// </summary>
        private IResultObject generateDrivePackGroupStep(bool isNewTaskSequence)
        {
            if (this.tsInParams.DriverPackIDList == null || this.tsInParams.DriverPackIDList.Count == 0)
            {
                return null;
            }

            NewGroup ng = new NewGroup(sccmServerConnection as WqlConnectionManager)
            {
                Name = Resources.TSGroupDriverPackTitle,
                Description = isNewTaskSequence ? Resources.TSNewDriverPackFolderDescription : Resources.TSDriverPackFolderDescription
            };
            List<IResultObject> ittStepList = new List<IResultObject>();

            foreach (DriverStepInput input in this.tsInParams.DriverPackIDList)
            {
                if (!IsDriverPackPresent(input.DriverPackID))
                {
                    Log.Error(string.Format("{0} Not Present!", input.DriverPackID));
                    continue;
                }
                IXVEVO.SCCM.SDK.TaskSequence.DriversSteps.ApplyDriverPackage applyDriverPkg = new IXVEVO.SCCM.SDK.TaskSequence.DriversSteps.ApplyDriverPackage(sccmServerConnection as WqlConnectionManager)
                {
                    Name = ToDriverPackStepName(input.StepName, false),
                    Description = ToDescription(input.Description),
                    ContinueOnError = false,
                    DriverPackageID = input.DriverPackID,
                    Enabled = true,
                    Condition = null
                };
                //Check existence of Driver Pack
                IResultObject instanceOfSMS_DriverPackage = sccmServerConnection.GetInstance("SMS_DriverPackage.PackageID='" + input.DriverPackID + "'");

                IResultObject driverPackStep = applyDriverPkg.GetStep();
                
                IResultObject platformCondition = GetPlatformCondition(input.SelectedPlatforms);
                driverPackStep.SetSingleItem("Condition", platformCondition);

                ittStepList.Add(driverPackStep);
            }
            ng.Steps = ittStepList;
            return ng.GetStep();
        }

        /// <summary>
        /// To Check only import query 
        /// </summary>
        /// <param name="driverComment"></param>
        /// <returns></returns>
        private string extractQueryfromComment(string driverComment)
        {
            if (!this.tsInParams.IsDownloadAndImportWorkflow)
            {
                return driverComment;
            }
            if (string.IsNullOrEmpty(driverComment))
            {
                return string.Empty;
            }
            var queryStartIndex = driverComment.LastIndexOf("select");
            if (queryStartIndex != -1)
            {
                return driverComment.Substring(queryStartIndex);
            }
            return string.Empty;
        }

        /// <summary>
        /// Driver Pack as Ssoftpaq TS steps
        /// </summary>
        /// <param name="isNewTaskSequence"></param>
        /// <returns></returns>
        private IResultObject generateDriverPackAsSoftpaqStep(bool isNewTaskSequence)
        {
            if (this.tsInParams.DriverAsSoftwarePackIDList == null || this.tsInParams.DriverAsSoftwarePackIDList.Count == 0)
            {
                return null;
            }
            // New Group creation Driver Pack as Software Pack
            string driverPackAsSoftpaqGroup = Resources.DriverPackAsSoftwarePackTitle;
            string driverPackAsSoftpaqGroupDescription = isNewTaskSequence ? Resources.TSNewDriverPackFolderDescription : Resources.DriverPackasSoftwarePackDescription;

            // One shared path for every download step and the DISM command, so DISM reads exactly
            // where the packages are placed.
            string customPath = TaskSequenceVariables.SMSTSMDataPath + "\\Drivers"; 
            NewGroup ng = new NewGroup(sccmServerConnection as WqlConnectionManager)
            {
                Name = driverPackAsSoftpaqGroup,
                Description = driverPackAsSoftpaqGroupDescription
            };
            List<IResultObject> ittStepList = new List<IResultObject>();
            foreach (SoftwarePackInput input in this.tsInParams.DriverAsSoftwarePackIDList)
            {
                IXVEVO.SCCM.SDK.TaskSequence.SoftwareSteps.DownloadPackageContent DownloadPackagecontent = new IXVEVO.SCCM.SDK.TaskSequence.SoftwareSteps.DownloadPackageContent(sccmServerConnection as WqlConnectionManager)
                {
                    Name = ToDriverPackStepName(input.StepName, true),
                    Description = ToDescription(input.Description),
                    ContinueOnError = false,
                    ContinueDownloadOnError = true,
                    DestinationLocationType = "Custom",
                    DestinationCustomPath = customPath,
                    DownloadPackages = input.SoftwarePackID,
                    Enabled = true,
                };

                // The package lookup is not guarded here; an exception from it leaves this method,
                // and in CreateNewTaskSequence it is caught and stored in Error.
                List<IResultObject> packageIfoList = getAllPackageInfo(input.SoftwarePackID);
                IResultObject driverPackStep = DownloadPackagecontent.GetStep();
                driverPackStep.SetArrayItems("PackageInfo", packageIfoList);
                IResultObject platformCondition = GetPlatformCondition(input.SelectedPlatforms);
                driverPackStep.SetSingleItem("Condition", platformCondition);
                ittStepList.Add(driverPackStep);
            }

            IXVEVO.SCCM.SDK.TaskSequence.GeneralSteps.RunCommandLine runCommandLine = new IXVEVO.SCCM.SDK.TaskSequence.GeneralSteps.RunCommandLine(sccmServerConnection as WqlConnectionManager)
            {
                Name = Resources.DismRecursiveStep,
                SuccessCodes = "0 3010",
                CommandLine = string.Format("DISM.exe /Image:{0}\\ /Add-Driver /Driver:{1}\\ /Recurse /logpath:{2}",
                TaskSequenceVariables.OSDTargetSystemDrive, customPath, TaskSequenceVariables.DISMLogPath),
                ContinueOnError = false,
                Enabled = true
            };

            // Appended after the loop, so the DISM step always runs last, once, after every
            // download step in the group.
            IResultObject runstep = runCommandLine.GetStep();
            IResultObject downloadFolderCondition = GetDownloadFolerCondition(customPath);
            runstep.SetSingleItem("Condition", downloadFolderCondition);
            ittStepList.Add(runstep);
            ng.Steps = ittStepList;
            return ng.GetStep();
        }

        /// <summary>
        /// Download steps only, with no group and no DISM step; they are inserted next to an
        /// existing DownloadPackageContent step in a group that already exists.
        /// </summary>
        private List<IResultObject> generateDriverPackAsSoftpaqStepList()
        {
            if (this.tsInParams.DriverAsSoftwarePackIDList == null || this.tsInParams.DriverAsSoftwarePackIDList.Count == 0)
            {
                return null;
            }
             
            string customPath = TaskSequenceVariables.SMSTSMDataPath + "\\Drivers";
             
            List<IResultObject> ittStepList = new List<IResultObject>();
            // Baisc Steps 
            foreach (SoftwarePackInput input in this.tsInParams.DriverAsSoftwarePackIDList)
            {
                IXVEVO.SCCM.SDK.TaskSequence.SoftwareSteps.DownloadPackageContent DownloadPackagecontent = new IXVEVO.SCCM.SDK.TaskSequence.SoftwareSteps.DownloadPackageContent(sccmServerConnection as WqlConnectionManager)
                {
                    Name = ToDriverPackStepName(input.StepName, true),
                    Description = ToDescription(input.Description),
                    ContinueOnError = false,
                    ContinueDownloadOnError = true,
                    DestinationLocationType = "Custom",
                    DestinationCustomPath = customPath,
                    DownloadPackages = input.SoftwarePackID,
                    Enabled = true,
                };

                List<IResultObject> packageIfoList = getAllPackageInfo(input.SoftwarePackID);
                IResultObject driverPackStep = DownloadPackagecontent.GetStep();
                driverPackStep.SetArrayItems("PackageInfo", packageIfoList);
                IResultObject platformCondition = GetPlatformCondition(input.SelectedPlatforms);
                driverPackStep.SetSingleItem("Condition", platformCondition);
                ittStepList.Add(driverPackStep);
            }
            return ittStepList;
        }

        /// <summary>
        /// Wraps one folder expression for customPath in an "and" if-expression; with a single
        /// operand the condition depends on that folder test alone.
        /// </summary>
        private IResultObject GetDownloadFolerCondition(string customPath)
        {
            IfConditionExpression ifConditionExpression = new IfConditionExpression(sccmServerConnection as WqlConnectionManager)
            {
                OperatorType = "and"
            };

            FolderConditionExpression FolderConditionExpression = new FolderConditionExpression(sccmServerConnection as WqlConnectionManager)
            {
                Path = customPath
            };

            ifConditionExpression.Operands = new List<IResultObject>() {
                FolderConditionExpression.GetExpression()
            };
            return ifConditionExpression.GetExpression();
        }

        /// <summary>
        /// To fetchPackageDetails
        /// </summary>
        private List<IResultObject> getAllPackageInfo(string packageID)
        {
            List<IResultObject> packageIfoList = new List<IResultObject>();
            try
            {
                //Retriving Package details from the PackageID

                IResultObject pkgObj = sccmServerConnection.GetInstance("SMS_Package.PackageID='" + packageID + "'");

                //Setting Package info in the Object

                IResultObject packageInfo = sccmServerConnection.CreateEmbeddedObjectInstance("SMS_TaskSequence_PackageInfo");
                packageInfo["Name"].StringValue = pkgObj["Name"].StringValue;
                packageInfo["PackageId"].StringValue = pkgObj["PackageId"].StringValue;
                packageInfo["Size"].IntegerValue = pkgObj["PackageSize"].IntegerValue;

                pkgObj.Dispose();
                packageIfoList.Add(packageInfo);
            }
            catch (Exception)
            {
                throw;
            }
            
            return packageIfoList;
            
        }
        /// <summary>
        /// To generate the softwarepack group steps
        /// </summary>
        private IResultObject generateSoftwarePackGroupStep(bool isNewTaskSequence)
        {
            try
            {
                
                if (this.tsInParams.SoftwarePackIDList == null || this.tsInParams.SoftwarePackIDList.Count == 0)
                {
                    return null;
                }

                NewGroup ng = new NewGroup(sccmServerConnection as WqlConnectionManager)
                {
                    Name = Resources.TSGroupSoftwarePackTitle,
                    Description = isNewTaskSequence ? Resources.TSNewSoftwarePackFolderDescription : Resources.TSSoftwarePackFolderDescription
                };
                List<IResultObject> ittStepList = new List<IResultObject>();


                foreach (SoftwarePackInput input in this.tsInParams.SoftwarePackIDList)
                {
                    foreach (string programName in input.Programs)
                    {
                        IXVEVO.SCCM.SDK.TaskSequence.SoftwareSteps.InstallPackage installPkg = new IXVEVO.SCCM.SDK.TaskSequence.SoftwareSteps.InstallPackage(sccmServerConnection as WqlConnectionManager)
                        {
                            Name = ToSoftwarePackStepName(input.StepName),
                            Description = ToDescription(input.Description),
                            ContinueOnError = false,
                            PackageID = input.SoftwarePackID,
                            ProgramName = programName,
                            Enabled = true
                        };

                        IResultObject softwarePackStep = installPkg.GetStep();
                        IResultObject platformCondition = GetPlatformCondition(input.SelectedPlatforms);
                        softwarePackStep.SetSingleItem("Condition", platformCondition);
                        ittStepList.Add(softwarePackStep);
                    }
                }

                //Add reboot at the end of TS
                IXVEVO.SCCM.SDK.TaskSequence.GeneralSteps.Reboot computerReboot = new IXVEVO.SCCM.SDK.TaskSequence.GeneralSteps.Reboot(sccmServerConnection as WqlConnectionManager)
                { 
                    Name = "Restart Computer",
                    Description = "Restarts the computer to complete installation of softpaqs.",
                    Message = "Restart Computer to complete installation of softpaqs.",
                    Target = "HD"
                };
                // The restart step is added even when no pack has any program, so the group can
                // hold the restart step alone.
                ittStepList.Add(computerReboot.GetStep());
                ng.Steps = ittStepList;
                return ng.GetStep();
            }
            catch (Exception)
            {
                return null;
            }
            
        }

        /// <summary>
        /// Looks up an SMS_Program by PackageID alone and returns its ProgramName; an exception or
        /// a null lookup result is not handled here.
        /// </summary>
        private string getProgramName(string softwarePackID)
        {

            IResultObject program = sccmServerConnection.GetInstance("SMS_Program.PackageID='" + softwarePackID + "'");
            return program["ProgramName"].StringValue;
        }

        /// <summary>
        /// Gets Package Name from packageID
        /// </summary>
        /// <param name="packageID"> packageID</param>
        /// <param name="classType">classType object for identificatoin</param>
        /// <returns></returns>
        private string GetPackageName(string packageID, Type classType)
        {
            IResultObject pkgObj = null;
            try
            {
                if (classType.ToString().Contains("ApplyDriverPackage"))
                {
                    pkgObj = sccmServerConnection.GetInstance("SMS_DriverPackage.Name='" + packageID + "'");
                }
                else if (classType.ToString().Contains("InstallPackage"))
                {
                    pkgObj = sccmServerConnection.GetInstance("SMS_Package.Name='" + packageID + "'");
                }
                else if (classType.ToString().Contains("SMS_BootImagePackage"))
                {
                    pkgObj = sccmServerConnection.GetInstance("SMS_BootImagePackage.Name='" + packageID + "'");
                }
                if (pkgObj != null)
                {
                    return pkgObj["Name"].StringValue;
                }
                return string.Empty;

            }
            catch (Exception e)
            {
                Log.Error(e.Message);
            }
            return string.Empty;

        }
        /// <summary>
        /// Builds one WMI query expression in root\cimv2 and wraps it as the single operand of an
        /// SMS_TaskSequence_Condition; returns null and logs if creating the embedded objects
        /// throws.
        /// </summary>
        private IResultObject GetDriverPackWMICondition(string query)
        {
            string smsNameSpace = @"root\cimv2";
            try
            {
                IResultObject condition1 = sccmServerConnection.CreateEmbeddedObjectInstance
                ("SMS_TaskSequence_WMIConditionExpression");
                condition1["Query"].StringValue = query;
                condition1["Namespace"].StringValue = smsNameSpace;

                // Wrap Into IFConditionalExpression object
                List<IResultObject> ifCondOperand = new List<IResultObject>();
                ifCondOperand.Add(condition1);
                IResultObject condition2 = sccmServerConnection.CreateEmbeddedObjectInstance("SMS_TaskSequence_Condition");
                condition2.SetArrayItems("Operands", ifCondOperand);
                return condition2;
            }
            catch (Exception)
            {
                Log.Error("Failed to create condition.");
                return null;
            }
        }
        /// <summary>
        /// Turns platform IDs into one WMI condition on the baseboard product. Entries holding
        /// commas are split into separate terms, and the terms are joined with "or". Example:
        /// ["AB,CD", "EF"] gives "select * from win32_baseboard where product like '%AB%' or
        /// product like '%CD%' or product like '%EF%'". An empty list returns null, and a null list
        /// throws because the splitting loop runs before the try.
        /// </summary>
        private IResultObject GetPlatformCondition(List<string> platformIDList)
        {

            List<string> filterList = new List<string>();
            foreach (string platformId in platformIDList)
            {
                string[] filterArray = platformId.Split(new char[] { ',' });
                if (filterArray.Length > 1)
                {
                    foreach (string filterString in filterArray)
                    {
                        filterList.Add(filterString);
                    }
                }
                else
                {
                    filterList.Add(platformId);
                }

            }
            try
            {
                string smsNameSpace = @"root\cimv2";
                string productQuery = string.Format("select * from win32_baseboard where");
                int count = platformIDList.Count;
                foreach (string platformId in filterList)
                {
                    // Each ID is escaped with EscapeWql before it goes inside the quoted LIKE
                    // pattern.
                    string queryString = string.Format("product like '%{0}%'", EscapeWql(platformId));
                    if (string.Equals(filterList.Last(), platformId))
                    {
                        productQuery = productQuery + " " + queryString;
                    }
                    else
                    {
                        productQuery = productQuery + " " + queryString + " or";
                    }
                }
                IResultObject platformCondition = sccmServerConnection.CreateEmbeddedObjectInstance
                ("SMS_TaskSequence_WMIConditionExpression");
                platformCondition["Query"].StringValue = productQuery;
                platformCondition["Namespace"].StringValue = smsNameSpace;

                // Wrap Into IFConditionalExpression object
                List<IResultObject> platformConditions = new List<IResultObject>();
                platformConditions.Add(platformCondition);
                IResultObject platformCondtnExp = sccmServerConnection.CreateEmbeddedObjectInstance("SMS_TaskSequence_Condition");
                platformCondtnExp.SetArrayItems("Operands", platformConditions);
                // The condition object is built in every case, but it is returned only when the
                // original list is non-empty, so an empty list never yields a query that ends in
                // "where".
                return platformIDList.Count != 0 ? platformCondtnExp : null;
            }
            catch (Exception)
            {
                Log.Error("Failed to create condition.");
                return null;
            }
        }

        /// <summary>
        /// True only when the lookup returns an object; both a null result and an exception are
        /// logged and give false.
        /// </summary>
        private bool IsSoftwarePackagePresent(string softwarePackID)
        {
            try
            {
                IResultObject instanceOfSoftwarePackage = sccmServerConnection.GetInstance("SMS_Package.PackageID='" + softwarePackID + "'");
                if (instanceOfSoftwarePackage != null)
                {
                    Log.Information(string.Format("Software Pacakge:{0} found!", instanceOfSoftwarePackage["Name"].StringValue));
                    return true;
                }
                else
                {
                    Log.Error(string.Format("Software Pacakge:{0} not found!", softwarePackID));
                    return false;
                }
            }
            catch (Exception)
            {
                Log.Error(string.Format("Software Pacakge:{0} not found!", softwarePackID));
                return false;
            }
        }
        /// <summary>
        /// Method To get Driver Package
        /// </summary>
        /// <param name="driverPackID">Driver Package Id</param>
        private bool IsDriverPackPresent(string driverPackID)
        {
            try
            {
                IResultObject instanceOfDriverPackage = sccmServerConnection.GetInstance("SMS_DriverPackage.PackageID='" + driverPackID + "'");
                if (instanceOfDriverPackage != null)
                {
                    Log.Information(string.Format("Driver Pacakge:{0} found!", instanceOfDriverPackage["Name"].StringValue));
                    return true;
                }
                else
                {
                    Log.Error(string.Format("Driver Pacakge:{0} not found!", driverPackID));
                    return false;
                }
            }
            catch (Exception)
            {
                Log.Error(string.Format("Driver Pacakge:{0} not found!", driverPackID));
                return false;
            }
        }

        /// <summary>
        /// Creates an SMS_DistributionPoint record for the package and takes the server NAL path
        /// and site code from the distribution point role entry whose server name matches. Put
        /// commits the record. If several entries match, the last one's values win; if none match,
        /// Put runs without them. Only SmsException gives false, and other exceptions propagate to
        /// DoWork.
        /// </summary>
        private bool distributePackage(string dpName, string packageID)
        {
            try
            {
                IResultObject resultObject = sccmServerConnection.CreateInstance("SMS_DistributionPoint");
                resultObject["PackageID"].StringValue = packageID;

                string query = "SELECT * FROM " + "SMS_SystemResourceList" + " WHERE RoleName=\'" + "SMS Distribution Point" + "\' AND ServerName=\'" + EscapeWql(dpName) + "\'";

                IResultObject[] resultObjectArray = sccmServerConnection.QueryProcessor.ExecuteQuery(query);
                foreach (IResultObject resultObjectItem in resultObjectArray)
                {
                    resultObject["ServerNALPath"].StringValue = resultObjectItem["NALPath"].StringValue;
                    resultObject["SiteCode"].StringValue = resultObjectItem["SiteCode"].StringValue;
                }

                resultObject.Put();
                return true;
            }
            catch(SmsException)
            {
                return false;
            }
        }

        /// <summary>
        /// Backslashes are doubled first and quotes are escaped after, so the backslash added
        /// before a quote is not doubled again. Example: a'b\c becomes a\'b\\c, and null is
        /// returned unchanged.
        /// </summary>
        private static string EscapeWql(string value)
        {
            return value == null ? value : value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// Marks each driver and software config whose step already exists in the sequence and
        /// returns the total. The two out values give the per-kind counts. All flags are reset
        /// first, but a null settings object or an empty ID returns 0 before the reset. On an
        /// exception the counts gathered so far are returned and the error is logged.
        /// </summary>
        public int ValidateExistingTaskSequence(string tsId, ImportSettings importSettings, out int driverPacksToBeOverwritten, out int softwarePacksToBeOverwritten)
        {
            driverPacksToBeOverwritten = 0;
            softwarePacksToBeOverwritten = 0;
            if (importSettings == null || string.IsNullOrEmpty(tsId))
            {
                return 0;
            }
            foreach (DriverConfig driverConfig in importSettings.DriverConfigs)
            {
                driverConfig.WillBeOverwritten = false;
            }
            foreach (SoftwareConfig softwareConfig in importSettings.SoftwareConfigs)
            {
                softwareConfig.WillBeOverwritten = false;
            }

            int totalOccurences = 0;
            try
            {
                IResultObject tsPackage = sccmServerConnection.GetInstance("SMS_TaskSequencePackage.PackageID='" + tsId + "'");
                TaskSequenceEditor editor = new TaskSequenceEditor(sccmServerConnection, tsPackage);

                List<IResultObject> existingSteps = editor.TaskSequenceSteps;
                // A sequence without steps cannot hold a match, so it returns 0 with every flag
                // left cleared.
                if (existingSteps == null || existingSteps.Count <= 0)
                {
                    return 0;
                }

                // Driver Packs
                foreach (DriverConfig driverConfig in importSettings.DriverConfigs)
                {
                    if (driverConfig.DoCreateDriverpaq
                        && driverConfig.DriverList != null && driverConfig.DriverList.Count > 0  
                        )
                    {
                        // check to see if the package is already in TS
                        string driverPackageName = driverConfig.DriverPackageName ?? (driverPackAsSoftpaq == false ? driverConfig.DriverList[0].CvaTitle : driverConfig.DriverList[0].Name);
                        // The group title and step class match what the generators produce for the
                        // current mode, so a driver-pack step is never counted in softpaq mode or
                        // the other way round.
                        if (ExistsInTaskSequence(existingSteps
                            , driverPackAsSoftpaq == false ? Resources.TSGroupDriverPackTitle : Resources.DriverPackAsSoftwarePackTitle
                            , ToDriverPackStepName(driverPackageName, driverPackAsSoftpaq)
                            , driverPackAsSoftpaq == false ? "SMS_TaskSequence_ApplyDriverPackageAction" : "SMS_TaskSequence_DownloadPackageContentAction"))
                        {
                            driverConfig.WillBeOverwritten = true;
                            driverPacksToBeOverwritten++;
                            totalOccurences++;
                        }
                    }
                }

                // Softpaqs
                foreach (SoftwareConfig softwareConfig in importSettings.SoftwareConfigs)
                {
                    // Software configs count only when creation is requested, their list is
                    // non-empty and an install step with the normalised package name sits in the
                    // software group.
                    if (softwareConfig.DoCreateSoftpaq
                        && softwareConfig.SoftwareList != null && softwareConfig.SoftwareList.Count > 0
                        && ExistsInTaskSequence(existingSteps, Resources.TSGroupSoftwarePackTitle, ToSoftwarePackStepName(softwareConfig.SoftwarePackageName), "SMS_TaskSequence_InstallSoftwareAction"))
                    {
                        softwareConfig.WillBeOverwritten = true;
                        softwarePacksToBeOverwritten++;
                        totalOccurences++;
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("Failed to validate existing Task Sequence: " + e.Message);
            }

            return totalOccurences;
        }

        /// <summary>
        /// With a group name it looks only at group steps, recursing into each one. A matching
        /// group is searched with a null group name, which compares its direct child steps by class
        /// and name, ignoring case. A non-matching group is searched again with the same name, so
        /// the group can sit at any depth. Example: group Tools holds group Drivers, which holds
        /// step "Pack A"; searching for Drivers and "Pack A" returns true.
        /// </summary>
        bool ExistsInTaskSequence(List<IResultObject> existingSteps, string groupName, string stepName, string stepClass = null)
        {
            if (existingSteps == null || string.IsNullOrEmpty(stepName))
            {
                return false;
            }

            // if a group name is given, search the steps inside the groups
            if (!string.IsNullOrEmpty(groupName))
            {
                foreach (IResultObject existingStep in existingSteps)
                {
                    string existingGroupName;
                    // if the step is a group with the expected name, find step inside
                    if (existingStep.ObjectClass.Equals("SMS_TaskSequence_Group")
                        && existingStep.PropertyList != null
                        && existingStep.PropertyList.TryGetValue("Name", out existingGroupName))
                    {
                        if (ExistsInTaskSequence(   existingStep.GetArrayItems("Steps")
                                                    , groupName.Equals(existingGroupName, StringComparison.CurrentCultureIgnoreCase) ? null : groupName //  avoid deep recursion 
                                                    , stepName
                                                    , stepClass
                                                    )
                            )
                        {
                            return true;
                        }
                    }
                }
            }
            // otherwise search steps for step name
            else
            {
                // When stepClass is null no step's ObjectClass equals it, so this search never
                // matches.
                foreach (IResultObject existingStep in existingSteps.Where(step => step.ObjectClass.Equals(stepClass)))
                {
                    string existingStepName;
                    if (existingStep.PropertyList != null
                        && existingStep.PropertyList.TryGetValue("Name", out existingStepName)
                        && stepName.Equals(existingStepName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Trims, cuts to MaxLengthStepName and trims again, because the cut can leave a trailing
        /// space. Example: "  HP Pack  " becomes "HP Pack". The second argument does not change the
        /// result, and a null name throws.
        /// </summary>
        public static string ToDriverPackStepName(string name, bool driverPackAsSoftpaq)
        {
            // trim to remove accidental leading and trailing spaces
            name = name.Trim();
            return name.Substring(0, Math.Min(name.Length, MaxLengthStepName)).Trim();

        }
        /// <summary>
        /// Same trim, cut to 50 characters and trim again as the driver step name, so software step
        /// names are found by ValidateExistingTaskSequence in the same way.
        /// </summary>
        public static string ToSoftwarePackStepName(string name)
        {
            name = name.Trim(); 
            return name.Substring(0, Math.Min(name.Length, MaxLengthStepName)).Trim();
        }
        /// <summary>
        /// Trims, keeps at most 128 characters and trims again; a null description throws.
        /// </summary>
        public static string ToDescription(string desc)
        {
            desc = desc.Trim(); 
            return desc.Substring(0, Math.Min(desc.Length, MaxLengthDescription)).Trim();
        }
    }
}
