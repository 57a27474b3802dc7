/*
 * Lets the user pick a softpaq file and imports it into Configuration Manager as a driver package,
 * doing the heavy work on a BackgroundWorker while a modal progress dialog shows status. Clicking
 * Import raises BeginDriverPackImport, whose handler wires the progress dialog to this form's
 * ImportProgress, ProgressBarUpdateEvent and CloseImportDisplayDialogEvent, starts the worker and
 * blocks in ShowDialog. The worker checks and extracts the softpaq into a temp folder, copies the
 * extracted files to a share on the site server, creates or overwrites the package record, then
 * removes the temp folder. When the worker finishes, the completion handler unhooks the dialog,
 * reports success or error and raises the close event that ends the modal wait.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using IXVEVO.Client.Common;
using IXVEVO.Client.SccmCommon;
using IXVEVO.Client.SccmIntegrationKit.Properties;
using Microsoft.ConfigurationManagement.ManagementProvider;
using System.Management;
using System.IO;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;

namespace IXVEVO.Client.SccmIntegrationKit
{
    /// <summary>
    /// Lets the user select a driver pack softpaq and imports it as a driver package.
    /// </summary>
    public partial class HPClientImportDriverPackDialog : SmsHpCustomDialog
    {
        /// <summary>
        /// Carries the softpaq path from the Import button to OnBeginDriverPackImport; the path is
        /// passed exactly as typed or browsed, with no check for empty text.
        /// </summary>
        public class BeginDriverPackImportEventArgs : EventArgs
        {
            private string source_softpaq;
            public string SourceSoftpaq { get { return source_softpaq; } }
            public BeginDriverPackImportEventArgs(string source_softpaq)
            {
                this.source_softpaq = source_softpaq;
            }
        }

        #region Members

        /// <summary>
        /// File name handed to GetLogFilePath in the constructor to locate the log this dialog
        /// writes.
        /// </summary>
        private const string LogFileName = "hpclient_driverpackimport.log";
        private IXVEVO.Client.Common.IODirectoryHelper dirHelper;
        /// <summary>
        /// Name of the console folder that newly created driver packages are moved into by
        /// CreateDriverPackage; read once at construction.
        /// </summary>
        private string folderNameDriverPackages = string.Empty;
        #endregion
        SccmBase sccmBase = null;

        #region Constructors
        /// <summary>
        /// InitializeComponent must run first because it creates backgroundImport, whose events are
        /// hooked below. The log is built before dirHelper since dirHelper is given it, and the
        /// form subscribes to its own BeginDriverPackImport so that the Import button click reaches
        /// OnBeginDriverPackImport.
        /// </summary>
        public HPClientImportDriverPackDialog()
        {
            InitializeComponent();
            sccmBase = new Sccm2007();
            
            this.folderNameDriverPackages = KitSccmData.FolderNameDriverPackages;

            //Temp Log
            string log_error;
            string output_log_path = sccmBase.GetLogFilePath(LogFileName, out log_error);

            // The second argument comes from GetDebugLogValueBool; WriteDebugLog calls throughout
            // the class go through this log.
            log = new IXVEVO.Client.Common.SimpleLog(output_log_path, sccmBase.GetDebugLogValueBool());
            SimpleLog.WriteLog("Import dirver pack menu item invoked.", log);

            dirHelper = new IODirectoryHelper(log);

            backgroundImport.DoWork += new DoWorkEventHandler(BackgroundWorkEventHandler);
            backgroundImport.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnBackgroundWorkEnd);

            this.BeginDriverPackImport += OnBeginDriverPackImport;
        }

        #region Events
        /// <summary>
        /// Event signals to publisher it's time to do next step.
        /// </summary>
        public event EventHandler<NextStepEventArgs> ImportProgress;

        public event EventHandler<ProgressBarUpdateEventArgs> ProgressBarUpdateEvent;
        public event EventHandler CloseImportDisplayDialogEvent;
        public event EventHandler<BeginDriverPackImportEventArgs> BeginDriverPackImport;
        #endregion

        #endregion

        /// <summary>
        /// Values written onto the package object by CreateDriverPackage; WorkerThread fills them
        /// from the CVA data and the computed server path.
        /// </summary>
        public struct DriverPackageParams
        {
            public string NewPackageName;
            public string NewPackageDescription;
            public string NewPackageSourcePath;
            public string PackageVersion;
        }
        #region Event handlers

        /// <summary>
        /// Attached to the DirectoryCopy in WorkerThread and forwards byte progress to the progress
        /// bar subscriber; it is detached again after a successful copy.
        /// </summary>
        void OnFileCopyProgressEvent(DirectoryCopy sender, long totalBytes, long transferredBytes)
        {
            SimpleLog.WriteDebugLog("transferredBytes: " + transferredBytes + " total bytes: " + totalBytes, this.log);

            if (this.ProgressBarUpdateEvent != null)
            {
                // The ratio is scaled by 1000, so the value runs from 0 to 1000 rather than 0 to
                // 100; for example 250 of 1000 bytes copied gives (250/1000)*1000 = 250.
                int percent = (int)(((double)transferredBytes / (double)totalBytes) * 1000);
                ProgressBarUpdateEventArgs args = new ProgressBarUpdateEventArgs(percent);

                ProgressBarUpdateEvent(this, args);
            }
        }

        /// <summary>
        /// Forwards the short name of the file about to be copied to ImportProgress, so the
        /// progress dialog can show which file is in flight.
        /// </summary>
        void OnFileCopyStartEvent(DirectoryCopy sender, int totalFiles, int copiedFiles, string currentFileName)
        {//Update next label command progress.
            FileInfo fileInfo = new FileInfo(currentFileName);
            SimpleLog.WriteDebugLog("Copying file " + fileInfo.Name, this.log);

            if (ImportProgress != null)
            {
                NextStepEventArgs args = new NextStepEventArgs(fileInfo.Name);
                ImportProgress(this, args);
            }
        }

        /// <summary>
        /// Only logs the outcome per file; a failed file does not stop anything here, the overall
        /// result is judged from the return value of dirCopy.Start in WorkerThread.
        /// </summary>
        void OnFileCopyEndEvent(DirectoryCopy sender, int totalFiles, int copiedFiles, string currentFileName, bool isSuccess, string errorMessage)
        {
            FileInfo fileInfo = new FileInfo(currentFileName);

            if (isSuccess)
            {
                SimpleLog.WriteDebugLog("Finished copying file " + currentFileName, this.log);
            }
            else
            {
                SimpleLog.WriteLog("Error occured while copying file " + fileInfo.Name + ":" + errorMessage, this.log);
            }
        }

        /// <summary>
        /// Creates or updates a driver package.
        /// </summary>
        /// <param name="param"></param>
        /// <param name="existingObject">Set to null to have new object created.</param>
        public void CreateDriverPackage(DriverPackageParams param, IResultObject existingObject)
        {
            SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart(System.Reflection.MethodBase.GetCurrentMethod().Name), this.log);

            IResultObject newPackage = null;

            if (existingObject != null)
            {
                newPackage = existingObject;
            }
            else
            {
                newPackage = (IResultObject)base.PageData.ConnectionManager.CreateInstance("SMS_DriverPackage");
            }

            newPackage["Name"].StringValue = param.NewPackageName;
            newPackage["Description"].StringValue = param.NewPackageDescription;
            newPackage["PkgSourceFlag"].IntegerValue = 2;
            newPackage["PkgSourcePath"].StringValue = param.NewPackageSourcePath;
            newPackage["Version"].StringValue = param.PackageVersion;
            // Put saves the object; Get then reloads it so values assigned on save can be read
            // when the instance ID is fetched next.
            newPackage.Put();
            newPackage.Get();

            string objectId = SmsHpCustomDialog.GetObjectInstanceID(newPackage, SccmOperations.ContainerItemType.DriverPackages);

            // Without an ID the object cannot be placed in a folder, so the method returns early
            // after logging; the package itself has already been saved.
            if (objectId == null)
            {
                SimpleLog.WriteDebugLog("Warning objectId returned null!", this.log);
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd(System.Reflection.MethodBase.GetCurrentMethod().Name), this.log);
                return;
            }

            SimpleLog.WriteLog("Package ID:" + objectId, this.log);

            if (existingObject == null)
            {
                // Only new packages are moved; if the move fails the package stays in the root and
                // the import still counts as successful.
                if (!AddObjectToFolder(this.folderNameDriverPackages, objectId, (int)SccmOperations.ContainerItemType.DriverPackages))
                {
                    SimpleLog.WriteLog("Failed to add item to specified folder, leaving in root.", this.log);
                }
            }

            SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd(System.Reflection.MethodBase.GetCurrentMethod().Name), this.log);
        }
        
        /// <summary>
        /// Runs the import on the background worker thread.
        /// </summary>
        /// <param name="source_softpaq">Path of the softpaq to import.</param>
        /// <param name="e">Background work arguments.</param>
        void WorkerThread(string source_softpaq, DoWorkEventArgs e)
        {
            SimpleLog.WriteLog("Beginning Driver Pack import process.", this.log);

            //Create a target temporary extraction folder.
            string target_temp_folder = GenerateTargetTempFolder();
            // The folder name is computed before the try so the catch block can delete it whatever
            // step failed.
            SimpleLog.WriteDebugLog("Target temp folder:" + target_temp_folder, this.log);

            try
            {
                //Get server name and connected site code from the connection.
                string serverName = (string)base.PageData.ConnectionManager.NamedValueDictionary["ServerName"];
                string siteCode = (string)base.PageData.ConnectionManager.NamedValueDictionary["ConnectedSiteCode"];
                // Combined with the server name to form the site share in the UNC path built
                // below.
                string fullSiteNameFmt = "SMS_" + siteCode;

                SimpleLog.WriteLog("ServerName:" + serverName, this.log);
                SimpleLog.WriteLog("ConnectedSiteCode:" + siteCode, this.log);

                if (this.ImportProgress != null)
                {
                    NextStepEventArgs args = new NextStepEventArgs(CurrentStep.WebUpdateCheck);
                    ImportProgress(this, args);
                }

                SimpleLog.WriteDebugLog("Creating temporary folders.", this.log);
                Directory.CreateDirectory(target_temp_folder);

                FileInfo source_softpaq_file = new FileInfo(source_softpaq);
                string generated_softpaq_id = VerifyAndGetSoftpaqId(source_softpaq_file);

                // Builds a UNC path from two leading separators, server, SMS_ plus site code, the
                // kit's driver package path and the softpaq ID; for example server srv1, site ABC
                // and ID sp1 give \\srv1\SMS_ABC\<kit path>\sp1 on Windows.
                string output_net_path = new string(Path.DirectorySeparatorChar, 2) + serverName + Path.DirectorySeparatorChar + fullSiteNameFmt +
                    Path.DirectorySeparatorChar + KitSccmData.UNCDriverPackagePath +
                    Path.DirectorySeparatorChar + generated_softpaq_id;
                SimpleLog.WriteLog("Target path on server:" + output_net_path, this.log);

                // The result is passed to SoftpaqSignedVerifyAndExtract along with the user's own
                // file.
                FileInfo webSoftpaqFile = GetWebCVAUpdate(generated_softpaq_id,
                    target_temp_folder);
                
                if (this.ImportProgress != null)
                {
                    NextStepEventArgs args = new NextStepEventArgs(CurrentStep.Extracting);
                    ImportProgress(this, args);
                }

                FileInfo extractedCVApath = SoftpaqSignedVerifyAndExtract(
                    generated_softpaq_id, 
                    webSoftpaqFile, source_softpaq_file, 
                    target_temp_folder);

                // A null result means no CVA file came out of extraction, which is reported as a
                // missing CVA error.
                if (extractedCVApath == null)
                {
                    throw new WELTETRAException(Properties.Resources.errorSoftpaqMissingCVA);
                }

                bool is_valid_driver_pack = KitUtilities.IsPlatformDriverPackNew(extractedCVApath.FullName, this.log);
                if (!is_valid_driver_pack)
                {
                    SimpleLog.WriteLog("Driver pack check returned false.", this.log);
                    throw new WELTETRAException(Properties.Resources.errorNotDriverSoftpaq);
                }

                // Checks the extracted temp folder contents, not the CVA file, for the WinPE case.
                if (KitUtilities.IsWinPEDriverPack(target_temp_folder))
                {
                    SimpleLog.WriteLog("Driver pack is a WinPE driver pack; cannot import.", this.log);
                    throw new WELTETRAException(Properties.Resources.errorIsWinPEDriverPack);
                }

                CvaInfoDriverPack driverPackageInfo = CvaInfoDriverPack.GetDriverPackInfoFromCVA(extractedCVApath.FullName);
                DriverPackageParams param = new DriverPackageParams();
                param.NewPackageSourcePath = output_net_path;

                //Make sure the title isn't too long for SCCM.
                if (driverPackageInfo.Title.Length > SccmOperations.MAX_PACKAGE_NAME_LENGTH)
                {
                    SimpleLog.WriteLog("Warning title is > 50 characters in length; truncating...", log);
                    driverPackageInfo.Title = driverPackageInfo.Title.Substring(0, SccmOperations.MAX_PACKAGE_NAME_LENGTH);
                }

                param.NewPackageName = driverPackageInfo.Title;
                param.NewPackageDescription = driverPackageInfo.Description;
                param.PackageVersion = driverPackageInfo.Version;

                SimpleLog.WriteLog("DriverPackageParams:" + 
                    "\nSource Path:" + param.NewPackageSourcePath +
                    Environment.NewLine + "Package Name:" + param.NewPackageName +
                    Environment.NewLine + "Package Description:" + param.NewPackageDescription +
                    Environment.NewLine + "Package Version:" + param.PackageVersion, this.log);

                string resultMessage = string.Empty;
                // Any message returned here is only logged; a null or empty list is treated as no
                // existing package.
                List<IResultObject> obList =  SccmOperations.SearchSccmPackageByNameAndVersion((WqlConnectionManager)base.PageData.ConnectionManager,
                    param.NewPackageName,
                    param.PackageVersion,
                    SccmOperations.ContainerItemType.DriverPackages,
                    this.log,
                    out resultMessage);

                if (!String.IsNullOrEmpty(resultMessage))
                {
                    SimpleLog.WriteLog(resultMessage, this.log);
                }

                IResultObject existingPackage = null;
                if (obList != null && obList.Count > 0)
                {
                    SimpleLog.WriteLog("Existing driver pack detected, seeing if user wants to override.", this.log);

                    //Ask use if they really want to override this.
                    DialogResult answer = MessageBox.Show(driverPackImportProgressDialog, Resources.overrideMessage, Resources.genericWarning, MessageBoxButtons.YesNo);

                    if (answer == DialogResult.No)
                    {
                        SimpleLog.WriteLog("Import process canceled.", this.log);
                        // Cancelling makes OnBackgroundWorkEnd skip both the error and success
                        // message boxes.
                        e.Cancel = true;
                        return;
                    }
                    else
                    {
                        SimpleLog.WriteLog("Import process continued.", this.log);
                    }

                    // When several packages match, only the first one is overwritten.
                    existingPackage = obList[0];
                }

                //Get file count
                int totalFilesCount = IODirectoryHelper.GetFileCountInDirectory(target_temp_folder);
                
                SimpleLog.WriteLog("Begin copying driver pack to server.", this.log);

                //Update next label command progress.
                if (ImportProgress != null)
                {
                    // This constructor variant passes the file count, which the progress dialog
                    // receives before the per-file names arrive.
                    NextStepEventArgs args = new NextStepEventArgs(totalFilesCount);
                    ImportProgress(this, args);
                }

                //Start copy
                SimpleLog.WriteLog("File count:" + totalFilesCount, this.log);
                SimpleLog.WriteLog("Source Dir:" + extractedCVApath.DirectoryName + 
                    "\nTarget Dir:" + output_net_path, this.log);

                if (this.ProgressBarUpdateEvent != null)
                {
                    //Set progress bar to be continuous update.
                    ProgressBarUpdateEventArgs args = new ProgressBarUpdateEventArgs(-1, ProgressBarStyle.Continuous);
                    ProgressBarUpdateEvent(this, args);
                }
                
                // Create a new Directory Copy Object for the server copy
                DirectoryCopy dirCopy = new DirectoryCopy(extractedCVApath.DirectoryName, output_net_path);
                
                dirCopy.OnFileCopyStart += this.OnFileCopyStartEvent;
                dirCopy.OnProgressUpdate += this.OnFileCopyProgressEvent;
                dirCopy.OnFileCopyEnd += this.OnFileCopyEndEvent;

                SimpleLog.WriteLog("Copying files to server.", this.log);
                // Lets files that are marked read-only at the target be replaced when an existing
                // package is re-imported into the same folder.
                dirCopy.OverrideReadOnlyFiles = true;
                bool dirCopyResult = dirCopy.Start();

                if (dirCopyResult == false)
                {
                    SimpleLog.WriteLog("Error occured while copying files", this.log);

                    // The stored exception is rethrown as is so the Win32 error it carries reaches
                    // the completion handler; only when none was recorded is a generic internal
                    // error raised.
                    if (dirCopy.ThrownWin32Exception != null)
                    {
                        //Throw last exception that was thrown, we don't want to overwrite it with our own.
                        throw dirCopy.ThrownWin32Exception;
                    }
                    else
                    {
                        string msg = Resources.internalError;
                        msg = string.Format(Resources.errorMessageInternalErrorTemplate, msg);
                        throw new WELTETRAException(msg);
                    }
                }

                dirCopy.OnFileCopyStart -= this.OnFileCopyStartEvent;
                dirCopy.OnProgressUpdate -= this.OnFileCopyProgressEvent;

                if (this.ImportProgress != null)
                {
                    NextStepEventArgs args = new NextStepEventArgs(CurrentStep.Registering);
                    ImportProgress(this, args);
                }

                if (this.ProgressBarUpdateEvent != null)
                {
                    //Set progress bar to marquee style.
                    ProgressBarUpdateEventArgs args = new ProgressBarUpdateEventArgs(-1, ProgressBarStyle.Marquee);
                    ProgressBarUpdateEvent(this, args);
                }

                SimpleLog.WriteLog("Creating and registering driver package.", this.log);
                // Registering happens only after the copy succeeded, so the package source path
                // already holds the files.
                CreateDriverPackage(param, existingPackage);

                SimpleLog.WriteLog("Removing temp files.", this.log);
                //Remove temporary files used for import process.
                if (ImportProgress != null)
                {
                    NextStepEventArgs args = new NextStepEventArgs(CurrentStep.Cleanup);
                    ImportProgress(this, args);
                }

                // A failed cleanup is only logged; the import is still reported as successful.
                try
                {
                    IODirectoryHelper.Delete(target_temp_folder, true);
                }
                catch (Exception exp)
                {
                    SimpleLog.WriteLog("Warning, unable to cleanup temp folder:" + exp.ToString(), this.log);
                }
            }
            catch (Exception)
            {//General exception handler.
                SimpleLog.WriteLog("In WorkerThread - Exception thrown!", this.log);

                if (Directory.Exists(target_temp_folder))
                {
                    try
                    {
                        SimpleLog.WriteLog("Trying to clean up temp files.", this.log);
                        IODirectoryHelper.Delete(target_temp_folder, true);
                    }
                    catch (Exception exp)
                    {
                        SimpleLog.WriteLog("Warning, after error unable to cleanup temp folder:" + exp.ToString(), this.log);
                    }
                }

                //Throw exception again to inform caller.
                throw;
            }

             SimpleLog.WriteLog("Import process complete.", this.log);
        }

        /// <summary>
        /// Closes this form; the handler is not subscribed anywhere in the code here.
        /// </summary>
        private void OnSoftpaqSelectionDialogCloseEvent(object sender, EventArgs e)
        {
            //Since the softpack selection dialog is closing, close this also.
            base.Close();
        }

        /// <summary>
        /// DoWork handler; e.Argument is the softpaq path given to RunWorkerAsync in
        /// OnBeginDriverPackImport.
        /// </summary>
        private void BackgroundWorkEventHandler(object sender, DoWorkEventArgs e)
        {
            //Import command handled here.
            WorkerThread((string)e.Argument, e);
        }

        /// <summary>
        /// RunWorkerCompleted handler. The progress handlers are removed first so a later import
        /// does not update this dialog; the close handler is kept until the close event below has
        /// fired.
        /// </summary>
        private void OnBackgroundWorkEnd(object sender, RunWorkerCompletedEventArgs e)
        {
            //Stop listening to events.
            ImportProgress -= driverPackImportProgressDialog.NextStepUpdate;
            ProgressBarUpdateEvent -= driverPackImportProgressDialog.OnProgressBarUpdate;

            if (!e.Cancelled)
            {
                if (e.Error != null)
                {
                    //There was an exception that bubbled up to the background thread unhandled. Handle it gracefully.
                    string errorMessage = string.Empty;

                    // The type test is an exact match, so only these two exception types show
                    // their own message; any other type, subclasses included, shows the generic
                    // internal error text while the full exception goes to the log.
                    if (e.Error.GetType() == typeof(WELTETRAException) || 
                        e.Error.GetType() == typeof(SccmCommonException))
                    {
                        errorMessage = Resources.errorWhileProcessing + e.Error.Message;
                    }
                    else
                    {//show message with internal error appended.
                        errorMessage = Resources.internalError;
                        errorMessage = string.Format(Resources.errorMessageInternalErrorTemplate, errorMessage);
                    }

                    //Log error message here
                    SimpleLog.WriteLog("Error while processing:" + e.Error.ToString(), this.log);

                    KitUtilities.ShowErrorMessageBox(null, errorMessage);
                }
                else
                {
                    KitUtilities.ShowSuccessMessageBox(null, Resources.driverPackageSuccess);
                }
            }

            // Raising this event runs the progress dialog's close handler, which ends the
            // ShowDialog call in OnBeginDriverPackImport so that method can re-enable the buttons.
            if (driverPackImportProgressDialog != null && CloseImportDisplayDialogEvent != null)
            {
                CloseImportDisplayDialogEvent(this, new EventArgs());
            }
        }

        /// <summary>
        /// Runs on the UI thread from the Import click. The selection controls are disabled for the
        /// whole import, the worker is started, and ShowDialog blocks until the completion handler
        /// raises the close event; the controls are enabled again on both the normal and the error
        /// path.
        /// </summary>
        private void OnBeginDriverPackImport(object sender, BeginDriverPackImportEventArgs e)
        {
            try
            {
                //Disable buttons on source softpaq Selection Window.
                this.buttonBrowse.Enabled = false;
                this.buttonClose.Enabled = false;
                this.buttonImport.Enabled = false;
                this.textBoxPackagePath.Enabled = false;

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart(System.Reflection.MethodBase.GetCurrentMethod().Name), this.log);
                
                //Don't interfere with next processes.
                this.CloseImportDisplayDialogEvent = null;

                driverPackImportProgressDialog = new DriverPackImportProgressDialog();

                //Wire up events from dialogs.
                ImportProgress += new EventHandler<NextStepEventArgs>(driverPackImportProgressDialog.NextStepUpdate);
                ProgressBarUpdateEvent += new EventHandler<ProgressBarUpdateEventArgs>(driverPackImportProgressDialog.OnProgressBarUpdate);
                CloseImportDisplayDialogEvent += driverPackImportProgressDialog.CloseCommandDialogEvent;

                //Start thread going.
                backgroundImport.RunWorkerAsync(e.SourceSoftpaq);

                //Show dialog and process.
                DialogResult result = driverPackImportProgressDialog.ShowDialog();
            }
            catch (Exception exp)
            {
                //Stop listening to events.
                ImportProgress -= driverPackImportProgressDialog.NextStepUpdate;
                ProgressBarUpdateEvent -= driverPackImportProgressDialog.OnProgressBarUpdate;
                CloseImportDisplayDialogEvent -= driverPackImportProgressDialog.CloseCommandDialogEvent;

                string msg = Resources.errorWhileProcessing + exp.Message;

                SimpleLog.WriteLog("Exception while trying to start thread for driver pack import:" + exp.ToString(), this.log);

                MessageBox.Show(msg);

                //Log complete.
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd(System.Reflection.MethodBase.GetCurrentMethod().Name), this.log);

                //Enable buttons
                this.buttonBrowse.Enabled = true;
                this.buttonClose.Enabled = true;
                this.buttonImport.Enabled = true;
                this.textBoxPackagePath.Enabled = true;

                return;
            }

            //Enable buttons
            this.buttonBrowse.Enabled = true;
            this.buttonClose.Enabled = true;
            this.buttonImport.Enabled = true;
            this.textBoxPackagePath.Enabled = true;

            //Log complete.
            SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd(System.Reflection.MethodBase.GetCurrentMethod().Name), this.log);
        }

        #endregion

        #region Debug functions

        /// <summary>
        /// Shows every name and value in the connection's named value dictionary in a single
        /// message box.
        /// </summary>
        private void DebugButtonClick(object sender, EventArgs e)
        {
            string msg = string.Empty;
            
            foreach (KeyValuePair<string,object> kv in base.PageData.ConnectionManager.NamedValueDictionary)
            {
                msg += "Name:" + kv.Key + "Value:" + kv.Value + Environment.NewLine;
            }

            MessageBox.Show(msg);
        }
        #endregion

        /// <summary>
        /// The chosen file reaches the text box through openFileDialogSoftpaq_FileOk, not through
        /// the ShowDialog result.
        /// </summary>
        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            this.openFileDialogSoftpaq.Filter = Resources.softpaqOpenDialogFilter;
            this.openFileDialogSoftpaq.ShowDialog();
        }

        /// <summary>
        /// Does nothing unless BeginDriverPackImport has subscribers; the constructor always adds
        /// OnBeginDriverPackImport.
        /// </summary>
        private void buttonImport_Click(object sender, EventArgs e)
        {
            //Start the import.
            if (this.BeginDriverPackImport != null)
            {
                BeginDriverPackImportEventArgs args = new BeginDriverPackImportEventArgs(textBoxPackagePath.Text);
                BeginDriverPackImport(this, args);
            }
        }

        /// <summary>
        /// Click handler of buttonClose, as wired in InitializeComponent.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// FileOk handler: copies the selected path into the text box unless the event was already
        /// cancelled; the user may also type a path directly.
        /// </summary>
        private void openFileDialogSoftpaq_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }

            this.textBoxPackagePath.Text = openFileDialogSoftpaq.FileName;
        }
    }
}
