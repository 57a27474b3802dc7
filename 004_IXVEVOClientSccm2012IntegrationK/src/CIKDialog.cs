/*
 * Provides a base SCCM console dialog for importing a driver pack. On load it reads the connected
 * server name and site code, fills the two share text boxes with default UNC paths built from
 * them, and wires the browse buttons. Choosing a pack file starts a validation that unpacks it
 * into a temp folder and reads its information file, and only a readable information file enables
 * Import. The import runs on a BackgroundWorker whose WorkerThread and OnWorkerThreadEnd handlers
 * must be attached elsewhere before it starts. OnWorkerThreadEnd detaches them, reports errors,
 * refreshes console nodes on success, closes the progress dialog and re-enables controls through
 * SetUIControlsState.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IXVEVO.Client.Common;
using IXVEVO.Client.SccmCommon;
using IXVEVO.Client.Sccm2012.IntegrationKit.Properties;
using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.ManagementProvider;


namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    public partial class CIKDialog : SmsCustomDialog
    {

        #region Members initialized in constructor

        /// <summary>
        /// Closed and set to null by OnWorkerThreadEnd, so each import run needs a fresh progress
        /// dialog.
        /// </summary>
        protected ProgressDialog progressDialog;
        protected KitRegistryInfo kitRegInfo;
        protected SimpleLog log;
        /// <summary>
        /// Must be non-null when the background worker completes, because OnWorkerThreadEnd reads
        /// its Error, CurrentStep and CreatedFolderObject before clearing it.
        /// </summary>
        protected SccmWorker sccmWorker;
        protected BackgroundWorker backgroundWorker;

        protected TextBox textBoxDriverShare;
        protected TextBox textBoxDriverPackageShare;
        protected TextBox textBoxDriverPack;
        protected FolderBrowserDialog folderBrowserDialogShare;
        protected OpenFileDialog openFileDialog;

        protected Button buttonBrowseDriverShare;
        protected Button buttonBrowseDriverPackageShare;
        protected Button buttonBrowse;
        protected Button buttonImport;
        protected Label labelDriverPackInfo;
        protected Label labelDriverPackTitle;
        /// <summary>
        /// Used as the caption of every error box this class shows; it stays empty unless a derived
        /// class assigns it.
        /// </summary>
        protected string errorWindowTitle = String.Empty;

        #endregion

        #region Members initialized at load

        /// <summary>
        /// Filled in OnLoad from the connection's "ServerName" value and combined with siteCode to
        /// build the default share paths.
        /// </summary>
        protected string serverName;
        protected string siteCode;

        #endregion

        /// <summary>
        /// Only inserted into log lines, such as "Action {0} done." when the worker finishes.
        /// </summary>
        protected string sccmActionName;
       
        #region Constructor

        public CIKDialog()
        {
        }

        #endregion

        protected override void OnLoad(EventArgs e)
        {
            // The designer also runs OnLoad, so returning in DesignMode keeps it from touching
            // ConnectionManager and the unset controls.
            base.OnLoad(e);
            if(DesignMode)
            {
                return;
            }

            serverName = (string)ConnectionManager.NamedValueDictionary["ServerName"];
            siteCode = (string)ConnectionManager.NamedValueDictionary["ConnectedSiteCode"];

            // These calls need serverName and siteCode, so they must stay after the two lines
            // above.
            textBoxDriverPackageShare.Text = this.GetDefaultPathDriverPackageShare();
            textBoxDriverShare.Text = this.GetDefaultPathDriverShare();

            // Both share buttons use one handler, which tells them apart by comparing the sender.
            buttonBrowseDriverPackageShare.Click += new EventHandler(this.OnClickButtonBrowseNetworkShare);
            buttonBrowseDriverShare.Click += new EventHandler(this.OnClickButtonBrowseNetworkShare);
            buttonBrowse.Click += new EventHandler(this.OnClickButtonBrowse);

            // Import stays disabled until ValidateInputFile accepts a pack.
            buttonImport.Enabled = false;
        }

        /// <summary>
        /// The UI should only provide the server name and the remaining portion of the path is supposed to be retrieved from the DB.
        /// </summary>
        protected string GetDefaultPathDriverPackageShare()
        {
            // KitSccmData builds the whole UNC path from the server name and site code.
            return KitSccmData.FullUNCDriverPackageBasePath(this.serverName, this.siteCode);
        }

        /// <summary>
        /// The UI should only provide the server name and the remaining portion of the path is supposed to be retrieved from the DB.
        /// </summary>
        protected string GetDefaultPathDriverShare()
        {
            return KitSccmData.FullUNCDriverSourcePath(this.serverName, this.siteCode);
        }


        /// <summary>
        /// Called when a user clicks on the button "Browse". Opens up a "select folder" dialog aftwards. Uses UNCPathDialogSelectionHandler to help with the dialog.
        /// </summary>
        protected void OnClickButtonBrowseNetworkShare(Object sender, EventArgs e)
        {
            TextBox textBoxToUpdateUserDecision = null; // will contain the textbox to update or remain null if invalid
            UNCPathDialogSelectionHandler dialogHandler = new UNCPathDialogSelectionHandler();

            // The sender decides both the text box to update and the default path offered in the
            // folder dialog.
            if(sender == buttonBrowseDriverShare)
            {
                textBoxToUpdateUserDecision = textBoxDriverShare;
                dialogHandler.DefaultUNCPath = this.GetDefaultPathDriverShare();
            }
            else if(sender == buttonBrowseDriverPackageShare)
            {
                textBoxToUpdateUserDecision = textBoxDriverPackageShare;
                dialogHandler.DefaultUNCPath = this.GetDefaultPathDriverPackageShare();
            }
            // A sender that is neither share button leaves this null, and the handler then does
            // nothing.
            if(textBoxToUpdateUserDecision == null)
            {
                return;
            }

            // The dialog starts from the text already in the box, and the text box changes only
            // when the user confirms with OK.
            dialogHandler.TargetUNCPath = textBoxToUpdateUserDecision.Text;
            if(dialogHandler.BrowseForUNCFolder(this.folderBrowserDialogShare) == DialogResult.OK)
            {
                textBoxToUpdateUserDecision.Text = dialogHandler.TargetUNCPath;
            }
        }

        protected void OnClickButtonBrowse(Object sender, EventArgs e)
        {
            // If the user cancels, the text box and the Import button keep their state.
            if( this.openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK )
            {
                this.textBoxDriverPack.Text = this.openFileDialog.FileName;
                this.ValidateInputFile();
            }
            
        }

        /// <summary>
        /// Validates the input file 
        /// eg: Uncompress it and find the information file within it, validating it is the correct one
        /// </summary>
        private void ValidateInputFile()
        {
            string driverPackInputFilePath = null; InfoFileDriverPack driverPackInfoFile = null;

            try
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

                driverPackInputFilePath = textBoxDriverPack.Text.Trim();
                // A path that is empty after trimming returns before anything is unpacked or the
                // Import button changes.
                if(driverPackInputFilePath.Length == 0)
                {
                    return;
                }

                // Create a temp folder

                string tempFolder = KitUtilities.GenerateTargetTempFolder();
                // Disabled before checking, so a pack that was accepted earlier cannot stay
                // importable if this one fails.
                this.buttonImport.Enabled = false;

                FileInfo packInputFile = new FileInfo(driverPackInputFilePath);
                // Returns null when the pack's information file is not valid, and that case is
                // handled below.
                driverPackInfoFile = KitUtilities.ValidateDriverPackAndGetInfoFile(packInputFile, this.log, tempFolder);

                Cursor.Current = Cursors.Default;

                if(driverPackInfoFile == null)
                {
                    labelDriverPackInfo.Text = String.Empty;
                    MessageBox.Show(Resources.errorDriverPackInvalidInfoFile, Resources.genericError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // For example, title "Pack" and version "2.1" show "Pack [2.1]", and an empty
                // version shows just "Pack".
                if(driverPackInfoFile.Version.Length > 0)
                {
                    labelDriverPackInfo.Text = string.Format("{0} [{1}]", driverPackInfoFile.Title, driverPackInfoFile.Version);
                }
                else
                {
                    labelDriverPackInfo.Text = driverPackInfoFile.Title;
                }
                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("ValidateInputFile", "Valid information file with title={0}, version={1}", new object[] { driverPackInfoFile.Title, driverPackInfoFile.Version }), log);
                
                buttonImport.Enabled = true;
            }
            catch(Exception ex)
            {
                // The wait cursor set at the start is reset here, because an exception skips the
                // reset in the try block.
                if(Cursor.Current != Cursors.Default)
                {
                    Cursor.Current = Cursors.Default;
                }

                KitUtilities.DisplayNiceErrorMessageBox(ex, this.errorWindowTitle, null);
                SimpleLog.WriteErrorLog(FormatLogString.FormatErrorLine("ValidateInputFile", ex.Message), log);
            }
        }

        #region Import driver pack worker thread related 

        /// <summary>
        /// Empty here, so a derived class overrides it to do the actual import on the worker
        /// thread.
        /// </summary>
        protected virtual void WorkerThread(Object sender, DoWorkEventArgs e)
        {
        }

        protected void OnWorkerThreadEnd(Object sender, RunWorkerCompletedEventArgs e)
        {
            // Detaching both handlers stops them from firing twice when they are attached again
            // for the next run.
            backgroundWorker.DoWork -= new DoWorkEventHandler(this.WorkerThread);
            backgroundWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(this.OnWorkerThreadEnd);

            SimpleLog.WriteLog(String.Format("Action {0} done.", sccmActionName), log);
            SimpleLog.WriteDebugLog("Display result message.", log);
            // A cancelled run shows no message, but it still closes the progress dialog and
            // restores the controls below.
            if(!e.Cancelled)
            {
                // The worker's own exception comes first, and the error recorded by sccmWorker is
                // also written to the log.
                if(e.Error != null)
                {
                    KitUtilities.DisplayNiceErrorMessageBox(e.Error, this.errorWindowTitle, sccmWorker.CurrentStep, kitRegInfo.GetLogDirectoryTemp(), this.progressDialog);
                    SimpleLog.WriteLog(e.Error.ToString(), this.log);
                    if(sccmWorker.Error != null)
                    {
                        WriteExceptionToLog(sccmWorker.Error.ToString());
                    }
                }
                else if(sccmWorker.Error != null)
                {
                    KitUtilities.DisplayNiceErrorMessageBox(sccmWorker.Error, this.errorWindowTitle, sccmWorker.CurrentStep, kitRegInfo.GetLogDirectoryTemp(), this.progressDialog);
                    WriteExceptionToLog(sccmWorker.Error.ToString());
                }
                else
                {
                    // A created folder is added as a refresh object so that it shows up in the
                    // current console node.
                    if(sccmWorker.CreatedFolderObject != null)
                    {
                        this.AddRefreshResultObject(sccmWorker.CreatedFolderObject, PropertyDataUpdateAction.Add);
                        InvokeUpdateDelegate();
                    }

                    // hack to refresh the parent node, which will refresh the current node, because current node is not aware of new objects
                    // created under it - since the navigation pane (Package conversion wizard node) won't refresh if the new objects
                    // are only added in another UI node (Toasters node)
                    this.AddRefreshResultObject(null, PropertyDataUpdateAction.Add);
                    InvokeUpdateDelegate();

                    this.ShowSuccessMessage();
                }
            }

            // AllowClose is set first, then the progress dialog is closed and dropped.
            if(this.progressDialog != null)
            {
                this.progressDialog.AllowClose = true;
                this.progressDialog.Close();
                this.progressDialog = null;
            }
            // Cleared so that each import run needs a new worker instance.
            this.sccmWorker = null;

            // Called on every completion path, whether the run was cancelled, failed or succeeded.
            this.SetUIControlsState(true); // Enables  or restore the buttons on the dialog
        }

        #endregion

        /// <summary>
        /// Called only after a run with no error, and empty here, so a derived class supplies the
        /// message.
        /// </summary>
        protected virtual void ShowSuccessMessage()
        {

        }

        /// <summary>
        /// Reads sccmWorker.Error directly, so it is only called before sccmWorker is set to null
        /// in OnWorkerThreadEnd.
        /// </summary>
        private void WriteExceptionToLog(string exception)
        {
            SimpleLog.WriteLog(String.Format("Internal {0} exception:\r\n{1}", sccmActionName, sccmWorker.Error.ToString()), log);
        }

        #region SCCM related methods

        /// <summary>
        /// Hook for enabling or disabling the dialog's controls; OnWorkerThreadEnd calls it with
        /// true once a run ends.
        /// </summary>
        protected virtual void SetUIControlsState(bool enableControls)
        {
        }

        #endregion

        /// <summary>
        /// Sets the designer's client size of 574 by 495 pixels and the form name, with layout
        /// suspended while they change.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ClientSize = new System.Drawing.Size(574, 495);
            this.Name = "CIKDialog";
            this.ResumeLayout(false);
        }
    }
}
