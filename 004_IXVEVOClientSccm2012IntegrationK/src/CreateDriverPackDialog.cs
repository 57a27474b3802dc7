/*
 * Hosts a Configuration Manager console wizard that either builds or downloads driver packs, then
 * imports them. The wizard has four tab pages: Products, Driver, Software and Settings. On load it
 * reads the chosen workflow from CustomFormData into GlobalSettingsHelper, starts file logging and
 * builds one shared ProductDataModel, which all four page controls receive. Next and Back ask the
 * current page to validate, then move by the settings that WizardNavigationControl hands back. On
 * the Settings page, Next starts a BackgroundWorker that turns the model into ImportSettings and
 * runs an SccmWorker. When the worker completes, the status fields in those settings are adjusted,
 * a text summary is written to a temp file, and a status window is shown.
 */
using Microsoft.ConfigurationManagement.AdminConsole;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using IXVEVO.Logging.Serilog;
using Serilog;

using IXVEVO.Client.SccmCommon;
using IXVEVO.Client.Catalog;
using IXVEVO.Client.Common;
using IXVEVO.Client.CommonControls;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    public class CreateDriverPackDialog : SmsCustomDialog
    {
        #region Member variables
        /// <summary>
        /// Shared by every tab page control, so a selection made on one page is visible to the
        /// others and to ImportSettingAdapter.
        /// </summary>
        private ProductDataModel dataModel = null;
        /// <summary>
        /// Null until Next is first pressed on the product page with IsCollectionUpdated set;
        /// ApplyTabSetting and GenerateImportSettings read it after that.
        /// </summary>
        private WizardNavigationControl wizardNavigationControl;
        private SccmWorker sccmWorker;
        private OSDWorkflow workFlow = new OSDWorkflow();
        private int currentTabPageIndex;
        /// <summary>
        /// Maps the CustomFormData string the console passes in to a workflow;
        /// InitGlobalSettingsHelper looks up the value by exact key.
        /// </summary>
        private Dictionary<string, OSDWorkflow> WorkflowMap = new Dictionary<string, OSDWorkflow>() { { "Create and import IXVEVO Client Driver Pack", OSDWorkflow.CreateDriverPack }, { "Download and import IXVEVO Client Driver Packs", OSDWorkflow.DownloadAndImportDriverPack } };

        /// <summary>
        /// Set by SerilogInit and passed to the status window, so it can point at the run log.
        /// </summary>
        private string logFileSpec = string.Empty;
        private KitRegistryInfo kitRegInfo = new KitRegistryInfo();

        /// <summary>
        /// Written on the worker thread by WorkerThread and read afterwards by the completion
        /// handlers and the status window.
        /// </summary>
        private ImportSettings importSettings;
        /// <summary>
        /// Replaced with a fresh instance at the start of each import run, and set to null once it
        /// has been closed.
        /// </summary>
        ProgressDialog progressDialog = new ProgressDialog("");
        /// <summary>
        /// Localized action title chosen in OnLoad; it prefixes the start, done and failed log
        /// entries of a run.
        /// </summary>
        string sccmActionName = "";
        #endregion

        public CreateDriverPackDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The catalog provider is built for the workflow already stored in GlobalSettingsHelper,
        /// so this must run after InitGlobalSettingsHelper.
        /// </summary>
        private void InitDataModel()
        {
            var provider = new IXVEVO.Client.Catalog.Provider(IXVEVO.Client.Catalog.CatalogType.HPClientDriver, GlobalSettingsHelper.Workflow); 
            dataModel = new ProductDataModel(provider, true);
        }

        private void InitNavigationControls()
        {
            buttonBack.Text = IXVEVO.Client.Sccm2012.IntegrationKit.Properties.Resources.previousButtonText;
            buttonNext.Text = IXVEVO.Client.Sccm2012.IntegrationKit.Properties.Resources.nextButtonText;
            buttonClose.Text = IXVEVO.Client.Sccm2012.IntegrationKit.Properties.Resources.closeButtonText;
            // Back starts disabled and Next enabled, overriding the designer, where both buttons
            // start disabled.
            buttonBack.Enabled = false;
            buttonNext.Enabled = true;
        }

        /// <summary>
        /// The order matters. The workflow must be known before the title, the log file name and
        /// the data model are chosen, and the model must exist before the pages that take it are
        /// created.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            InitNavigationControls();

            InitGlobalSettingsHelper();
            if (GlobalSettingsHelper.Workflow == OSDWorkflow.CreateDriverPack)
            {
                sccmActionName = IXVEVO.Client.Sccm2012.IntegrationKit.Properties.CreateDriverPackStrings.createDriverPackTitle;
                Title = IXVEVO.Client.Sccm2012.IntegrationKit.Properties.CreateDriverPackStrings.createDriverPackTitle;
                SerilogInit("hpclient_CreateDriverPack.log");
            }
            else if (GlobalSettingsHelper.Workflow == OSDWorkflow.DownloadAndImportDriverPack)
            {
                sccmActionName = IXVEVO.Client.Sccm2012.IntegrationKit.Properties.DownloadImportDriverPackStrings.driverPackListDialogCaption;
                Title = IXVEVO.Client.Sccm2012.IntegrationKit.Properties.DownloadImportDriverPackStrings.driverPackListDialogCaption;
                SerilogInit("hpclient_DownloadImportDriverPack.log");
            }
            InitDataModel();
            // The pages are added in the order product, driver, software, settings, so their tab
            // indices follow that order; the NavigationIndex casts in the navigation handlers
            // depend on this.
            CreateTabControls();
        }

        private void CreateTabControls()
        {
            CreateProductTabControl();
            CreateDriverTabControl();
            CreateSoftwareTabControl();
            CreateSettingTabControl();
        }

        private void InitGlobalSettingsHelper()
        {
            GlobalSettingsHelper.ConnectionManager = ConnectionManager;
            var formDataStr = this.CustomFormData;
            // Throws KeyNotFoundException if CustomFormData is not one of the two WorkflowMap
            // keys, so the dialog only opens for those two actions.
            this.workFlow = this.WorkflowMap[formDataStr];
            GlobalSettingsHelper.Workflow = this.workFlow;
        }

        private void CreateProductTabControl()
        {
            var productUserControl = new ProductUserControl(dataModel);
            var p = new TabPage();
            p.Controls.Add(productUserControl);
            this.wizardPages.Controls.Add(p);
            p.Location = new System.Drawing.Point(4, 22);
            p.Name = "productPage";
            p.Padding = new System.Windows.Forms.Padding(3);
            p.Size = new System.Drawing.Size(756, 519);
            p.TabIndex = 1;
            p.Text = "Products";
            p.UseVisualStyleBackColor = true;
        }
        private void CreateDriverTabControl()
        {
            var driverUserControl = new DriverUserControl(dataModel);
            var d = new TabPage();
            d.Controls.Add(driverUserControl);
            this.wizardPages.Controls.Add(d);
            d.Location = new System.Drawing.Point(4, 22);
            d.Name = "driverPage";
            d.Padding = new System.Windows.Forms.Padding(3);
            d.Size = new System.Drawing.Size(756, 519);
            d.TabIndex = 1;
            d.Text = "Driver";
            d.UseVisualStyleBackColor = true;
        }

        private void CreateSoftwareTabControl()
        {
            var softwareUserControl = new SoftwareUserControl(dataModel);
            var s = new TabPage();
            s.Controls.Add(softwareUserControl);
            this.wizardPages.Controls.Add(s);
            s.Location = new System.Drawing.Point(4, 22);
            s.Name = "softwarePage";
            s.Padding = new System.Windows.Forms.Padding(3);
            s.Size = new System.Drawing.Size(756, 519);
            s.TabIndex = 2;
            s.Text = "Software";
            s.UseVisualStyleBackColor = true;
        }

        private void CreateSettingTabControl()
        {
            // importSettings is passed as its value at construction time; the field is not
            // reassigned until the worker thread runs.
            var settingUserControl = new SettingUserControl(dataModel, this.importSettings);
            var s = new TabPage();
            s.Controls.Add(settingUserControl);
            this.wizardPages.Controls.Add(s);
            s.Location = new System.Drawing.Point(4, 22);
            s.Name = "settingPage";
            s.Padding = new System.Windows.Forms.Padding(3);
            s.Size = new System.Drawing.Size(756, 519);
            s.TabIndex = 2;
            s.Text = "Settings";
            s.UseVisualStyleBackColor = true;
        }

        /// <summary>
        /// Builds the key/value configuration LogInit.CreateLogger expects. The level is Debug when
        /// the registry debug flag is set, otherwise Information.
        /// </summary>
        private void SerilogInit(string fileName)
        {
            string errorMsg = "";
            logFileSpec = kitRegInfo.GetLogFilePath(fileName, out errorMsg);
            // When the registry lookup reports an error, no logger is created. logFileSpec still
            // keeps whatever path came back.
            if (errorMsg.Length > 0) return;
            var dictSettings = new System.Collections.Specialized.NameValueCollection
                {
                    { "logging:filePath", logFileSpec },
                    { "logging:destination", "Files" },
                    { "logging:level", (kitRegInfo.GetDebugLogValueBool()) ? "Debug" : "Information" },
                };

            LogInit.CreateLogger(dictSettings);
        }

        /// <summary>
        /// Next handler: lets the current page veto the move, refreshes the navigation plan when
        /// the product selection changed, and on the settings page starts the import instead of
        /// moving.
        /// </summary>
        private void buttonNext_Click(object sender, EventArgs e)
        {
            currentTabPageIndex = wizardPages.SelectedIndex;

            if (currentTabPageIndex != -1)
            {
                ITabPageNavigationNotifier currentTabPageControl = wizardPages.GetControl(currentTabPageIndex).Controls[0] as ITabPageNavigationNotifier;

                if (currentTabPageControl != null)
                {
                    string eventName = "Next";
                    // A page returning false keeps the wizard on the current tab, for example when
                    // its input is incomplete.
                    if (!currentTabPageControl.PostValidate(wizardPages.SelectedIndex, eventName))
                    {
                        return;
                    }
                }
            }

            if (wizardPages.SelectedIndex == (int)NavigationIndex.ProductPage)
            {
                // The navigation plan is rebuilt only when the product collection changed since
                // the last time, so returning to the product page without edits keeps the existing
                // plan.
                if (dataModel.IsCollectionUpdated)
                {
                    var productsCount = dataModel.GetProductCount();

                    wizardNavigationControl = new WizardNavigationControl(workFlow);
                    wizardNavigationControl.InitTabSettings(productsCount);

                    // Cleared so the next pass through the product page reuses this plan unless
                    // the selection changes again.
                    dataModel.IsCollectionUpdated = false;
                }
            }
            else if(wizardPages.SelectedIndex == (int)NavigationIndex.ImportSettingsPage)
            {
                // On the last page, Next acts as the Import button (see
                // wizardPages_SelectedIndexChanged); the early return keeps the wizard on this tab
                // while the worker runs.
                DownloadAndImportDriver();
                return;
            }
            ApplyTabSetting();
        }
        /// <summary>
        /// Asks WizardNavigationControl for the next or previous page setting. Item1 is the tab
        /// index and Item2 is the setting passed to that page's control. The target control is set
        /// up before SelectedIndex changes, so the page is ready when it becomes visible.
        /// </summary>
        private void ApplyTabSetting(bool bNavigateForward = true)
        {
            var tabPageSetting = (true == bNavigateForward) ? wizardNavigationControl.GetNextPageSetting() : wizardNavigationControl.GetPreviousPageSetting();
            switch ((NavigationIndex)tabPageSetting.Item1)
            {
                // Driver Page
                case NavigationIndex.DriverPage:
                    {
                        // Controls.Find searches the whole control tree by Name; indexing
                        // searched[0] assumes the named control exists.
                        var searched = wizardPages.Controls.Find("DriverUserControl", true);
                        (searched[0] as DriverUserControl).Applysetting(tabPageSetting.Item2);

                        var tabPageNavigationNotifier = searched[0] as ITabPageNavigationNotifier;
                        if (tabPageNavigationNotifier != null)
                        {
                            tabPageNavigationNotifier.PreInitialise((int)tabPageSetting.Item1);
                        }

                        break;
                    }

                // Software Page
                case NavigationIndex.SoftwarePage:
                    {
                        var searched = wizardPages.Controls.Find("SoftwareUserControl", true);
                        (searched[0] as SoftwareUserControl).Applysetting(tabPageSetting.Item2);
                        var tabPageNavigationNotifier = searched[0] as ITabPageNavigationNotifier;
                        if (tabPageNavigationNotifier != null)
                        {
                            tabPageNavigationNotifier.PreInitialise((int)tabPageSetting.Item1);
                        }

                        break;
                    }

                // Setting Page
                case NavigationIndex.ImportSettingsPage:
                    {
                        var searched = wizardPages.Controls.Find("SettingUserControl", true);
                        (searched[0] as SettingUserControl).Applysetting(tabPageSetting.Item2);
                        var tabPageNavigationNotifier = searched[0] as ITabPageNavigationNotifier;
                        if (tabPageNavigationNotifier != null)
                        {
                            tabPageNavigationNotifier.PreInitialise((int)tabPageSetting.Item1);
                        }

                        break;
                    }

                // A target such as the product page needs no setup; the tab is simply selected
                // below.
                default: { } break;
            }

            // Changing SelectedIndex raises SelectedIndexChanged, which updates the Back button
            // and the Next caption for the new page.
            wizardPages.SelectedIndex = tabPageSetting.Item1;

        }

        /// <summary>
        /// Back handler: the page is told it is being left, but unlike Next its PostValidate result
        /// is ignored, so Back always moves.
        /// </summary>
        private void buttonBack_Click(object sender, EventArgs e)
        {
            currentTabPageIndex = wizardPages.SelectedIndex;

            if (currentTabPageIndex != -1)
            {
                ITabPageNavigationNotifier currentTabPageControl = wizardPages.GetControl(currentTabPageIndex).Controls[0] as ITabPageNavigationNotifier;
                string eventName = "Back";

                if (currentTabPageControl != null)
                {
                    currentTabPageControl.PostValidate(wizardPages.SelectedIndex, eventName);
                }
            }

            ApplyTabSetting(false);
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Applies tab page navigation setting depending on the current tab index.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event data.</param>
        private void wizardPages_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch ((NavigationIndex)wizardPages.SelectedIndex)
            {
                case NavigationIndex.ProductPage:
                    {
                        buttonBack.Enabled = false;
                        break;
                    }

                case NavigationIndex.DriverPage:
                    {
                        buttonBack.Enabled = true;
                        break;
                    }

                case NavigationIndex.SoftwarePage:
                    {
                        buttonBack.Enabled = true;
                        buttonNext.Text = IXVEVO.Client.Sccm2012.IntegrationKit.Properties.Resources.nextButtonText;
                        break;
                    }

                case NavigationIndex.ImportSettingsPage:
                    {
                        buttonBack.Enabled = true;
                        // On the settings page the Next caption changes to the import text,
                        // matching buttonNext_Click starting the import from this page.
                        buttonNext.Text = IXVEVO.Client.Sccm2012.IntegrationKit.Properties.Resources.importButtonText;
                        break;
                    }

                default:
                    break;
            }
        }

        /// <summary>
        /// Wires the worker events, titles the progress dialog for the workflow and starts the
        /// background run. The dialog is shown modeless only after the worker has started. If setup
        /// throws, an error box appears and no progress dialog is shown.
        /// </summary>
        private void DownloadAndImportDriver()
        {
            try
            {
                Log.Information(sccmActionName);
                progressDialog = new ProgressDialog("");
                // Handlers are added for each run and removed in OnWorkerThreadEnd, so repeated
                // imports do not stack duplicate handlers.
                backgroundWorkerDownloadImportDriver.DoWork += new DoWorkEventHandler(WorkerThread);
                backgroundWorkerDownloadImportDriver.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnWorkerThreadEnd);
                if (GlobalSettingsHelper.Workflow == OSDWorkflow.DownloadAndImportDriverPack)
                {
                    progressDialog.Text = IXVEVO.Client.Sccm2012.IntegrationKit.Properties
                        .DownloadImportDriverPackStrings.downloadImportDriverPackTitle;
                }
                else
                {
                    progressDialog.Text = IXVEVO.Client.Sccm2012.IntegrationKit.Properties
                        .CreateDriverPackStrings.createDriverPackTitle;
                }

                backgroundWorkerDownloadImportDriver.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(IXVEVO.Client.Sccm2012.IntegrationKit.Properties.Resources.errorImportingDrivers, ex.Message), IXVEVO.Client.Sccm2012.IntegrationKit.Properties.Resources.genericError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            progressDialog.Show(this);

        }

        /// <summary>
        /// Runs on a thread-pool thread via DoWork. Any exception thrown here reaches
        /// OnWorkerThreadEnd as e.Error rather than propagating.
        /// </summary>
        private void WorkerThread(object sender, DoWorkEventArgs e)
        {
            // Generate import setting
            importSettings = GenerateImportSettings();

            // Get Sccm worker
            if (GlobalSettingsHelper.Workflow == OSDWorkflow.DownloadAndImportDriverPack)
            {
                // The download workflow gets a DownloadImportDriverPack worker; any other workflow
                // gets CreateDriverPack, which also takes the console connection.
                sccmWorker =
                    new DownloadImportDriverPack(progressDialog, this, e, importSettings);
            }
            else
            {
                sccmWorker = new CreateDriverPack(ConnectionManager, progressDialog,
                    this, e, importSettings);
            }

            // The connection is assigned on the base-class property for either worker type before
            // DoWork is called.
            sccmWorker.SccmServerConnection = ConnectionManager;
            // Download driver pack and import to Sccm
            sccmWorker.DoWork();
        }

        /// <summary>
        /// Converts the current model selections and the navigation plan into the ImportSettings
        /// the workers and the task-sequence check consume.
        /// </summary>
        private ImportSettings GenerateImportSettings()
        {
            // Generate import setting
            var importSettingAdapter = new ImportSettingAdapter(dataModel, wizardNavigationControl);
            return importSettingAdapter.GetImportSettings();
        }
        #region ValidateExistingTaskSequence
        /// <summary>
        /// Returns true when the task sequence would overwrite nothing, or when the user confirms
        /// with Yes. Otherwise it returns false. The warning lists at most ten driver packs and ten
        /// software packs; if an eleventh marked item exists in a list, a single "..." line is
        /// added instead. Example: 12 marked driver configs show ten names, then "...".
        /// </summary>
        public bool ValidateExistingTaskSequence(string tsId, string tsName)
        {
            // When no ProductUserControl is found, driver packs are treated as software packs.
            bool driverPackAsSoftpaq = ProductUserControl == null || ProductUserControl.CreateDriverPackAsSoftwarePack;
            IXVEVO.Client.Sccm2012.IntegrationKit.CreateTaskSequence.TaskSequenceWorker worker =
                new IXVEVO.Client.Sccm2012.IntegrationKit.CreateTaskSequence.TaskSequenceWorker(this.ConnectionManager, driverPackAsSoftpaq);
            ImportSettings importSettings = GenerateImportSettings();
            int overwrittenDriverCount; // Number of driver packages overwritten in workflow
            int overwrittenSoftwareCount; // Number of software packages overwritten in workflow
            // The worker also reports overwrite counts by category and sets WillBeOverwritten on
            // the configs walked below; only categories with a count above zero get a section.
            int existingTaskSequence = worker.ValidateExistingTaskSequence(tsId, importSettings, out overwrittenDriverCount, out overwrittenSoftwareCount);
            if (existingTaskSequence > 0)
            {
                StringBuilder msg = new StringBuilder();
                msg.Append("One or more driver or software packs in the selected Task Sequence (" + tsName + ") will be overwritten. " +
                    "Click Yes to continue or No to cancel.");
                int k = 0;
                if (overwrittenDriverCount > 0)
                {
                    msg.Append("\n\nDriver pack(s) that will be overwritten:");
                    foreach (DriverConfig driverConfig in importSettings.DriverConfigs)
                    {
                        if (driverConfig.WillBeOverwritten)
                        {
                            if (k >= 10)
                            {
                                msg.Append("\n...");
                                break;
                            }
                            string driverPackageName = driverConfig.DriverPackageName;
                            // Falls back from the package name to the first driver's CvaTitle,
                            // then to its Name; DriverList[0] assumes a marked config has at least
                            // one driver.
                            if (driverPackageName == null)
                            {
                                driverPackageName = driverConfig.DriverList[0].CvaTitle;
                            }
                            if (driverPackageName == null)
                            {
                                driverPackageName = driverConfig.DriverList[0].Name;
                            }
                            msg.AppendFormat("\n{0}", driverPackageName);
                            k++;
                        }
                    }
                }
                // The counter is reset so the software section gets its own limit of ten.
                k = 0;
                if (overwrittenSoftwareCount > 0)
                {
                    msg.Append("\n\nSoftware pack(s) that will be overwritten:");
                    foreach (SoftwareConfig softwareConfig in importSettings.SoftwareConfigs)
                    {
                        if (softwareConfig.WillBeOverwritten)
                        {
                            if (k >= 10)
                            {
                                msg.Append("\n...");
                                break;
                            }
                            msg.AppendFormat("\n{0}", softwareConfig.SoftwarePackageName);
                            k++;
                        }
                    }
                }
                return (MessageBox.Show(msg.ToString(), IXVEVO.Client.Sccm2012.IntegrationKit.Properties.Resources.genericWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes);
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Runs after the worker finishes, whether or not it failed. It unhooks the handlers, and
        /// on failure closes the progress dialog and reports e.Error.Message. On success it builds
        /// the final report.
        /// </summary>
        protected void OnWorkerThreadEnd(object sender, RunWorkerCompletedEventArgs e)
        {
            backgroundWorkerDownloadImportDriver.DoWork -= new DoWorkEventHandler(WorkerThread);
            backgroundWorkerDownloadImportDriver.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnWorkerThreadEnd);
            Log.Information(string.Format("Action {0} done.", sccmActionName));
            if (e.Error != null)
            {
                Log.Error(e.Error, string.Format("Action {0} failed.", sccmActionName));
                if (progressDialog != null)
                {
                    // AllowClose is set before Close, so the progress dialog can be closed from
                    // code.
                    progressDialog.AllowClose = true;
                    progressDialog.Close();
                    progressDialog = null;
                }
                MessageBox.Show(string.Format(IXVEVO.Client.Sccm2012.IntegrationKit.Properties.Resources.errorImportingDrivers, e.Error.Message), IXVEVO.Client.Sccm2012.IntegrationKit.Properties.Resources.genericError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                sccmWorker = null;
                return;
            }
            ShowFinalReport();
            sccmWorker = null;
        }

        /// <summary>
        /// Builds the summary first, because GetStatusSummary adjusts the status fields in
        /// importSettings that the status window shows afterwards.
        /// </summary>
        private void ShowFinalReport()
        {
            string resultMessage = GetStatusSummary();
            Log.Information(resultMessage);
            Log.Debug("Close the progress dialog.");

            if (progressDialog != null)
            {
                progressDialog.AllowClose = true;
                progressDialog.Close();
                progressDialog = null;
            }

            Log.Debug("Display download and import result dialog.");
            var tempSummaryFileSpec = SaveToSummaryFile(resultMessage);
            ImportDriverPackStatus importDriverPackStatusUI = new ImportDriverPackStatus(importSettings, tempSummaryFileSpec, logFileSpec);
            importDriverPackStatusUI.Show(this);
            sccmWorker = null;
        }

        private string SaveToSummaryFile(string message)
        {
            // The sortable "s" pattern, yyyy-MM-ddTHH:mm:ss, loses its colons and dashes here,
            // giving yyyyMMddTHHmmss, so the timestamp is safe in a file name and each run gets
            // its own summary file.
            var tm = DateTime.Now.ToString("s").Replace(":", "").Replace("/", "").Replace("-", "");
            string logFileName = "";
            if (GlobalSettingsHelper.Workflow == OSDWorkflow.CreateDriverPack)
            {
                logFileName = "hpclient_CreateDriverPackSummary." + tm + ".log";
            }
            else if (GlobalSettingsHelper.Workflow == OSDWorkflow.DownloadAndImportDriverPack)
            {
                logFileName = "hpclient_DownloadImportDriverPackSummary." + tm + ".log";
            }

            // A new KitRegistryInfo supplies the temp log directory; File.WriteAllText creates the
            // file or replaces an existing one.
            logFileName = Path.Combine(new KitRegistryInfo().GetLogDirectoryTemp(), logFileName);
            File.WriteAllText(logFileName, message);
            return logFileName;
        }

        /// <summary>
        /// Walks DriverConfigs by index and pairs each one with SoftwareConfigs at the same index,
        /// so SoftwareConfigs must hold at least as many entries. Besides building the text, it
        /// rewrites the status fields. A config that is switched off or empty becomes Skip, and a
        /// pack reported as Success is downgraded to Failed when any of its items failed. A
        /// platform counts as successful only when both its driver and software status are Success
        /// or Skip.
        /// </summary>
        private string GetStatusSummary()
        {
            uint successPlatformCount = 0;
            StringBuilder strBuilder = new StringBuilder("Summary - ");
            strBuilder.Append(this.CustomFormData);
            strBuilder.Append("\r\n");
            strBuilder.Append($"\t\t\t--------***---------OS NAME:{importSettings.OperatingSystemObj.Name}-----------***------\r\n");
            // Iterate each driver config
            int totalPlatformCount = importSettings.DriverConfigs.Count;
            for (int i = 0; i < totalPlatformCount; i++)
            {
                DriverConfig driverConfig = importSettings.DriverConfigs[i];
                strBuilder.Append(string.Format("{0}--------------------PLATFORM NAME:{1}--------------------\r\n", "\t\t\t", driverConfig.platform.Name));
                // A platform is skipped when creation is switched off or when there are no
                // drivers, so an empty list never reads as a failed pack.
                if (!driverConfig.DoCreateDriverpaq || driverConfig.DriverList.Count == 0)
                {
                    strBuilder.Append("DRIVER PACKAGE:\r\nThe platform is skipped to create the Driver Package as per the configuration\r\n");
                    driverConfig.DriverImportStatus = DownloadImportStatus.Skip;
                }
                else
                {
                    if (driverConfig.DriverPackageName != null)
                    {
                        strBuilder.Append(string.Format("DRIVER PACKAGE:  {0}({1}): \r\n", driverConfig.DriverPackageName, driverConfig.DriverPackageVersion));
                    }
                    else
                    {
                        strBuilder.Append("DRIVER PACKAGE:\r\n");
                    }
                    strBuilder.Append(GetStatusSummary(driverConfig.DriverList));
                    DownloadImportStatus downloadImportStatusItem;
                    // GetStatusStatistics reports Failed through the out value when at least one
                    // item is in a failed state, even if the pack itself was created.
                    strBuilder.Append(GetStatusStatistics(driverConfig.DriverList, out downloadImportStatusItem));
                    if (driverConfig.DriverImportStatus == DownloadImportStatus.Success)
                    {
                        strBuilder.Append("Successfully created the driverpack!");
                        if (downloadImportStatusItem != DownloadImportStatus.Success)
                        {
                            // Some individual driver import failed.
                            driverConfig.DriverImportStatus = DownloadImportStatus.Failed;
                        }
                    }
                    else
                    {
                        strBuilder.Append("Failed to create the driverpack");
                    }
                    strBuilder.Append("\r\n");
                }

                var softwareConfig = importSettings.SoftwareConfigs[i];
                // Iterate each software config
                if (!softwareConfig.DoCreateSoftpaq || softwareConfig.SoftwareList.Count == 0)
                {
                    strBuilder.Append("SOFTWARE PACKAGE:\r\nThe platform is skipped to create Software Package as per the configuration\r\n");
                    softwareConfig.SoftwareImportStatus = DownloadImportStatus.Skip;
                }
                else
                {
                    // Unlike the driver branch, the software header always includes the package
                    // name and version.
                    strBuilder.Append(string.Format("SOFTWARE PACKAGE:  {0}({1}): \r\n", softwareConfig.SoftwarePackageName, softwareConfig.SoftwarePackageVersion));
                    strBuilder.Append(GetStatusSummary(softwareConfig.SoftwareList));
                    DownloadImportStatus downloadImportStatusItem;
                    strBuilder.Append(GetStatusStatistics(softwareConfig.SoftwareList, out downloadImportStatusItem));
                    if (softwareConfig.SoftwareImportStatus == DownloadImportStatus.Success)
                    {
                        strBuilder.Append("Successfully created the softwarepack!");
                        if (downloadImportStatusItem != DownloadImportStatus.Success)
                        {
                            softwareConfig.SoftwareImportStatus = DownloadImportStatus.Failed;
                        }
                    }
                    else
                    {
                        strBuilder.Append("Failed to create the softwarepack!");
                    }
                    strBuilder.Append("\r\n");
                }

                // Example: driver Success with software Skip counts the platform; driver Success
                // with software downgraded to Failed does not.
                if (driverConfig.DriverImportStatus == DownloadImportStatus.Success || driverConfig.DriverImportStatus == DownloadImportStatus.Skip)
                {
                    if (softwareConfig.SoftwareImportStatus == DownloadImportStatus.Success || softwareConfig.SoftwareImportStatus == DownloadImportStatus.Skip)
                    {
                        successPlatformCount++;
                    }
                }
                strBuilder.Append("\r\n");
            }

            strBuilder.Append("--------------------Final Summary--------------------\r\n");
            // Aggregate
            if (totalPlatformCount > 0)
            {
                
                strBuilder.Append(string.Format(IXVEVO.Client.Sccm2012.IntegrationKit.Properties.DownloadImportDriverPackStrings.successDriverPackImportMultiple, successPlatformCount, totalPlatformCount));
            }

            return strBuilder.ToString();
        }

        /// <summary>
        /// Writes one line per item chosen by its Status; the known failure cases add the item's
        /// errors, joined with CRLF.
        /// </summary>
        private string GetStatusSummary(List<SoftpaqObject> DriverList)
        {
            StringBuilder strBuilder = new StringBuilder();
            foreach (var driver in DriverList)
            {
                switch (driver.Status)
                {
                    case DownloadImportStatus.Success:
                        {
                            strBuilder.Append(string.Format("Successfully downloaded and imported the SoftPaq: {0}.\r\n", driver.Name)); break;
                        }
                    case DownloadImportStatus.DownloadFailed:
                        {
                            strBuilder.Append(string.Format("Failed to download the SoftPaq: {0}.\r\n Error: {1}\r\n", driver.Name, driver.Errors.GetAllStrings("\r\n"))); break;
                        }
                    case DownloadImportStatus.ImportFailed:
                        {
                            strBuilder.Append(string.Format("Failed to import the SoftPaq: {0}.\r\n Error:{1}\r\n", driver.Name, driver.Errors.GetAllStrings("\r\n"))); break;
                        }
                    case DownloadImportStatus.ExtractFailed:
                        {
                            strBuilder.Append(string.Format("Failed to extract the SoftPaq: {0}.\r\n Error:{1}\r\n", driver.Name, driver.Errors.GetAllStrings("\r\n"))); break;
                        }
                    case DownloadImportStatus.Skip:
                        {
                            strBuilder.Append(string.Format("Skipped the SoftPaq: {0}.\r\n", driver.Name)); break;
                        }
                    case DownloadImportStatus.Pending:
                        {
                            strBuilder.Append(string.Format("SoftPaq {0} not yet processed.\r\n", driver.Name)); break;
                        }
                    case DownloadImportStatus.NonHPSoftPaqFailed:
                        {
                            strBuilder.Append(string.Format("Not a IXVEVO signed SoftPaq: {0}.\r\n Error:{1}\r\n", driver.Name, driver.Errors.GetAllStrings("\r\n"))); break;
                        }

                    default:
                        {
                            strBuilder.Append(string.Format("Failed processing the SoftPaq: {0}.\r\n Error:{1}\r\n", driver.Name, driver.Errors)); break;
                        }
                }
            }
            return strBuilder.ToString();
        }

        /// <summary>
        /// Counts items into skipped (Skip or Pending), succeeded and failed buckets. The
        /// denominator excludes the skipped ones. Example: 2 Success, 1 ImportFailed, 1 Skip and 1
        /// Pending give total 3, a success line for 2 of 3 and a failure line for 1 of 3. The out
        /// status is Failed because of the one failure. A status outside all three buckets still
        /// counts in the total.
        /// </summary>
        private string GetStatusStatistics(List<SoftpaqObject> DriverList, out DownloadImportStatus downloadImportStatus)
        {
            StringBuilder strBuilder = new StringBuilder();
            downloadImportStatus= DownloadImportStatus.Success;
            var skipCount = DriverList.Count(x => x.Status == DownloadImportStatus.Skip || x.Status == DownloadImportStatus.Pending);
            var successCount = DriverList.Count(x => x.Status == DownloadImportStatus.Success);
            var failedCount = DriverList.Count(x => x.Status == DownloadImportStatus.DownloadFailed ||
            x.Status == DownloadImportStatus.NonHPSoftPaqFailed ||
            x.Status == DownloadImportStatus.MissingRequirementsFailed ||
            x.Status == DownloadImportStatus.ImportFailed ||
            x.Status == DownloadImportStatus.ValidationFailed ||
            x.Status == DownloadImportStatus.ExtractFailed ||
            x.Status == DownloadImportStatus.ApplicabilityCheckFailed ||
            x.Status == DownloadImportStatus.PreInstallFailed ||
            x.Status == DownloadImportStatus.PostInstallFailed ||
            x.Status == DownloadImportStatus.RepackageFailed);
            int total = DriverList.Count - skipCount;
            // With no successes the success line is omitted; with no failures the failure line is
            // omitted and the out status stays Success.
            if (successCount > 0)
            {
                strBuilder.Append(string.Format(IXVEVO.Client.Sccm2012.IntegrationKit.Properties.DownloadImportDriverPackStrings.successDriverPackImportMultiple, successCount, total));
            }
            if (failedCount > 0)
            {
                strBuilder.Append("\r\n");
                downloadImportStatus= DownloadImportStatus.Failed;
                strBuilder.Append(string.Format(IXVEVO.Client.Sccm2012.IntegrationKit.Properties.DownloadImportDriverPackStrings.failedDriverPackImportMultiple, failedCount, total));
            }
            strBuilder.Append("\r\n");
            return strBuilder.ToString();
        }

        /// <summary>
        /// Searches the page tree by Name on each access and returns null when no such control
        /// exists.
        /// </summary>
        public ProductUserControl ProductUserControl
        {
            get
            {
                var searched = this.wizardPages.Controls.Find("ProductUserControl", true);
                if (searched.Length == 0)
                {
                    return null;
                }
                else
                {
                    return searched[0] as ProductUserControl;
                }
            }
        }

        /// <summary>
        /// Checks if the next tab of the tab control can be navigated or not. Sets the button next Enabled and Disable value accordingly.
        /// </summary>
        /// <value>True if the Next Button of the Form is to be Enabled and tab navigation is permitted, otherwise False.</value>
        public bool CanNavigateNext
        {
            get
            {
                // False while the button is missing or disabled.
                return ((buttonNext != null) && (buttonNext.Enabled == true));
            }
            set
            {
                if (buttonNext != null)
                {
                    // Goes through EnableControl, so page controls or worker code can toggle Next
                    // from a non-UI thread.
                    EnableControl(buttonNext, value);
                }
            }
        }

        /// <summary>
        /// Checks if the previous tab of the tab control can be navigated or not. Sets the button back Enabled and Disable value accordingly.
        /// </summary>
        /// <value>True if the Back Button of the Form is to be Enabled and tab navigation is permitted, otherwise False.</value>
        public bool CanNavigateBack
        {
            get
            {
                return ((buttonBack != null) && (buttonBack.Enabled == true));
            }
            set
            {
                if (buttonBack != null)
                {
                    EnableControl(buttonBack, value);
                }
            }
        }

        /// <summary>
        /// Enables or disables controls across threads.
        /// </summary>
        /// <param name="control">User control.</param>
        /// <param name="enable">True if user control is enabled, otherwise False. </param>
        public static void EnableControl(Control control, bool enable = true)
        {
            // A control created on the UI thread must be changed on that thread, so calls from
            // other threads are marshalled with a blocking Invoke.
            if (control.InvokeRequired)
            {
                control.Invoke(new MethodInvoker(delegate () { control.Enabled = enable; }));
            }
            else
            {
                control.Enabled = enable;
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Disposes the designer component container when disposing is true, then lets the base
        /// dialog clean up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the wizard pages fill the top, and a bottom-docked table holds Back,
        /// Next and Close. Both Back and Next start disabled until InitNavigationControls runs in
        /// OnLoad, and the Load and SelectedIndexChanged handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateDriverPackDialog));
            this.wizardPages = new IXVEVO.Client.CommonControls.WizardPages();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.buttonBack = new System.Windows.Forms.Button();
            this.backgroundWorkerDownloadImportDriver = new System.ComponentModel.BackgroundWorker();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // wizardPages
            // 
            this.wizardPages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.wizardPages.Location = new System.Drawing.Point(1, 1);
            this.wizardPages.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.wizardPages.Name = "wizardPages";
            this.wizardPages.SelectedIndex = 0;
            this.wizardPages.Size = new System.Drawing.Size(1018, 671);
            this.wizardPages.TabIndex = 1;
            this.wizardPages.SelectedIndexChanged += new System.EventHandler(this.wizardPages_SelectedIndexChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 580);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(763, 51);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel3.ColumnCount = 3;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 13F));
            this.tableLayoutPanel3.Controls.Add(this.buttonClose, 2, 0);
            this.tableLayoutPanel3.Controls.Add(this.buttonNext, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.buttonBack, 0, 0);
            this.tableLayoutPanel3.Location = new System.Drawing.Point(421, 2);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(307, 32);
            this.tableLayoutPanel3.TabIndex = 3;
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new System.Drawing.Point(199, 3);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(92, 25);
            this.buttonClose.TabIndex = 4;
            this.buttonClose.Text = "close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // buttonNext
            // 
            this.buttonNext.Enabled = false;
            this.buttonNext.Location = new System.Drawing.Point(101, 3);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(92, 25);
            this.buttonNext.TabIndex = 3;
            this.buttonNext.Text = "&next >";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // buttonBack
            // 
            this.buttonBack.Enabled = false;
            this.buttonBack.Location = new System.Drawing.Point(3, 3);
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.Size = new System.Drawing.Size(92, 25);
            this.buttonBack.TabIndex = 9;
            this.buttonBack.Text = "< &previous";
            this.buttonBack.UseVisualStyleBackColor = true;
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            //
            // CreateDriverPackDialog
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(763, 631);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.wizardPages);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "CreateDriverPackDialog";
            this.Text = "CreateDriverPackDialog";
            this.Title = "CreateDriverPackDialog";
            this.Load += new System.EventHandler(this.OnLoad);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        #region Member variables
        private IContainer components = null;
        private IXVEVO.Client.CommonControls.WizardPages wizardPages;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button buttonNext;
        private System.Windows.Forms.Button buttonBack;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        /// <summary>
        /// Drives the import run; its DoWork and RunWorkerCompleted handlers are attached per run
        /// in DownloadAndImportDriver rather than here.
        /// </summary>
        private System.ComponentModel.BackgroundWorker backgroundWorkerDownloadImportDriver;
        #endregion
    }
}
