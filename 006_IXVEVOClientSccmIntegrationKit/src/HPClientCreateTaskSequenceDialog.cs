/*
 * A Windows Forms dialog that builds a deployment task sequence in Configuration Manager from a
 * signed XML template and the user's input. Initialize reads the host's custom data to choose the
 * Windows XP or the default Windows 7 template. Load labels the controls, stores the console
 * connection and starts a background worker. Its DoWork fetches the OS packages, the two required
 * packages and the template into fields, and RunWorkerCompleted then fills the controls on the UI
 * thread, enabling them only if all three loads succeeded. Create gathers the inputs and rewrites
 * a reparsed copy of the template (package ids, account name, unused steps). It imports the result
 * through the SMS_TaskSequence LoadFromXml method, writes passwords into the reboot steps of the
 * returned object and saves it in a new task sequence package.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Microsoft.ConfigurationManagement.AdminConsole;

using IXVEVO.Client.Common;
using IXVEVO.Client.SccmCommon;
using IXVEVO.Client.SccmIntegrationKit.Properties;

namespace IXVEVO.Client.SccmIntegrationKit
{
    /// <summary>
    /// The host supplies form data through Initialize and page data through the base class; Load
    /// later reads the connection manager from base.PageData, so Initialize and page setup must
    /// have happened before the form loads.
    /// </summary>
    public class HPClientCreateTaskSequenceDialog : SmsHpCustomDialog
    {
        /// <summary>
        /// This is a name only: InitializeLogFile asks sccmBase to turn it into a full path, and no
        /// log is created if that lookup reports an error or returns an empty path.
        /// </summary>
        const string LogFileName = "hpclient_createtasksequence.log";
        /// <summary>
        /// Used only as the source tag on the console messages written when the log file itself
        /// cannot be set up.
        /// </summary>
        const string logSource = "Task Sequence Template";

        /// <summary>
        /// Spacing fed into the designer code. It pads the name label and sets the group boxes' top
        /// and bottom margins, and the same value is also used as the outer layout panel's tab
        /// index.
        /// </summary>
        const int DialogHorizontalMarginToControls = 10;
        /// <summary>
        /// Bottom margin under the row holding the create and cancel buttons.
        /// </summary>
        const int DialogVerticalMarginToControls = 15;

        private enum HpTaskSequenceTemplateTypes
        {
            Windows7Template,
            WindowsXPTemplate
        }

        /// <summary>
        /// Minimum number of items in the required-packages list. ValidateRequiredPackages rejects
        /// fewer, and GetCommonInput reads the ids at positions 0 and 1 only when at least this
        /// many are present.
        /// </summary>
        const int NumberOfRequiredPackages = 2;
        /// <summary>
        /// Dictionary keys for requiredPackageList, not package ids; the real ids live in the
        /// stored SccmPackageInfo values.
        /// </summary>
        const string HWConfigPackageID = "BCU package";
        const string SupportToolsPackageID = "Support Tools package";

        string defaultTaskSequenceName = String.Empty;
        string message = String.Empty;

        /// <summary>
        /// Set in the Load handler from the page data before the worker starts. GetData, name
        /// validation, OS switching and creation all query the server through it.
        /// </summary>
        WqlConnectionManager connection;
        /// <summary>
        /// The parsed template, kept for the life of the dialog. GetFinalTemplateXml works on a
        /// serialized and reparsed copy, so building a task sequence does not alter this document
        /// and it can be reused.
        /// </summary>
        XmlDocument taskSequenceTemplate;

        // From IXVEVO SCCM base module.
        SccmBase sccmBase;

        /// <summary>
        /// Shared between the background load and ChangeOSSelection. GetOSPackages clears it first,
        /// so after a failed query it holds only what was read before the failure, which is nothing
        /// when the query returned null.
        /// </summary>
        List<SccmPackageInfo> OSPackageList = new List<SccmPackageInfo>();
        /// <summary>
        /// Filled by GetRequiredPackages under the two keys above. Dictionary.Add throws on a
        /// repeated key, so this must start empty. PopulateRequiredPackages copies it into the list
        /// box in enumeration order.
        /// </summary>
        Dictionary<string, SccmPackageInfo> requiredPackageList = new Dictionary<string, SccmPackageInfo>();

        /// <summary>
        /// Defaults to the Windows 7 template, and GetFormData may switch it to Windows XP. The
        /// title, the default name, the scripted-install option and the removal of the storage
        /// driver step all branch on it.
        /// </summary>
        KitSccmData.SupportedWindowsTemplate templateType = KitSccmData.SupportedWindowsTemplate.Windows7;

        /// <summary>
        /// Gate for every *_Validated handler, so that text and selection changes made while the
        /// controls are being filled trigger neither validation nor name lookups. It becomes true
        /// only in PopulateData, after all three loads succeed.
        /// </summary>
        bool isInitialized = false;
        /// <summary>
        /// These three flags are written by GetData on the worker thread and read by PopulateData
        /// on the UI thread after the worker completes. Together they decide whether the dialog is
        /// ever enabled.
        /// </summary>
        bool canGetOSPackages = false;
        bool canGetRequiredPackages = false;
        bool canGetTaskSequenceTemplateFile = false;

        // This constructor shall always be used to instantiate the HPClientCreateTaskSequenceDialog form.
        public HPClientCreateTaskSequenceDialog()
        {
            // sccmBase must exist before InitializeLogFile, which asks it for the log path and the
            // debug setting; the controls are built after that. Any exception is logged and
            // swallowed, so the constructor still returns a form even if setup stopped partway.
            try
            {
                this.sccmBase = new Sccm2007();
                this.InitializeLogFile();
                InitializeComponent();
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
            }
        }

        // Overridable method that derived from the base class.
        public override bool Initialize(Assembly assembly, SmsFormData formData, SmsPageData pageData)
        {
            // Returns false only when something here throws, which in practice means
            // base.Initialize, because GetFormData catches its own exceptions. The template choice
            // recorded here is read later by the Load handler and by PopulateData.
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("Initialize"), log);
                base.Initialize(assembly, formData, pageData);
                GetFormData(formData);
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("Initialize"), log);
                return true;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
                return false;
            }
        }

        /// <summary>
        /// Walks formData, then Form, then CustomData, and logs the custom data text before
        /// interpreting it.
        /// </summary>
        void GetFormData(SmsFormData formData)
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("GetFormData"), log);
                // A missing link at any level ends the method early and leaves templateType at its
                // default.
                if (formData == null)
                {
                    SimpleLog.WriteDebugLog("formData is null!", log);
                    return;
                }
                if (formData.Form == null)
                {
                    SimpleLog.WriteDebugLog("formData.Form is null!", log);
                    return;
                }
                if (formData.Form.CustomData == null)
                {
                    SimpleLog.WriteDebugLog("formData.Form.CustomData is null!", log);
                }
                else
                {
                    // Log the custom data from the form data.
                    SimpleLog.WriteDebugLog(formData.Form.CustomData, log);

                    // If the editor tells us to create "Windows XP" template, we should
                    // create Windows XP task sequence. Otherwise, default to 
                    // create Windows 7 task sequence.
                    string customData = formData.Form.CustomData.ToString().Trim();
                    // Exact, case-sensitive match after trimming: " Windows XP " selects the XP
                    // template, while "windows xp" or any other text keeps the Windows 7 default.
                    if (customData.Equals("Windows XP"))
                    {
                        templateType = KitSccmData.SupportedWindowsTemplate.WindowsXP;
                        SimpleLog.WriteDebugLog(FormatLogString.FormatLine("GetFormData", "Create Windows XP template"), log);
                    }
                    else
                    {
                        SimpleLog.WriteDebugLog(FormatLogString.FormatLine("GetFormData", "Create Windows 7 template"), log);
                    }
                }
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("GetFormData"), log);
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
            }
        }

        /// <summary>
        /// Switches all input controls and both buttons with one chained assignment, so the dialog
        /// stays inert while the worker loads or while a task sequence is being created. Cancel is
        /// included, so it is disabled as well.
        /// </summary>
        void EnableControls(bool isEnabled)
        {
            SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("EnableControls"), log);
            taskSequenceName.Enabled = accountName.Enabled = passwordBox.Enabled = password2Box.Enabled =
                hwConfigCheckListBox.Enabled = osWimButton.Enabled = osInstallButton.Enabled = packageSelection.Enabled = 
                createButton.Enabled = cancelButton.Enabled = isEnabled;

            // Re-enabling must not unlock the scripted-install button for non-XP templates, so its
            // state is recomputed after the blanket assignment.
            if (isEnabled)
            {
                //
                // Enable "Scripted OS Install" only if it is Windows XP.
                //
                EnableOSInstallOptionIfNeeded();
            }
            else
            {
                osInstallButton.Enabled = isEnabled;
            }
            SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("EnableControls"), log);
        }

        /// <summary>
        /// Applies the resource text and the hardware item list, and returns false only if applying
        /// the labels threw.
        /// </summary>
        bool PopulateDialogData()
        {
            SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("EnableControls"), log);
            if (!PopulateLabelsAndDescriptions())
            {
                return false;
            }

            PopulateHardwareConfigItems();

            SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("EnableControls"), log);
            return true;
        }

        /// <summary>
        /// Hooks Validated on five controls, on top of the TextChanged and SelectedIndexChanged
        /// wiring in InitializeComponent, so these handlers run both on edits and when focus leaves
        /// a control. Load calls it once; a second call would attach every handler again.
        /// </summary>
        void SetupErrorProviders()
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("SetupErrProviders"), log);

                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("SetupErrProviderForControl", "control name", this.taskSequenceName.Name), log);
                KitUtilities.SetupErrorProviderForControl(this.nameErrorProvider, this.taskSequenceName);
                this.taskSequenceName.Validated += new System.EventHandler(this.taskSequenceName_Validated);

                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("SetupErrProviderForControl", "control name", this.accountName.Name), log);
                KitUtilities.SetupErrorProviderForControl(this.accountNameErrorProvider, this.accountName);
                this.accountName.Validated += new System.EventHandler(this.accountName_Validated);

                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("SetupErrProviderForControl", "control name", this.passwordBox.Name), log);
                KitUtilities.SetupErrorProviderForControl(this.passwordErrorProvider, this.passwordBox);
                this.passwordBox.Validated += new System.EventHandler(this.passwordBox_Validated);

                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("SetupErrProviderForControl", "control name", this.packageSelection.Name), log);
                KitUtilities.SetupErrorProviderForControl(this.osPackageErrorProvider, this.packageSelection);
                this.packageSelection.Validated += new System.EventHandler(this.osPackageSelection_Validated);

                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("SetupErrProviderForControl", "control name", this.requiredPackages.Name), log);
                KitUtilities.SetupErrorProviderForControl(this.requiredPackagesErrorProvider, this.requiredPackages);
                this.requiredPackages.Validated += new System.EventHandler(this.requiredPackages_Validated);

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("SetupErrProviders"), log);
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
            }
        }

        /// <summary>
        /// On success it assigns the log used everywhere else in the class. On failure it writes to
        /// the console and returns without creating a log.
        /// </summary>
        void InitializeLogFile()
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("InitializeLogFile"), log);

                String errMess = String.Empty;
                String logFile = sccmBase.GetLogFilePath(HPClientCreateTaskSequenceDialog.LogFileName, out errMess);
                // An empty path or any error text counts as failure, even when a path came back.
                if (logFile.Length == 0 || errMess.Length > 0)
                {
                    Console.WriteLine(FormatLogString.FormatErrorLine(logSource, "error", errMess));
                    return;
                }

                // The second argument is true only when GetDebugLogValue returns exactly 1.
                log = new SimpleLog(logFile, (sccmBase.GetDebugLogValue() == 1));

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("InitializeLogFile"), log);
            }
            catch (Exception)
            {
                Console.WriteLine(FormatLogString.FormatErrorLine(logSource, "error", "Fail to initialize the log file."));
            }
        }

        /// <summary>
        /// Replaces the designer's placeholder text with resource strings. The title depends on
        /// templateType, so it reflects the XP choice only if Initialize ran before this.
        /// </summary>
        bool PopulateLabelsAndDescriptions()
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("PopulateLabelsAndDescriptions"), log);

                taskSequenceNameLabel.Text = Resources.taskSequenceNameLabel;
                taskSequenceNameMaxLen.Text = Resources.taskSequenceMaxLengthLabel;
                hwConfigBox.Text = Resources.taskSequenceHWConfigLabel;
                hwConfigLabel.Text = Resources.taskSequenceHWConfigDesc;
                networkAccountBox.Text = Resources.taskSequenceNetworkAccountLabel;
                networkAccountDesc.Text = Resources.taskSequenceNetworkAccountDesc;
                accountNameLabel.Text = Resources.taskSequenceAccountNameLabel;
                passwordLabel.Text = Resources.taskSequencePasswordLabel;
                password2Label.Text = Resources.taskSequencePassword2Label;
                osBox.Text = Resources.taskSequenceOSInstallLabel;
                osWimButton.Text = Resources.taskSequenceOSWIMLabel;
                osInstallButton.Text = Resources.taskSequenceScriptedOSLabel;
                requiredPackagesBox.Text = Resources.taskSequenceRequiredPackagesLabel;
                createButton.Text = Resources.createButtonText;
                cancelButton.Text = Resources.cancelButtonText;
                this.Text = GetDialogTitle();

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("PopulateLabelsAndDescriptions"), log);
                return true;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
                return false;
            }
        }

        /// <summary>
        /// Returns the XP title for the XP template and the Windows 7 title for anything else.
        /// </summary>
        String GetDialogTitle()
        {
            if (templateType == KitSccmData.SupportedWindowsTemplate.WindowsXP)
            {
                return Resources.taskSequenceDialogTitleWinXP;
            }
            else
            {
                return Resources.taskSequenceDialogTitleWin7;
            }
        }

        /// <summary>
        /// The XP template gets its own default name; every other template gets the general
        /// default.
        /// </summary>
        String GetDefaultTaskSequenceName()
        {
            if (templateType == KitSccmData.SupportedWindowsTemplate.WindowsXP)
            {
                return Resources.taskSequenceDefaultNameWinXP;
            }
            else
            {
                return Resources.taskSequenceDefaultName;
            }
        }

        /// <summary>
        /// Scripted OS installation is offered only for the Windows XP template.
        /// </summary>
        void EnableOSInstallOptionIfNeeded()
        {
            if (templateType == KitSccmData.SupportedWindowsTemplate.WindowsXP)
            {
                osInstallButton.Enabled = true;
            }
            else
            {
                osInstallButton.Enabled = false;
            }
        }

        /// <summary>
        /// Selecting all of the default name lets the first keystroke replace it. The account name
        /// gets the resource default, which ValidateAccountName rejects, so the user has to type a
        /// real account. Both password boxes start empty.
        /// </summary>
        void PopulateDefaultValuesAndSelections()
        {
            SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("PopulateDefaultValuesAndSelections"), log);

            taskSequenceName.Text = GetDefaultTaskSequenceName();

            EnableOSInstallOptionIfNeeded();

            taskSequenceName.SelectAll();

            accountName.Text = Resources.taskSequenceAccountNameDefault;

            passwordBox.Text = String.Empty;
            password2Box.Text = String.Empty;

            SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("PopulateDefaultValuesAndSelections"), log);
        }

        /// <summary>
        /// The checks run in this order: a non-blank file name, the file present under the
        /// installation directory, a valid signature, then read and parse. Each failure shows an
        /// error through HandleError and returns false, which leaves canGetTaskSequenceTemplateFile
        /// false and keeps the dialog disabled.
        /// </summary>
        bool ValidateAndLoadTaskSequenceTemplateFile()
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("ValidateAndLoadTaskSequenceTemplateFile"), log);
                
                String errMess = String.Empty;
                String templateFileName = KitSccmData.FullTemplateFile; //the file name without directory

                SimpleLog.WriteDebugLog(String.Format("Template file name={0}", templateFileName), log);
                // A name made only of whitespace counts as missing.
                if (templateFileName.Trim().Length == 0)
                {
                    KitUtilities.HandleError(Resources.errorTaskSequenceFailedToLoadTemplate, log);
                    return false;
                }

                // Joined with a literal backslash: an installation directory Dir and a name
                // Template.xml give Dir\Template.xml.
                string templateFilePathName = string.Format("{0}\\{1}", sccmBase.GetInstallationDirectory(), templateFileName);
                SimpleLog.WriteDebugLog(String.Format("Template file path name={0}", templateFilePathName), log);

                //
                // Check if the file exists.
                //
                if (!File.Exists(templateFilePathName))
                {
                    KitUtilities.HandleError(Resources.errorTaskSequenceFailedToLoadTemplate, log);
                    return false;
                }

                // Check the file signature.
                // VALIDATE task sequence XML file source. If it doesn't match, generate a warning and bail out.
                if (!XMLHelper.ValidateXmlFileSignature(templateFilePathName))
                {
                    KitUtilities.HandleError(Resources.errorTaskSequenceTemplateNotValid, log);
                    return false;
                }

                // Open the template file as XMLDoc in memory for later operations.
                taskSequenceTemplate = LoadTaskSequenceTemplateFile(templateFilePathName);
                // LoadTaskSequenceTemplateFile reports its own errors, so only its null result
                // needs handling here.
                if (taskSequenceTemplate == null)
                {
                    return false;
                }

                SimpleLog.WriteDebugLog("Done validating and loading the task sequence template file. . .", log);
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("ValidateAndLoadTaskSequenceTemplateFile"), log);
                return true;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
                return false;
            }
        }

        /// <summary>
        /// Looks up the configuration package and then the support tools package. A lookup that
        /// returns error text or null stops with an error message and false. A package whose Id
        /// comes back empty is skipped without an error, so true can still leave fewer than two
        /// entries, and GetCommonInput then sets neither package id.
        /// </summary>
        bool GetRequiredPackages()
        {
            try
            {
                String errMess = String.Empty;

                // Get HWConfig package.
                IResultObject hwConfigPkg = KitSccmOperations.GetHWConfigPackage(this.connection, this.log, out errMess);
                if (errMess.Length > 0 || hwConfigPkg == null)
                {
                    SimpleLog.WriteErrorLog(errMess, this.log);
                    KitUtilities.HandleError(Resources.errorTaskSequenceCannotGetHWConfigPackage, this.log);
                    return false;
                }

                SccmPackageInfo hwConfigPkgInfo = new SccmPackageInfo();
                KitSccmOperations.GetPackageInfo(hwConfigPkg, hwConfigPkgInfo);

                if (!String.IsNullOrEmpty(hwConfigPkgInfo.Id))
                {
                    // Added before the support tools entry. GetCommonInput reads list-box position
                    // 0 as this package, so that insertion order must carry through into the list
                    // box.
                    requiredPackageList.Add(HWConfigPackageID, hwConfigPkgInfo);
                    SimpleLog.WriteDebugLog(FormatLogString.FormatLine("PopulateRequiredPackages", "Hardware Config package:", hwConfigPkgInfo.ToString()), log);
                }

                // Get Reboot package - SupportTools package.
                IResultObject SupportToolsPkg = KitSccmOperations.GetRebootPackage(this.connection, this.log, out errMess);
                if (errMess.Length > 0 || SupportToolsPkg == null)
                {
                    SimpleLog.WriteErrorLog(errMess, this.log);
                    KitUtilities.HandleError(Resources.errorTaskSequenceCannotGetSupportToolsPackage, this.log);
                    return false;
                }

                SccmPackageInfo SupportToolsPkgInfo = new SccmPackageInfo();
                KitSccmOperations.GetPackageInfo(SupportToolsPkg, SupportToolsPkgInfo);

                if (!String.IsNullOrEmpty(SupportToolsPkgInfo.Id))
                {
                    this.requiredPackageList.Add(SupportToolsPackageID, SupportToolsPkgInfo);
                    SimpleLog.WriteDebugLog(FormatLogString.FormatLine("PopulateRequiredPackages", "Support Tools package:", SupportToolsPkgInfo.ToString()), log);
                }

                return true;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the list box from requiredPackageList in enumeration order and skips empty ids.
        /// Each item carries the name as display text plus the id, which GetCommonInput reads back
        /// through HiddenValue.
        /// </summary>
        bool PopulateRequiredPackages(ListBox listBox)
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("PopulateRequiredPackages"), log);

                listBox.Items.Clear();

                if (requiredPackageList.Count > 0)
                {
                    foreach (KeyValuePair<string, SccmPackageInfo> entry in requiredPackageList)
                    {
                        SccmPackageInfo pkg = entry.Value;
                        if (String.IsNullOrEmpty(pkg.Id))
                        {
                            continue;
                        }

                        CustomComboBoxItem item = new CustomComboBoxItem(pkg.Name, pkg.Id);
                        listBox.Items.Add(item);
                    }
                }

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("PopulateRequiredPackages"), log);
                return true;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
                return false;
            }
        }

        /// <summary>
        /// Clears the target list first. Each returned object is converted to SccmPackageInfo and
        /// kept only if it has an Id. A null query result returns false, and the error text from
        /// the query is written to the log.
        /// </summary>
        bool GetOSPackages(SccmOperations.ContainerItemType packageType, List<SccmPackageInfo> packageList)
        {
            try
            {
                packageList.Clear();

                String errMess = String.Empty;
                String receivedInfo = String.Empty;

                //
                // Get a list of packages from SCCM.
                //
                List<IResultObject> sccmPackages = SccmOperations.GetSccmPackages(connection, packageType, log, out errMess);
                // A null list is the failure signal. An empty list is a success that simply offers
                // no packages.
                if (sccmPackages == null)
                {
                    log.WriteLog(errMess, receivedInfo);
                    SimpleLog.WriteDebugLog(FormatLogString.FormatLine("GetOSPackages", "The list of retrieved packages is null."), log);
                    return false;
                }

                foreach (IResultObject sccmPackage in sccmPackages)
                {
                    SccmPackageInfo spkg = new SccmPackageInfo();
                    KitSccmOperations.GetPackageInfo(sccmPackage, spkg);
                    if (!String.IsNullOrEmpty(spkg.Id))
                    {
                        packageList.Add(spkg);
                        SimpleLog.WriteDebugLog(FormatLogString.FormatLine("GetOSPackages", "OS package:", spkg.ToString()), log);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
                return false;
            }
        }

        /// <summary>
        /// Index 0 is the do-not-select entry and packages start at index 1;
        /// IsComboBoxCurrentSelectionValid and GetPackageIdFromSelectedItem both depend on that
        /// offset. With three packages the box holds four items, and choosing index 2 yields the
        /// second package's id.
        /// </summary>
        bool PopulateOSPackages(ComboBox comboBox, List<SccmPackageInfo> packageList)
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("PopulateOSPackages"), log);

                // Clearing the items also drops the current selection, so the user has to pick
                // again after every repopulation, and validation fails until they do.
                comboBox.Items.Clear();
                comboBox.Text = Resources.dropdownPackageSelectPrompt;
                comboBox.Items.Add(Resources.taskSequenceDoNotSelectItem);

                foreach (SccmPackageInfo pkg in packageList) 
                {
                    CustomComboBoxItem item = new CustomComboBoxItem(pkg.Name, pkg.Id);
                    if (item != null)
                    {
                        comboBox.Items.Add(item);
                    }
                }

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("PopulateOSPackages"), log);
                return true;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
                return false;
            }
        }

        /// <summary>
        /// Position matters: GetCommonInput treats checked index 0 as the BIOS item, so any new
        /// item must be added after it.
        /// </summary>
        void PopulateHardwareConfigItems()
        {
            // Clear all items in the checked list box.
            hwConfigCheckListBox.Items.Clear();

            // BIOS only for now.
            hwConfigCheckListBox.Items.Add(Resources.taskSequenceHWConfigItemBIOS);
        }

        /// <summary>
        /// Reads the whole file as text and parses it. It returns null on a read failure, after
        /// showing an error, or when parsing throws, which is only logged.
        /// </summary>
        public XmlDocument LoadTaskSequenceTemplateFile(string filePathName)
        {
            string errMess = string.Empty;
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("LoadTaskSequenceTemplateFile"), log);
                SimpleLog.WriteDebugLog(string.Format("Template file path name={0}", filePathName), log);

                string strXml = string.Empty;
                if (!IOFileHelper.ReadFile(filePathName, out strXml, out errMess))
                {
                    SimpleLog.WriteDebugLog(FormatLogString.FormatLine("LoadTaskSequenceTemplateFile", "message from ReadFile", errMess), log);
                    KitUtilities.HandleError(Resources.errorTaskSequenceFailedToLoadTemplate, log);
                    return null;
                }

                XmlDocument xmlDoc = new XmlDocument();
                // LoadXml throws on malformed XML, and the catch below turns that into a null
                // result.
                xmlDoc.LoadXml(strXml);

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("LoadTaskSequenceTemplateFile"), log);
                return xmlDoc;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
                return null;
            }
        }

        /// <summary>
        /// Get the data that's needed to operate the task sequence dialog.
        /// </summary>
        void GetData()
        {
            // Runs on the worker thread and only fills fields and flags for PopulateData. The
            // three loads run independently: one failing does not skip the others, and each result
            // goes into its own flag.
            string methodName = "GetData";
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart(methodName), log);

                // Get OS packages and store for later use.
                canGetOSPackages = GetOSPackages(SccmOperations.ContainerItemType.OSImagePackage, OSPackageList);

                // Get required (HW config and Reboot packages) packages and store for later use.
                canGetRequiredPackages = GetRequiredPackages();

                // Validate and load the template file.
                canGetTaskSequenceTemplateFile = ValidateAndLoadTaskSequenceTemplateFile();

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd(methodName), log);
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
            }
        }

        /// <summary>
        /// Populate the task sequence dialog with the data received from SCCM and the file.
        /// </summary>
        void PopulateData()
        {
            // Runs on the UI thread after the worker finishes, so control updates are allowed
            // here. Lists and defaults are filled even when a load failed, but the controls are
            // enabled only if all three flags are true; otherwise everything, cancel included,
            // stays disabled as Load left it.
            string methodName = "PopulateData";
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart(methodName), log);

                // Populate the dialog with the OS packages.
                this.PopulateOSPackages(packageSelection, OSPackageList);

                // Populate the dialog with the required packages.
                this.PopulateRequiredPackages(requiredPackages);

                // Default all input values.
                PopulateDefaultValuesAndSelections();

                // Turn on the validation barrier on all the input fields before enabling the controls again.
                ValidateAllInputControls();

                // Only enable if successful in each call.
                if (canGetOSPackages && canGetRequiredPackages && canGetTaskSequenceTemplateFile)
                {
                    // Set before EnableControls, so the change handlers start validating from the
                    // user's first edit.
                    isInitialized = true;
                    EnableControls(true);
                }
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd(methodName), log);
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
            }
        }

        /// <summary>
        /// Creation takes four server steps. LoadFromXml turns the XML into an SMS_TaskSequence
        /// object, passwords are written into its reboot steps, a new SMS_TaskSequencePackage gets
        /// the chosen name, and AddTaskSequenceToPackage followed by Put saves it. Every failure
        /// shows the same save error and returns false; on success the out name is the Name read
        /// back after Put.
        /// </summary>
        bool CreateNewTaskSequence(WqlConnectionManager connection, TaskSequenceInput input, string taskSequenceTemplateXml, string taskSequencePackageName, out string taskSequencePackageNameOut)
        {
            taskSequencePackageNameOut = String.Empty;

            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("CreateNewTaskSequence"), log);

                //
                // Load the task sequence xml as a string.
                //
                Dictionary<String, object> methodParams = new Dictionary<string, object>();
                methodParams.Add("Xml", taskSequenceTemplateXml);
                // The method's output comes back as a __PARAMETERS object, and its ReturnValue
                // item holds the imported sequence.
                IResultObject parameters = connection.ExecuteMethod("SMS_TaskSequence", "LoadFromXml", methodParams);

                // Class names are compared case-insensitively, so "__parameters" would also be
                // accepted.
                if (parameters == null || String.Compare(parameters.ObjectClass, "__PARAMETERS", true) != 0)
                {
                    SimpleLog.WriteDebugLog("Failed to import the task sequence xml. The output parameter is null.", log);
                    KitUtilities.HandleError(Resources.errorTaskSequenceFailedToSave, log);
                    return false;
                }

                IResultObject taskSeq = parameters.GetSingleItem("ReturnValue");

                // Once this class check passes, the next step writes passwords into this object's
                // reboot steps. UpdateCredentials put only the account name into the XML, so this
                // is where the password enters the sequence.
                if (taskSeq == null || String.Compare(taskSeq.ObjectClass, "SMS_TaskSequence", true) != 0)
                {
                    SimpleLog.WriteDebugLog("Failed to import the task sequence xml. The return value is null.", log);
                    KitUtilities.HandleError(Resources.errorTaskSequenceFailedToSave, log);
                    return false;
                }

                //
                // Update password in Reboot tasks
                //
                taskSeq = UpdatePasswordInRebootTasks(input, taskSeq);

                //
                // Create a new task sequence package.
                //
                IResultObject taskSequencePackage = null;
                taskSequencePackage = connection.CreateInstance("SMS_TaskSequencePackage");

                // CreateInstance only builds the object; nothing is written until Put below.
                if (taskSequencePackage == null || String.Compare(taskSequencePackage.ObjectClass, "SMS_TaskSequencePackage", true) != 0)
                {
                    SimpleLog.WriteDebugLog("Failed to create the task sequence package.", log);
                    KitUtilities.HandleError(Resources.errorTaskSequenceFailedToSave, log);
                    return false;
                }

                // The name is the dialog text exactly as typed. ValidateTaskSequenceName trims it
                // only for its own checks.
                taskSequencePackage["Name"].StringValue = taskSequencePackageName;

                String errMess = String.Empty;
                String receivedInfo = String.Empty;

                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("CreateNewTaskSequence", "Before the call to add a task sequence to package"), log);
                taskSequencePackage = SccmOperations.AddTaskSequenceToPackage(connection, taskSequencePackage, taskSeq, out errMess, out receivedInfo);
                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("CreateNewTaskSequence", "After the call to add a task sequence to package"), log);
                SimpleLog.WriteDebugLog(receivedInfo, log);

                // Non-empty error text aborts even if a package object came back, and a null
                // package aborts even without error text.
                if (errMess.Length > 0)
                {
                    SimpleLog.WriteDebugLog(string.Format("Failed to create the task sequence package. Error={0}.", errMess), log);
                    KitUtilities.HandleError(Resources.errorTaskSequenceFailedToSave, log);
                    return false;

                }

                if (taskSequencePackage == null)
                {
                    SimpleLog.WriteDebugLog("Failed to create the task sequence package. Task sequence package is null.", log);
                    KitUtilities.HandleError(Resources.errorTaskSequenceFailedToSave, log);
                    return false;
                }

                //
                // Save the task sequence package.
                //
                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("CreateNewTaskSequence", "Before saving the task sequence package"), log);
                // Put writes the package, with its task sequence attached, through the provider;
                // the Name read afterwards is what the success message shows.
                taskSequencePackage.Put();
                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("CreateNewTaskSequence", "After saving the task sequence package"), log);
                
                // Set this namee for returning.
                taskSequencePackageNameOut = taskSequencePackage["Name"].StringValue;

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("CreateNewTaskSequence"), log);
                return true;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
                KitUtilities.HandleError(Resources.errorTaskSequenceFailedToSave, log);
                return false;
            }
        }

        /// <summary>
        /// Builds "name id" within a length limit by cutting the name to leave room for one space
        /// and the id. Empty name or id returns an empty string. Any exception is logged and
        /// rethrown to the caller.
        /// </summary>
        string MakeNewPackageNameWithId(string packageName, string packageId, int maxPackageNameLength)
        {
            if (String.IsNullOrEmpty(packageName) || String.IsNullOrEmpty(packageId))
            {
                return String.Empty;
            }

            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("MakeNewPackageNameWithId"), log);

                // With a limit of 50 and an 8-character id, maxLen is 50 - 9 = 41, so a
                // 60-character name is cut to 41 characters and the result is 41 + 1 + 8 = 50
                // characters.
                int maxLen = maxPackageNameLength - (packageId.Length + 1);

                string packNameSnippet = packageName;
                if (packageName.Length > maxLen)
                {
                    packNameSnippet = packageName.Substring(0, maxLen);
                }

                String packageNameWithId = String.Format("{0} {1}", packNameSnippet, packageId);

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodReturn("MakeNewPackageNameWithId", packageNameWithId), log);

                return packageNameWithId;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
                throw;
            }
        }

        /// <summary>
        /// Update task sequence steps that contain variables whose property is 'UserPassword'.
        /// This method will recursively traverse down the 'Steps' array until it finds
        /// an action of the client reboot task class, and update the password there.
        /// </summary>
        /// <param name="input">
        /// This input struct contains data used to update task.
        /// </param>
        /// <param name="taskSequence">
        /// This task input sequence to be updated.
        /// </param>
        IResultObject UpdatePasswordInRebootTasks(TaskSequenceInput input, IResultObject taskSequence)
        {
            // Walks Steps depth first. Groups are recursed into, reboot-class steps get
            // UserPassword set when they have that property, and steps of any other class are left
            // untouched. Exceptions are logged and rethrown to CreateNewTaskSequence, which
            // reports a save failure.
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("UpdatePasswordInRebootTasks"), log);

                var taskSequencePropertyList = taskSequence.PropertyList;

                // An object without Steps is returned unchanged.
                if (taskSequencePropertyList.ContainsKey("Steps"))
                {
                    List<IResultObject> taskSequenceSubTaskList = taskSequence.GetArrayItems("Steps");

                    for (int i = 0; i < taskSequenceSubTaskList.Count; i++)
                    {
                        string className = taskSequenceSubTaskList[i]["__CLASS"].StringValue;

                        // Class names are matched ordinally and case-insensitively against the
                        // group class and the kit's reboot task class.
                        if (String.Compare(className, "SMS_TaskSequence_Group", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            SimpleLog.WriteDebugLog(FormatLogString.FormatLine("UpdatePasswordInRebootTasks", "Recursing into group"), log);
                            // The returned group goes back into its slot, so its rewritten Steps
                            // are included when this level is written back.
                            taskSequenceSubTaskList[i] = UpdatePasswordInRebootTasks(input, taskSequenceSubTaskList[i]);
                        }
                        else if (String.Compare(className, KitSccmData.ClientRebootTaskClassName, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            if (taskSequenceSubTaskList[i].PropertyList.ContainsKey(TaskSequenceConstants.TaskSequenceStepVariablePropertyUserPassword))
                            {
                                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("UpdatePasswordInRebootTasks", "Updated password property."), log);
                                taskSequenceSubTaskList[i][TaskSequenceConstants.TaskSequenceStepVariablePropertyUserPassword].StringValue
                                = input.Password;
                            }
                        }
                    }
                    // Writing the list back into Steps is what makes the edits to the items part
                    // of the parent object.
                    taskSequence.SetArrayItems("Steps", taskSequenceSubTaskList);
                }

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("UpdatePasswordInRebootTasks"), log);
                return taskSequence;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatLine("UpdatePasswordInRebootTasks",
                    "Failed to update password in task sequence.\n" +
                     ex.Message), log);
                throw;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread started by RunWorkerAsync in the Load handler.
        /// </summary>
        void backgroundWorkerForTSDialog_DoWork(object sender, DoWorkEventArgs e)
        {
            // Get data from various sources.
            GetData();
        }

        /// <summary>
        /// BackgroundWorker raises this on the thread that started it, the UI thread here, so
        /// PopulateData may update controls.
        /// </summary>
        void backgroundWorkerForTSDialog_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Operations on the UI thread.
            PopulateData();
        }

        /// <summary>
        /// Re-queries the server for the package kind that matches the selected radio button and
        /// updates the label. It then refills the combo box and revalidates, which forces a new
        /// selection. The query runs synchronously on the UI thread.
        /// </summary>
        void ChangeOSSelection()
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("ChangeOSSelection"), log);

                // Image packages are the default, and the install package kind is chosen whenever
                // the WIM button is not checked.
                SccmOperations.ContainerItemType packagetype = SccmOperations.ContainerItemType.OSImagePackage;

                // Provide specific package label that prompts for user action.
                if (osWimButton.Checked)
                {
                    // When OS WIM image is the choice, we will update the package selection label in the group. Also we will ask for OSImagePackage.
                    osPackageSelectionLabel.Text = Resources.taskSequenceOSPackageLabel;
                }
                else
                {
                    packagetype = SccmOperations.ContainerItemType.OSInstallPackage;

                    // When OS WIM image is not the choice, it is an OS INSTALL PACKAGE, then we will update the package selection label in the group.
                    osPackageSelectionLabel.Text = Resources.taskSequenceOSInstallLabel;
                }

                // Get available OS 
                if (!GetOSPackages(packagetype, OSPackageList))
                {
                   // On failure the combo box keeps its old items, although OSPackageList was
                   // cleared by the failed query.
                   KitUtilities.HandleError(Resources.errorTaskSequenceFailedToGetOSPackages, log);
                }
                else
                {
                    PopulateOSPackages(packageSelection, OSPackageList);
                    ValidateOSPackageSelection();
                }

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("ChangeOSSelection"), log);
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
            }
        }

        /// <summary>
        /// Both radio buttons route to the same refresh, so switching between them raises it for
        /// each button's CheckedChanged event.
        /// </summary>
        void osWimButton_CheckedChanged(object sender, EventArgs e)
        {
            ChangeOSSelection();
        }

        void osInstallButton_CheckedChanged(object sender, EventArgs e)
        {
            ChangeOSSelection();
        }

        /// <summary>
        /// The order is validate, disable, collect the input, build the XML, create on the server,
        /// then re-enable and close. A validation failure returns before anything is disabled. A
        /// later failure shows or logs an error, re-enables the controls and closes the dialog.
        /// </summary>
        void createButton_Click(object sender, EventArgs e)
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("createButton_Click"), log);

                // Make sure each input field is valid.
                if (!ValidateAllInputControls())
                {
                    return; // Validation failed...
                }

                // Disabling only after validation leaves the fields editable when input is
                // rejected, and it blocks repeated clicks during the server calls.
                this.EnableControls(false); // Do this AFTER the validation...

                /*
                 * Setup a TaskSequenceInput struct for the overall features including:
                 *   Set BIOS config
                 *   Set acct name
                 *   Set password
                 *   
                 *   Determine if OS install is one of WIM or scripted
                 */
                TaskSequenceInput input = new TaskSequenceInput();

                // Depending on the template type, get input from the UI controls, or from value that are fixed
                // at this point. The derived method should handle accordingly.
                if (!GetCommonInput(ref input))
                {
                    // If anything goes wrong, we will not continue.
                    this.EnableControls(true);
                    this.Close();
                    return;
                }

                //
                // Load the template into an xml document, and update it as required
                // e.g. replace the placeholders with the user's input.
                //
                string newTaskSequenceXmlDoc = String.Empty;
                // Uses the template loaded by the worker. The controls are enabled only after that
                // load succeeded, so the template is set by the time Create can be clicked.
                if (!GetFinalTemplateXml(input, this.taskSequenceTemplate, out newTaskSequenceXmlDoc))
                {
                    KitUtilities.HandleError(Resources.errorTaskSequenceFailedToBuildTemplate, this.log);
                    this.EnableControls(true);
                    this.Close();
                    return;
                }

                //
                // Save the task sequence.
                //
                String newTaskSequenceName = String.Empty;
                // CreateNewTaskSequence shows its own error, so this path only re-enables the
                // controls and closes the dialog.
                if (!CreateNewTaskSequence(this.connection, input, newTaskSequenceXmlDoc, taskSequenceName.Text, out newTaskSequenceName))
                {
                    this.EnableControls(true);
                    this.Close();
                    return;
                }

                // Enable the controls, so that we can move on.
                this.EnableControls(true);

                // The success text includes the name read back from the saved package.
                KitUtilities.ShowSuccessMessageBox(null, 
                    String.Format(Resources.taskSequenceCreateTemplateSuccessfully, newTaskSequenceName));

                this.Close();

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("createButton_Click"), log);
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
            }
        }

        void cancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Also wired to TextChanged in InitializeComponent, so once the dialog is initialized
        /// every keystroke runs a server lookup for a duplicate name.
        /// </summary>
        void taskSequenceName_Validated(object sender, EventArgs e)
        {
            // Only when it's modified by users...
            if (isInitialized)
            {
                ValidateTaskSequenceName();
            }
        }

        /// <summary>
        /// Valid means 1 to 50 characters after trimming and no existing task sequence package with
        /// that name; the text box MaxLength is also 50. For example, "  Deploy  " is checked as
        /// the 6-character "Deploy". The duplicate check's error text is not used, and a thrown
        /// exception counts as invalid.
        /// </summary>
        bool ValidateTaskSequenceName()
        {
            bool isValid = false;
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("ValidateTaskSequenceName"), log);
                String taskSeqName = taskSequenceName.Text.Trim();

                // Validate whether the name is a legal value and not being used by another task sequence package.
                string errMess = String.Empty;
                if (taskSeqName.Length == 0 || taskSeqName.Length > 50)
                {
                    SimpleLog.WriteDebugLog(FormatLogString.FormatLine("ValidateTaskSequenceName", "Task sequence name is NOT valid. Length={0}", taskSeqName.Length), log);
                    nameErrorProvider.SetError(taskSequenceName, Resources.errorTaskSequenceNameInvalid);
                }
                else if (SccmOperations.DoesSccmPackageExist(connection, taskSeqName, SccmOperations.ContainerItemType.TaskSequencePackage, log, out errMess))
                {
                    // A name that already exists shows its own message, distinct from the message
                    // for a bad length.
                    SimpleLog.WriteDebugLog(FormatLogString.FormatLine("ValidateTaskSequenceName", "Task sequence name already exists."), log);
                    nameErrorProvider.SetError(taskSequenceName, Resources.errorTaskSequenceNameNotUnique);
                }
                else
                {
                    nameErrorProvider.SetError(taskSequenceName, String.Empty);
                    isValid = true;
                }
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodReturn("ValidateTaskSequenceName", isValid), log);
                return isValid;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
                return false;
            }
        }

        void accountName_Validated(object sender, EventArgs e)
        {
            // Only when it's modified by users...
            if (isInitialized)
            {
                ValidateAccountName();
            }
        }

        void passwordBox_Validated(object sender, EventArgs e)
        {
            // Only when it's modified by users...
            if (isInitialized)
            {
                ValidatePassword();
            }
        }

        /// <summary>
        /// The match rule spans both boxes, so a change in the confirm box revalidates through
        /// ValidatePassword. The designer also wires password2Box TextChanged to
        /// passwordBox_Validated, which does the same.
        /// </summary>
        void password2Box_Validated(object sender, EventArgs e)
        {
            // Only when it's modified by users...
            if (isInitialized)
            {
                ValidatePassword();
            }
        }

        void osPackageSelection_Validated(object sender, EventArgs e)
        {
            // Only when it's modified by users...
            if (isInitialized)
            {
                ValidateOSPackageSelection();
            }
        }

        /// <summary>
        /// ValidateRequiredPackages only checks the item count and sets no error icon.
        /// </summary>
        void requiredPackages_Validated(object sender, EventArgs e)
        {
            // Only when it's modified by users...
            if (isInitialized)
            {
                ValidateRequiredPackages();
            }
        }

        /// <summary>
        /// Covers the name, account, password and OS package. The required packages are not checked
        /// here; only the count guard in GetCommonInput looks at them.
        /// </summary>
        bool ValidateAllInputControls()
        {
            bool isValid = false;
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("ValidateAllInputControls"), log);
                isValid = ValidateTaskSequenceName();

                // Use '&=' rather than '&&' because we do want to validate every control
                // in order to revert those already validated controls (status of those controls may
                // have already been changed from an earlier action.
                isValid &= ValidateAccountName();
                isValid &= ValidatePassword();
                isValid &= ValidateOSPackageSelection();

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodReturn("ValidateAllInputControls", isValid), log);
                return isValid;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
                return false;
            }
        }

        /// <summary>
        /// Rejects the resource default text as well as anything IsDomainAccountNameValid refuses,
        /// so the prefilled value has to be replaced. String.Compare here is case-sensitive, so the
        /// default typed in a different case passes this part of the check.
        /// </summary>
        bool ValidateAccountName()
        {
            bool isValid = false;
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("ValidateAccountName"), log);
                if (KitUtilities.IsDomainAccountNameValid(accountName.Text) &&
                    (String.Compare(accountName.Text, Resources.taskSequenceAccountNameDefault) != 0))
                {
                    accountNameErrorProvider.SetError(accountName, String.Empty);
                    SimpleLog.WriteDebugLog("Account name is valid.", log);
                    isValid = true;
                }
                else
                {
                    accountNameErrorProvider.SetError(accountName, Resources.errorTaskSequenceAccountNameInvalid);
                    SimpleLog.WriteDebugLog("Account name is NOT valid.", log);
                    isValid = false;
                }
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodReturn("ValidateAccountName", isValid), log);
                return isValid;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
                return false;
            }
        }

        /// <summary>
        /// The checks run in order and only the first failure is shown, always on passwordBox:
        /// first a blank or whitespace-only password, then a case-sensitive mismatch with the
        /// confirm box. "Abc" against "abc" gives the mismatch error, and "abc" against "abc"
        /// passes. Nothing is trimmed, so " abc" must be confirmed with the leading space.
        /// </summary>
        bool ValidatePassword()
        {
            bool isValid = false;
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("ValidatePassword"), log);
                if (!IsPasswordValid(passwordBox.Text))
                {
                    passwordErrorProvider.SetError(passwordBox, Resources.errorTaskSequencePasswordEmpty);
                    SimpleLog.WriteDebugLog("The password is empty.", log);
                    isValid = false;
                }
                else
                    if (String.Compare(password2Box.Text, passwordBox.Text) != 0)
                    {
                        passwordErrorProvider.SetError(passwordBox, Resources.errorTaskSequencePasswordNotMatch);
                        SimpleLog.WriteDebugLog("Passwords do not match.", log);
                        isValid = false;
                    }
                    else
                    {
                        passwordErrorProvider.SetError(passwordBox, String.Empty);
                        SimpleLog.WriteDebugLog("The password is valid.", log);
                        isValid = true;
                    }
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodReturn("ValidatePassword", isValid), log);
                return isValid;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
                return false;
            }
        }

        /// <summary>
        /// Valid only when an item past the leading do-not-select entry is chosen.
        /// </summary>
        bool ValidateOSPackageSelection()
        {
            bool isValid = false;
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("ValidateOSPackageSelection"), log);
                if (IsComboBoxCurrentSelectionValid(packageSelection, true, true))
                {
                    osPackageErrorProvider.SetError(packageSelection, String.Empty);
                    SimpleLog.WriteDebugLog("OS package selection is valid.", log);
                    isValid = true;
                }
                else
                {
                    osPackageErrorProvider.SetError(packageSelection, Resources.errorTaskSequenceSelectPackage);
                    SimpleLog.WriteDebugLog("OS package selection is NOT valid.", log);
                    isValid = false;
                }
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodReturn("ValidateOSPackageSelection", isValid), log);
                return isValid;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
                return false;
            }
        }

        /// <summary>
        /// If only the support tools package was found, the list holds one item and this returns
        /// false.
        /// </summary>
        bool ValidateRequiredPackages()
        {
            // At minimum, there should be 2 packages.
            if (requiredPackages.Items.Count < NumberOfRequiredPackages)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies control values into input and returns false only if something throws. The account
        /// name is trimmed, the passwords are taken as typed, and the OS package id is empty when
        /// no package is selected.
        /// </summary>
        bool GetCommonInput(ref TaskSequenceInput input)
        {
            bool isGotten = false;
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("GetCommonInput"), log);

                // Determine whether to set BIOS in task sequence.
                foreach (int itemChecked in hwConfigCheckListBox.CheckedIndices)
                {
                    // Index 0 is the BIOS entry added by PopulateHardwareConfigItems; other
                    // checked indices have no effect.
                    if (itemChecked == 0) // First item - BIOS
                    {
                        SimpleLog.WriteDebugLog(FormatLogString.FormatLine("GetCommonInput", "Hardware configuration item checked, item=", itemChecked.ToString()), log);
                        input.SetBIOSConfig = true;
                    }
                }

                // Account name
                input.AccountName = accountName.Text.Trim();

                // Password
                input.Password = passwordBox.Text;
                // Only the first password is used later, but both are copied here.
                input.ConfirmPassword = password2Box.Text;

                // Is OS Image (WIM)
                input.IsOSImage = osWimButton.Checked;

                // OS image package id or OSInstall package id
                input.OSPackageId = GetPackageIdFromSelectedItem(packageSelection);

                // Required IXVEVO Client packages are passed in here for the version 2007 template.
                // These requiredPackages.Items are of CustomComboBoxItem type.
                if (this.requiredPackages.Items.Count >= NumberOfRequiredPackages)
                {
                    // The first item in the iteration should be the HW Config Package.
                    CustomComboBoxItem item = (CustomComboBoxItem)this.requiredPackages.Items[0];
                    // Position 0 is taken as the configuration package and position 1 as the
                    // support tools package, matching the insertion order in GetRequiredPackages.
                    // With fewer than two items neither id is set here.
                    input.HpClientHWConfigPackageId = item.HiddenValue;

                    // The 2nd item in the iteration should be the Support Tools Package.
                    item = (CustomComboBoxItem)this.requiredPackages.Items[1];
                    input.HPClientSupportToolsPackageId = item.HiddenValue;
                }

                SimpleLog.WriteDebugLog(input.GetDataToPrint(log), log);
                isGotten = true;
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodReturn("GetCommonInput", isGotten), log);
                return isGotten;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
                return false;
            }
        }

        /// <summary>
        /// Use the inputs obtained from UI to build a task sequence of 2007 concepts.
        /// At the time of calling this function, the input has already been validated.
        /// </summary>
        bool GetFinalTemplateXml(TaskSequenceInput input, XmlDocument templateXmlDoc, out string finalTemplateXml)
        {
            // Placeholders are replaced on the serialized text and the result is reparsed, so the
            // worker-loaded document stays untouched. Credentials are updated before unused nodes
            // are removed, and either step failing returns false. Only the outer XML of the first
            // sequence element is returned, and that is what LoadFromXml receives.
            finalTemplateXml = string.Empty;

            string groupOrStepXPath = string.Empty;
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("GetFinalTemplateXml"), log);
                SimpleLog.WriteDebugLog("Start to form the template xml string with real package ids (and no unused steps).", log);

                // Replace dummy package id placeholders with the real ids.
                string tmpXmlDoc = templateXmlDoc.OuterXml;
                // Placeholder replacement is plain text substitution on the whole serialized
                // document, including attribute values.
                ReplaceDummyPackageIds(input, ref tmpXmlDoc);

                // Reload the xml doc in order to replace the package ids.
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(tmpXmlDoc);

                // For now, we have the following cases to consider as far as removing nodes from
                // this template goes:
                //
                // Case 1.
                // If WimImage == false, remove "Apply OS Image" task.
                // If WimImage == true,  remove "Install Windows Operating System" step.
                // Case 2.
                // If the template is not Windows XP, remove "Apply Storage Driver pack" task.
                // Case 3.
                // If BIOSConfig == false, remove "Configure Hardware" group.

                // Update the credentials for the reboot tasks.
                SimpleLog.WriteDebugLog("Update credentials.", log);
                if (!UpdateCredentials(input, ref xmlDoc))
                {
                    SimpleLog.WriteDebugLog(FormatLogString.FormatMethodReturn("GetFinalTemplateXml", false), log);
                    return false;
                }

                // Remove nodes that must be removed based on the checked items in the dialog.
                SimpleLog.WriteDebugLog("Remove unused nodes", log);
                if (!RemoveUnusedNodes(input, ref xmlDoc))
                {
                    SimpleLog.WriteDebugLog(FormatLogString.FormatMethodReturn("GetFinalTemplateXml", false), log);
                    return false;
                }

                // Select the remaining sequence steps to pass to Configuration Manager.
                SimpleLog.WriteDebugLog("Select sequence node", log);
                // The first sequence element anywhere in the document is used, and a template
                // without one is reported as invalid.
                XmlNode newSequenceNode = xmlDoc.SelectSingleNode("//sequence");

                if (newSequenceNode == null)
                {
                    KitUtilities.HandleError(Resources.errorTaskSequenceTemplateNotValid, log);
                    SimpleLog.WriteLog(FormatLogString.FormatErrorLine("The sequence node is not defined."), log);
                    return false;
                }

                finalTemplateXml = newSequenceNode.OuterXml;
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodReturn("GetFinalTemplateXml", true), log);
                return true;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
                return false;
            }
        }

        /// <summary>
        /// Remove nodes that contain tasks and steps that won't be used. E.g. based on which
        /// check boxes the user selected in the UI, certain steps won't be used. Instead of
        /// keeping them in the xml, we will remove them.
        /// </summary>
        bool RemoveUnusedNodes(TaskSequenceInput input, ref XmlDocument templateXmlDoc)
        {
            // Makes up to three removals, each by an XPath built in GetNodeXPath: the OS step that
            // was not chosen, the storage driver step for non-XP templates, and the hardware group
            // when BIOS is unchecked. A missing node is not an error, because RemoveNodesFromXml
            // succeeds with zero removals.
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("RemoveUnusedNodes"), log);

                string stepName = string.Empty;
                // Choosing a WIM image drops the install step, and choosing a scripted install
                // drops the apply-image step. Both steps share the apply-operating-system action
                // type and differ only in step name.
                if (input.IsOSImage)
                {
                    stepName = TaskSequenceConstants.TaskSequenceStepNameApplyOSInstall;
                }
                else
                {
                    stepName = TaskSequenceConstants.TaskSequenceStepNameApplyOSImage;
                }

                // Remove Install OS or Apply OS Image nodes. Information about if it is a
                // scripted OS install or WIM image is already part of the template.
                string nodeXPath = GetNodeXPath(
                    TaskSequenceConstants.TaskSequenceNodeNameForStep,
                    "SMS_TaskSequence_ApplyOperatingSystemAction",
                    stepName);
                if (!RemoveNodesFromXml(templateXmlDoc, nodeXPath))
                {
                    return false;
                }
                
                // Only Windows 7 template does not use this storage driver feature.
                if (templateType != KitSccmData.SupportedWindowsTemplate.WindowsXP)
                {
                    // Remove Update Storage node.
                    nodeXPath = GetNodeXPath(
                        TaskSequenceConstants.TaskSequenceNodeNameForStep,
                        "SMS_TaskSequence_ApplyDriverPackageAction",
                        TaskSequenceConstants.TaskSequenceStepNameStorageDriverPackage);
                    // Runs for every template except Windows XP, matching on both the
                    // driver-package action type and the step name.
                    if (!RemoveNodesFromXml(templateXmlDoc, nodeXPath))
                    {
                        SimpleLog.WriteLog(FormatLogString.FormatLine("RemoveUnusedNodes", "Failed to remove the storage driver node from the base template."), log);
                        SimpleLog.WriteDebugLog(FormatLogString.FormatMethodReturn("RemoveUnusedNodes", false), log);
                        return false;
                    }
                }

                // Remove BIOS configuration.
                if (!input.SetBIOSConfig)
                {
                    // An empty class makes GetNodeXPath build a name-only pattern of the form
                    // //node[@name='...'], so any group with that name is removed.
                    string sClassForNode = string.Empty;
                    nodeXPath = GetNodeXPath(
                        TaskSequenceConstants.TaskSequenceNodeNameForGroup,
                        sClassForNode,
                        TaskSequenceConstants.TaskSequenceGroupNameForConfigureHardware);
                    if (!RemoveNodesFromXml(templateXmlDoc, nodeXPath))
                    {
                        SimpleLog.WriteLog(FormatLogString.FormatLine("RemoveUnusedNodes", "Failed to remove the BIOS configuration node from the template."), log);
                        SimpleLog.WriteDebugLog(FormatLogString.FormatMethodReturn("RemoveUnusedNodes", false), log);
                        return false;
                    }
                }

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodReturn("RemoveUnusedNodes", true), log);
                return true;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
                return false;
            }
        }

        /// <summary>
        /// After removing some steps and associated groups, adjust rebootstep variable checks to
        /// ensure rebootsteps are counted correctly. Because we remove some steps and groups,
        /// the RebootStep variable becomes misleading - it is used as a count to signal that a
        /// specific reboot step/group should be performed. Because we remove
        /// steps/groups, RebootStep will never reach some RebootStep variables, and those
        /// steps/groups will be skipped.
        /// </summary>
        bool AdjustRebootStepValueCheck(XmlDocument templateXmlDoc)
        {
            // Selects, in document order, every condition Value variable that has a sibling
            // variable whose text is RebootStep, and writes a running count as its text. If three
            // matches exist, they receive 1, 2 and 3 in the order they appear, whatever they held
            // before.
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("AdjustRebootStepValueCheck"), log);

                // Example rebootstep:
                //
                //      <variable name="Value">
                //        <variable type="Step" property="ExecutionStatus"/>
                //        <variable>RebootStep</variable>
                //        <value>2</value>
                //        <value>0</value>
                //      </variable>

                // Prepare the search for ALL step, action and group conditions.
                string groupOrStepXPath = "//condition/" +
                    "expression/variable[(@name='Value') and (../variable/text()='RebootStep')]";
                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("AdjustRebootStepValueCheck", "groupOrStepXPath", groupOrStepXPath), log);

                // Find all nodes.
                XmlNodeList nodeList = templateXmlDoc.SelectNodes(groupOrStepXPath);
                // The counter is incremented before use, so the first match gets 1.
                int rebootStepValueId = 0; // Start with 1!
                foreach (XmlNode node in nodeList)
                {
                    rebootStepValueId++;
                    SimpleLog.WriteDebugLog(FormatLogString.FormatLine("AdjustRebootStepValueCheck", "node={0}, rebootStepValue={1}", node.Name, rebootStepValueId), log);

                    // Adjust attributes to reflect rebootstepvalue.
                    node.InnerText = rebootStepValueId.ToString();
                }

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("AdjustRebootStepValueCheck"), log);
                return true;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
                return false;
            }
        }

        /// <summary>
        /// Removes every reboot step of the kit's reboot type and then every condition element
        /// directly under a group. The removed counter is reused and logged separately for each
        /// pass.
        /// </summary>
        bool RemoveAllRebootVarSteps(XmlDocument templateXmlDoc)
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("RemoveAllRebootVarSteps"), log);
                int removed = 0;

                // Remove reboot steps.
                string x = "//step[@type='HPClientRebootTask']";
                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("RemoveAllRebootVarSteps", "Removing reboot steps..."), log);
                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("RemoveAllRebootVarSteps", "XPath", x), log);
                XMLHelper._RemoveNodesFromDoc(templateXmlDoc, x, out removed);
                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("RemoveAllRebootVarSteps", "Number of steps removed=", removed.ToString()), log);

                // Remove group conditions.
                x = "//group/condition";
                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("RemoveAllRebootVarSteps", "Removing RebootStep conditions for groups..."), log);
                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("RemoveAllRebootVarSteps", "XPath", x), log);
                // This pass removes conditions under groups of any kind, not only conditions that
                // test RebootStep.
                XMLHelper._RemoveNodesFromDoc(templateXmlDoc, x, out removed);
                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("RemoveAllRebootVarSteps", "Number of steps removed=", removed.ToString()), log);

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("RemoveAllRebootVarSteps"), log);
                return true;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
                return false;
            }
        }

        /// <summary>
        /// Guards against an empty XPath or a null document, then delegates to XMLHelper. Success
        /// only means the call did not throw, whatever the number removed, zero included.
        /// </summary>
        bool RemoveNodesFromXml(XmlDocument doc, String nodeXPath)
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("RemoveNodeFromXml"), log);

                if (String.IsNullOrEmpty(nodeXPath))
                {
                    SimpleLog.WriteLog("XPath is undefined. Cannot remove node(s).", log);
                    return false;
                }

                if (doc == null)
                {
                    SimpleLog.WriteLog("The XML document is undefined. Cannot remove node(s).", log);
                    return false;
                }

                int numRemoved = 0;
                XMLHelper._RemoveNodesFromDoc(doc, nodeXPath, out numRemoved);

                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("RemoveNodeFromXml", "Number of nodes removed={0}", numRemoved), log);

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodReturn("RemoveNodeFromXml", true), log);
                return true;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteDebugLog(String.Format("Failed to remove node (nodeXPath={0}).", nodeXPath), log);
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
                return false;
            }
        }

        /// <summary>
        /// The shorter overloads pass empty strings, which select the plain //name form.
        /// </summary>
        String GetNodeXPath(String nodeName)
        {
            return GetNodeXPath(nodeName, string.Empty, string.Empty);
        }

        String GetNodeXPath(String nodeName, String nodeType)
        {
            return GetNodeXPath(nodeName, nodeType, string.Empty);
        }

        String GetNodeXPath(String nodeName, String nodeType, string nodeNameAttribute)
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("GetNodeXPath"), log);
                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("GetNodeXPath", "nodeName={0}, nodeType={1}, nodeNameAttribute={2}", nodeName, nodeType, nodeNameAttribute), log);

                String nodeXPath = String.Empty;
                if (string.IsNullOrEmpty(nodeName))
                {
                    SimpleLog.WriteLog("Cannot form the XPath for the node. The node name is not defined.", log);
                    return nodeXPath;
                }

                if (string.IsNullOrEmpty(nodeType) == false &&
                    string.IsNullOrEmpty(nodeNameAttribute) == false)
                {
                    nodeXPath = String.Format("//{0}[@type='{1}' and @name='{2}']", nodeName, nodeType, nodeNameAttribute);
                }
                else if (string.IsNullOrEmpty(nodeNameAttribute) == false)
                {
                    nodeXPath = String.Format("//{0}[@name='{1}']", nodeName, nodeNameAttribute);
                }
                else
                {
                    nodeXPath = String.Format("//{0}", nodeName);
                }

                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("GetNodeXPath", "nodeXPath", nodeXPath), log);
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("GetNodeXPath"), log);
                return nodeXPath;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteDebugLog(String.Format("Failed to form the XPath for the step node, nodeType={0}, nodeName={1}).", nodeType, nodeName), log);
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
                return string.Empty;
            }
        }

        /// <summary>
        /// Every reboot step found must have both a UserAccount and a UserPassword variable under
        /// defaultVarList; otherwise the method stops with false, and steps already visited keep
        /// their new account. Only the account text is written here, while the password value is
        /// set later on the server object by UpdatePasswordInRebootTasks.
        /// </summary>
        bool UpdateCredentials(TaskSequenceInput input, ref XmlDocument templateXmlDoc)
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("UpdateCredentials"), log);

                // Formulate the xpath to find HPClientRebootTask steps.
                string xPath = "//step[@type='HPClientRebootTask']";

                // Find the reboot step nodes in the xml doc.
                XmlNodeList nodeList = templateXmlDoc.SelectNodes(xPath);
                if (nodeList == null)
                {
                    SimpleLog.WriteErrorLog(FormatLogString.FormatErrorLine("UpdateCredentials", "Failed to find reboot steps."), log);
                    return false;
                }

                // Zero matches is not an error: the loop does nothing and the method returns true.
                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("UpdateCredentials", "Found reboot steps=", nodeList.Count.ToString()), log);
                foreach (XmlNode node in nodeList)
                {
                    //
                    // Search for each reboot step node, then extract the credential elements and update the account name.
                    //
                    XmlNode userAccountNode = node.SelectSingleNode("defaultVarList/variable[@property='UserAccount']");
                    XmlNode userPassNode = node.SelectSingleNode("defaultVarList/variable[@property='UserPassword']");

                    if (userAccountNode == null || userPassNode == null)
                    {
                        SimpleLog.WriteErrorLog(FormatLogString.FormatErrorLine("UpdateCredentials", "Failed to find reboot step credential nodes."), log);
                        return false;
                    }

                    // Setting InnerText replaces the variable's content with the trimmed account
                    // name from the dialog.
                    userAccountNode.InnerText = input.AccountName;

                    SimpleLog.WriteDebugLog(FormatLogString.FormatLine("UpdateCredentials", "set user account and password for step={0}, node type={1}", userPassNode.Name.ToString(), userPassNode.NodeType.ToString()), log);
                }

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodReturn("UpdateCredentials", true), log);
                return true;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("UpdateCredentials", "Failed to update credentials."), log);
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
                return false;
            }
        }

        /// <summary>
        /// Replace the dummy package ids in the xml file to the actual package ids,
        /// and replace the OS package id with the actual id.
        /// </summary>
        bool ReplaceDummyPackageIds(TaskSequenceInput input, ref string templateXml)
        {
            // Each Replace swaps every occurrence in the text. The OS id fills only the
            // placeholder for the chosen kind, so the other kind's placeholder stays as it was,
            // and an empty id also leaves its placeholder in place. Returns false only if
            // something throws.
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("ReplaceDummyPackageIds"), log);

                // OS package id
                if (input.IsOSImage)
                {
                    // Replace XXX00006 placeholder with the actual id for OS Image package.
                    if (!String.IsNullOrEmpty(input.OSPackageId))
                    {
                        // This placeholder is filled only when a WIM image was chosen.
                        templateXml = templateXml.Replace("XXX00006", input.OSPackageId);
                    }
                }
                else
                {
                    // Replace XXX00003 placeholder with the actual id for OSInstall package.
                    if (!String.IsNullOrEmpty(input.OSPackageId))
                    {
                        templateXml = templateXml.Replace("XXX00003", input.OSPackageId);
                    }
                }

                // Support Tools package id - Replace XXX00001 placeholder with the actual id for the Support Tools package.
                if (!String.IsNullOrEmpty(input.HPClientSupportToolsPackageId))
                {
                    // The support tools id and the configuration id are substituted regardless of
                    // template type.
                    templateXml = templateXml.Replace("XXX00001", input.HPClientSupportToolsPackageId);
                }

                // HW Config package id - Replace XXX00002 placeholder with the actual id for the BIOS configuration package.
                if (!String.IsNullOrEmpty(input.HpClientHWConfigPackageId))
                {
                    templateXml = templateXml.Replace("XXX00002", input.HpClientHWConfigPackageId);
                }

                // Done...
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodReturn("ReplaceDummyPackageIds", true), log);
                return true;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
                return false;
            }
        }

        /// <summary>
        /// Index 0 is the prompt and -1 means nothing is selected, so only index 1 and above yield
        /// an id; otherwise the result is empty.
        /// </summary>
        String GetPackageIdFromSelectedItem(ComboBox comboBox)
        {
            String packageId = String.Empty;
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("GetPackageIdFromSelectedItem"), log);
                int selectedIndex = comboBox.SelectedIndex;
                if (selectedIndex > 0) // First item in the combobox is a label or prompt based on the label.
                {
                    CustomComboBoxItem item = (CustomComboBoxItem)comboBox.Items[selectedIndex];
                    if (item != null)
                    {
                        packageId = item.HiddenValue;
                    }
                }

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodReturn("GetPackageIdFromSelectedItem", packageId), log);
                return packageId;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
                return packageId;
            }
        }

        /// <summary>
        /// A whitespace-only password counts as empty: "   " fails and " a " passes.
        /// </summary>
        bool IsPasswordValid(string password)
        {
            if (password.Trim().Length > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// With isFirstSelectionPrompt true, SelectedIndex -1 or 0 fails and 1 passes; with it
        /// false, index 0 passes. When isRequired is false, anything is accepted.
        /// </summary>
        bool IsComboBoxCurrentSelectionValid(ComboBox comboBox, bool isRequired, bool isFirstSelectionPrompt)
        {
            if (!isRequired)
            {
                // No need to do anything if this item is not required.
                return true;
            }

            // Only check that something is selected, other than a leading prompt item.
            if (comboBox.SelectedIndex >= (isFirstSelectionPrompt ? 1 : 0))
            {
                return true;
            }

            // If we got here, something is wrong...
            return false;
        }

        /// <summary>
        /// Disables everything first so nothing can be edited before the background load completes,
        /// then wires the error providers and sets the text and hardware items. The connection must
        /// be stored before RunWorkerAsync, because GetData queries through it.
        /// </summary>
        private void HPClientCreateTaskSequenceDialog_Load(object sender, EventArgs e)
        {
            string methodName = "FormLoad";
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart(methodName), log);

                this.EnableControls(false);

                SetupErrorProviders(); // First time initialize and setup the error providers.

                PopulateLabelsAndDescriptions();
                PopulateHardwareConfigItems();

                // The cast requires the host's connection manager to be a WqlConnectionManager; if
                // it throws, the catch below logs it and the worker is not started.
                connection = (WqlConnectionManager)base.PageData.ConnectionManager;

                // Invoke the background method.
                backgroundWorkerForTSDialog.WorkerReportsProgress = false;
                backgroundWorkerForTSDialog.WorkerSupportsCancellation = true;
                // RunWorkerAsync throws InvalidOperationException on a worker that is already
                // running, so it is started only when idle.
                if (!backgroundWorkerForTSDialog.IsBusy)
                {
                    backgroundWorkerForTSDialog.RunWorkerAsync();
                }
                
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd(methodName), log);
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message), log);
            }
        }

        #region Component Designer generated code
        
        // Required designer variable.
        System.ComponentModel.IContainer components = null;

        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            // components owns the error providers created in InitializeComponent, so disposing it
            // releases them along with the form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor.
        /// The Forms designer might not be able to load this method if it was changed manually.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HPClientCreateTaskSequenceDialog));
            this.taskSequenceNameLabel = new System.Windows.Forms.Label();
            this.taskSequenceName = new System.Windows.Forms.TextBox();
            this.taskSequenceNameMaxLen = new System.Windows.Forms.Label();
            this.hwConfigBox = new System.Windows.Forms.GroupBox();
            this.hwConfigCheckListBox = new System.Windows.Forms.CheckedListBox();
            this.hwConfigLabel = new System.Windows.Forms.Label();
            this.networkAccountBox = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.password2Box = new System.Windows.Forms.TextBox();
            this.password2Label = new System.Windows.Forms.Label();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.passwordBox = new System.Windows.Forms.TextBox();
            this.accountNameLabel = new System.Windows.Forms.Label();
            this.accountName = new System.Windows.Forms.TextBox();
            this.networkAccountDesc = new System.Windows.Forms.Label();
            this.osBox = new System.Windows.Forms.GroupBox();
            this.osPackageSelectionLabel = new System.Windows.Forms.Label();
            this.packageSelection = new System.Windows.Forms.ComboBox();
            this.osInstallButton = new System.Windows.Forms.RadioButton();
            this.osWimButton = new System.Windows.Forms.RadioButton();
            this.cancelButton = new System.Windows.Forms.Button();
            this.createButton = new System.Windows.Forms.Button();
            this.requiredPackagesBox = new System.Windows.Forms.GroupBox();
            this.requiredPackages = new System.Windows.Forms.ListBox();
            this.nameErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.hwConfigListErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.accountNameErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.passwordErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.osPackageErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.requiredPackagesErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.backgroundWorkerForTSDialog = new System.ComponentModel.BackgroundWorker();
            this.hwConfigBox.SuspendLayout();
            this.networkAccountBox.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.osBox.SuspendLayout();
            this.requiredPackagesBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nameErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.hwConfigListErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.accountNameErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.passwordErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.osPackageErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.requiredPackagesErrorProvider)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // taskSequenceNameLabel
            // 
            this.taskSequenceNameLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.taskSequenceNameLabel.AutoSize = true;
            this.taskSequenceNameLabel.Location = new System.Drawing.Point(3, 6);
            this.taskSequenceNameLabel.Name = "taskSequenceNameLabel";
            this.taskSequenceNameLabel.Padding = new System.Windows.Forms.Padding(DialogHorizontalMarginToControls, 0, 0, 0);
            this.taskSequenceNameLabel.Size = new System.Drawing.Size(124, 15);
            this.taskSequenceNameLabel.TabIndex = 0;
            this.taskSequenceNameLabel.Text = "task sequence name";
            this.taskSequenceNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // taskSequenceName
            // 
            this.taskSequenceName.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.taskSequenceName.Location = new System.Drawing.Point(133, 3);
            this.taskSequenceName.Margin = new System.Windows.Forms.Padding(3, 3, 43, 3);
            this.taskSequenceName.MaxLength = 50;
            this.taskSequenceName.Name = "taskSequenceName";
            this.taskSequenceName.Size = new System.Drawing.Size(446, 23);
            this.taskSequenceName.TabIndex = 1;
            this.taskSequenceName.TextChanged += new System.EventHandler(this.taskSequenceName_Validated);
            // 
            // taskSequenceNameMaxLen
            // 
            this.taskSequenceNameMaxLen.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.taskSequenceNameMaxLen.AutoSize = true;
            this.taskSequenceNameMaxLen.Location = new System.Drawing.Point(625, 6);
            this.taskSequenceNameMaxLen.Name = "taskSequenceNameMaxLen";
            this.taskSequenceNameMaxLen.Size = new System.Drawing.Size(126, 15);
            this.taskSequenceNameMaxLen.TabIndex = 2;
            this.taskSequenceNameMaxLen.Text = "(maximum length=50)";
            this.taskSequenceNameMaxLen.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // hwConfigBox
            // 
            this.hwConfigBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.hwConfigBox.Controls.Add(this.hwConfigCheckListBox);
            this.hwConfigBox.Controls.Add(this.hwConfigLabel);
            this.hwConfigBox.Location = new System.Drawing.Point(3, 291);
            this.hwConfigBox.Margin = new System.Windows.Forms.Padding(3, DialogHorizontalMarginToControls, 3, DialogHorizontalMarginToControls);
            this.hwConfigBox.Name = "hwConfigBox";
            this.hwConfigBox.Size = new System.Drawing.Size(389, 140);
            this.hwConfigBox.TabIndex = 5;
            this.hwConfigBox.TabStop = false;
            this.hwConfigBox.Text = "hardware configuration";
            // 
            // hwConfigCheckListBox
            // 
            this.hwConfigCheckListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.hwConfigCheckListBox.CheckOnClick = true;
            this.hwConfigCheckListBox.FormattingEnabled = true;
            this.hwConfigCheckListBox.Location = new System.Drawing.Point(22, 72);
            this.hwConfigCheckListBox.Name = "hwConfigCheckListBox";
            this.hwConfigCheckListBox.Size = new System.Drawing.Size(305, 58);
            this.hwConfigCheckListBox.TabIndex = 5;
            // 
            // hwConfigLabel
            // 
            this.hwConfigLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.hwConfigLabel.Location = new System.Drawing.Point(22, 24);
            this.hwConfigLabel.Name = "hwConfigLabel";
            this.hwConfigLabel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 8);
            this.hwConfigLabel.Size = new System.Drawing.Size(343, 44);
            this.hwConfigLabel.TabIndex = 0;
            this.hwConfigLabel.Text = "select the item(s) to add to this task sequence.";
            this.hwConfigLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // networkAccountBox
            // 
            this.networkAccountBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.networkAccountBox.Controls.Add(this.tableLayoutPanel4);
            this.networkAccountBox.Controls.Add(this.networkAccountDesc);
            this.networkAccountBox.Location = new System.Drawing.Point(3, 44);
            this.networkAccountBox.Margin = new System.Windows.Forms.Padding(3, DialogHorizontalMarginToControls, 3, DialogHorizontalMarginToControls);
            this.networkAccountBox.Name = "networkAccountBox";
            this.networkAccountBox.Size = new System.Drawing.Size(389, 227);
            this.networkAccountBox.TabIndex = 2;
            this.networkAccountBox.TabStop = false;
            this.networkAccountBox.Text = "credentials";
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel4.ColumnCount = 2;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.Controls.Add(this.password2Box, 1, 2);
            this.tableLayoutPanel4.Controls.Add(this.password2Label, 0, 2);
            this.tableLayoutPanel4.Controls.Add(this.passwordLabel, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.passwordBox, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.accountNameLabel, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.accountName, 1, 0);
            this.tableLayoutPanel4.Location = new System.Drawing.Point(16, 117);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 3;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel4.Size = new System.Drawing.Size(367, 91);
            this.tableLayoutPanel4.TabIndex = 12;
            // 
            // password2Box
            // 
            this.password2Box.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.password2Box.Location = new System.Drawing.Point(111, 63);
            this.password2Box.Margin = new System.Windows.Forms.Padding(3, 3, 80, 3);
            this.password2Box.Name = "password2Box";
            this.password2Box.PasswordChar = '*';
            this.password2Box.Size = new System.Drawing.Size(200, 23);
            this.password2Box.TabIndex = 4;
            this.password2Box.UseSystemPasswordChar = true;
            this.password2Box.TextChanged += new System.EventHandler(this.passwordBox_Validated);
            // 
            // password2Label
            // 
            this.password2Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.password2Label.AutoSize = true;
            this.password2Label.Location = new System.Drawing.Point(3, 67);
            this.password2Label.Name = "password2Label";
            this.password2Label.Size = new System.Drawing.Size(102, 15);
            this.password2Label.TabIndex = 11;
            this.password2Label.Text = "confirm password";
            this.password2Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // passwordLabel
            // 
            this.passwordLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.passwordLabel.AutoSize = true;
            this.passwordLabel.Location = new System.Drawing.Point(3, 36);
            this.passwordLabel.Name = "passwordLabel";
            this.passwordLabel.Size = new System.Drawing.Size(57, 15);
            this.passwordLabel.TabIndex = 8;
            this.passwordLabel.Text = "password";
            this.passwordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // passwordBox
            // 
            this.passwordBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.passwordBox.Location = new System.Drawing.Point(111, 32);
            this.passwordBox.Margin = new System.Windows.Forms.Padding(3, 3, 80, 3);
            this.passwordBox.Name = "passwordBox";
            this.passwordBox.Size = new System.Drawing.Size(200, 23);
            this.passwordBox.TabIndex = 3;
            this.passwordBox.UseSystemPasswordChar = true;
            this.passwordBox.TextChanged += new System.EventHandler(this.passwordBox_Validated);
            // 
            // accountNameLabel
            // 
            this.accountNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.accountNameLabel.AutoSize = true;
            this.accountNameLabel.Location = new System.Drawing.Point(3, 7);
            this.accountNameLabel.Name = "accountNameLabel";
            this.accountNameLabel.Size = new System.Drawing.Size(83, 15);
            this.accountNameLabel.TabIndex = 6;
            this.accountNameLabel.Text = "account name";
            this.accountNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // accountName
            // 
            this.accountName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.accountName.Location = new System.Drawing.Point(111, 3);
            this.accountName.Margin = new System.Windows.Forms.Padding(3, 3, 80, 3);
            this.accountName.Name = "accountName";
            this.accountName.Size = new System.Drawing.Size(200, 23);
            this.accountName.TabIndex = 2;
            this.accountName.TextChanged += new System.EventHandler(this.accountName_Validated);
            // 
            // networkAccountDesc
            // 
            this.networkAccountDesc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.networkAccountDesc.Location = new System.Drawing.Point(17, 30);
            this.networkAccountDesc.Name = "networkAccountDesc";
            this.networkAccountDesc.Size = new System.Drawing.Size(366, 80);
            this.networkAccountDesc.TabIndex = 7;
            this.networkAccountDesc.Text = "enter administrator-level credentials to access shares and wmi on the site server" +
                "";
            this.networkAccountDesc.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // osBox
            // 
            this.osBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.osBox.Controls.Add(this.osPackageSelectionLabel);
            this.osBox.Controls.Add(this.packageSelection);
            this.osBox.Controls.Add(this.osInstallButton);
            this.osBox.Controls.Add(this.osWimButton);
            this.osBox.Location = new System.Drawing.Point(398, 44);
            this.osBox.Margin = new System.Windows.Forms.Padding(3, DialogHorizontalMarginToControls, 3, DialogHorizontalMarginToControls);
            this.osBox.Name = "osBox";
            this.osBox.Size = new System.Drawing.Size(359, 227);
            this.osBox.TabIndex = 6;
            this.osBox.TabStop = false;
            this.osBox.Text = "operating system installation";
            // 
            // osPackageSelectionLabel
            // 
            this.osPackageSelectionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.osPackageSelectionLabel.Location = new System.Drawing.Point(20, 111);
            this.osPackageSelectionLabel.Name = "osPackageSelectionLabel";
            this.osPackageSelectionLabel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 8);
            this.osPackageSelectionLabel.Size = new System.Drawing.Size(299, 62);
            this.osPackageSelectionLabel.TabIndex = 3;
            this.osPackageSelectionLabel.Text = "operating system package to use";
            this.osPackageSelectionLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // packageSelection
            // 
            this.packageSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.packageSelection.FormattingEnabled = true;
            this.packageSelection.Location = new System.Drawing.Point(22, 179);
            this.packageSelection.Name = "packageSelection";
            this.packageSelection.Size = new System.Drawing.Size(294, 23);
            this.packageSelection.TabIndex = 8;
            this.packageSelection.SelectedIndexChanged += new System.EventHandler(this.osPackageSelection_Validated);
            // 
            // osInstallButton
            // 
            this.osInstallButton.AutoSize = true;
            this.osInstallButton.Location = new System.Drawing.Point(19, 70);
            this.osInstallButton.Name = "osInstallButton";
            this.osInstallButton.Size = new System.Drawing.Size(119, 19);
            this.osInstallButton.TabIndex = 7;
            this.osInstallButton.Text = "scripted OS install";
            this.osInstallButton.UseVisualStyleBackColor = true;
            this.osInstallButton.CheckedChanged += new System.EventHandler(this.osInstallButton_CheckedChanged);
            // 
            // osWimButton
            // 
            this.osWimButton.AutoSize = true;
            this.osWimButton.Checked = true;
            this.osWimButton.Location = new System.Drawing.Point(19, 39);
            this.osWimButton.Name = "osWimButton";
            this.osWimButton.Size = new System.Drawing.Size(141, 19);
            this.osWimButton.TabIndex = 6;
            this.osWimButton.TabStop = true;
            this.osWimButton.Text = "use an OS WIM image";
            this.osWimButton.UseVisualStyleBackColor = true;
            this.osWimButton.CheckedChanged += new System.EventHandler(this.osWimButton_CheckedChanged);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.AutoSize = true;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(79, 5);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(70, 25);
            this.cancelButton.TabIndex = 7;
            this.cancelButton.Text = "cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // createButton
            // 
            this.createButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.createButton.AutoSize = true;
            this.createButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.createButton.Location = new System.Drawing.Point(3, 5);
            this.createButton.Name = "createButton";
            this.createButton.Size = new System.Drawing.Size(70, 25);
            this.createButton.TabIndex = 8;
            this.createButton.Text = "create";
            this.createButton.UseVisualStyleBackColor = true;
            this.createButton.Click += new System.EventHandler(this.createButton_Click);
            // 
            // requiredPackagesBox
            // 
            this.requiredPackagesBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.requiredPackagesBox.Controls.Add(this.requiredPackages);
            this.requiredPackagesBox.Location = new System.Drawing.Point(398, 291);
            this.requiredPackagesBox.Margin = new System.Windows.Forms.Padding(3, DialogHorizontalMarginToControls, 3, DialogHorizontalMarginToControls);
            this.requiredPackagesBox.Name = "requiredPackagesBox";
            this.requiredPackagesBox.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.requiredPackagesBox.Size = new System.Drawing.Size(359, 140);
            this.requiredPackagesBox.TabIndex = 9;
            this.requiredPackagesBox.TabStop = false;
            this.requiredPackagesBox.Text = "required hp client packages";
            // 
            // requiredPackages
            // 
            this.requiredPackages.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.requiredPackages.BackColor = System.Drawing.SystemColors.Control;
            this.requiredPackages.FormattingEnabled = true;
            this.requiredPackages.ItemHeight = 15;
            this.requiredPackages.Location = new System.Drawing.Point(22, 50);
            this.requiredPackages.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.requiredPackages.Name = "requiredPackages";
            this.requiredPackages.ScrollAlwaysVisible = true;
            this.requiredPackages.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.requiredPackages.Size = new System.Drawing.Size(294, 79);
            this.requiredPackages.TabIndex = 9;
            this.requiredPackages.SelectedIndexChanged += new System.EventHandler(this.requiredPackages_Validated);
            // 
            // nameErrorProvider
            // 
            this.nameErrorProvider.ContainerControl = this;
            // 
            // hwConfigListErrorProvider
            // 
            this.hwConfigListErrorProvider.ContainerControl = this;
            // 
            // accountNameErrorProvider
            // 
            this.accountNameErrorProvider.ContainerControl = this;
            // 
            // passwordErrorProvider
            // 
            this.passwordErrorProvider.ContainerControl = this;
            // 
            // osPackageErrorProvider
            // 
            this.osPackageErrorProvider.ContainerControl = this;
            // 
            // requiredPackagesErrorProvider
            // 
            this.requiredPackagesErrorProvider.ContainerControl = this;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 52F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 48F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.requiredPackagesBox, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.networkAccountBox, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.osBox, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.hwConfigBox, 0, 2);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 8);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 60.70288F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 39.29712F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(760, 493);
            this.tableLayoutPanel1.TabIndex = DialogHorizontalMarginToControls;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel3, 2);
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.Controls.Add(this.cancelButton, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.createButton, 0, 0);
            this.tableLayoutPanel3.Location = new System.Drawing.Point(605, 444);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(3, 3, 3, DialogVerticalMarginToControls);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.Size = new System.Drawing.Size(152, 33);
            this.tableLayoutPanel3.TabIndex = 11;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel2, 2);
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.taskSequenceNameLabel, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.taskSequenceName, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.taskSequenceNameMaxLen, 2, 0);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(754, 28);
            this.tableLayoutPanel2.TabIndex = 11;
            // 
            // backgroundWorkerForTSDialog
            // 
            this.backgroundWorkerForTSDialog.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerForTSDialog_DoWork);
            this.backgroundWorkerForTSDialog.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerForTSDialog_RunWorkerCompleted);
            // 
            // HPClientCreateTaskSequenceDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(767, 507);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "HPClientCreateTaskSequenceDialog";
            this.ShowInTaskbar = true;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "create hp client deployment task sequence";
            this.Load += new System.EventHandler(this.HPClientCreateTaskSequenceDialog_Load);
            this.hwConfigBox.ResumeLayout(false);
            this.networkAccountBox.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.osBox.ResumeLayout(false);
            this.osBox.PerformLayout();
            this.requiredPackagesBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nameErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.hwConfigListErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.accountNameErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.passwordErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.osPackageErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.requiredPackagesErrorProvider)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #region Controls
        System.Windows.Forms.Label taskSequenceNameLabel;
        /// <summary>
        /// The designer MaxLength of 50 matches the 50-character limit in ValidateTaskSequenceName.
        /// </summary>
        System.Windows.Forms.TextBox taskSequenceName;
        System.Windows.Forms.Label taskSequenceNameMaxLen;
        System.Windows.Forms.GroupBox hwConfigBox;
        System.Windows.Forms.Label hwConfigLabel;
        /// <summary>
        /// Item order matters, because checked index 0 is read as the BIOS choice.
        /// </summary>
        System.Windows.Forms.CheckedListBox hwConfigCheckListBox;
        System.Windows.Forms.GroupBox networkAccountBox;
        System.Windows.Forms.Label networkAccountDesc;
        System.Windows.Forms.Label accountNameLabel;
        System.Windows.Forms.TextBox accountName;
        System.Windows.Forms.Label passwordLabel;
        System.Windows.Forms.TextBox password2Box;
        System.Windows.Forms.TextBox passwordBox;
        System.Windows.Forms.GroupBox osBox;
        /// <summary>
        /// The first item is the do-not-select entry added by PopulateOSPackages, and packages
        /// follow from index 1.
        /// </summary>
        System.Windows.Forms.ComboBox packageSelection;
        /// <summary>
        /// Enabled only for the Windows XP template.
        /// </summary>
        System.Windows.Forms.RadioButton osInstallButton;
        System.Windows.Forms.RadioButton osWimButton;
        System.Windows.Forms.Label osPackageSelectionLabel;
        System.Windows.Forms.Button cancelButton;
        System.Windows.Forms.Button createButton;
        System.Windows.Forms.Label password2Label;
        System.Windows.Forms.GroupBox requiredPackagesBox;
        System.Windows.Forms.ErrorProvider nameErrorProvider;
        System.Windows.Forms.ErrorProvider hwConfigListErrorProvider;
        System.Windows.Forms.ErrorProvider accountNameErrorProvider;
        System.Windows.Forms.ErrorProvider passwordErrorProvider;
        System.Windows.Forms.ErrorProvider osPackageErrorProvider;
        System.Windows.Forms.ErrorProvider requiredPackagesErrorProvider;
        /// <summary>
        /// A display-only list with SelectionMode None; its item order supplies the two required
        /// package ids.
        /// </summary>
        System.Windows.Forms.ListBox requiredPackages;
        System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        /// <summary>
        /// DoWork runs GetData off the UI thread, and RunWorkerCompleted runs PopulateData back on
        /// it.
        /// </summary>
        System.ComponentModel.BackgroundWorker backgroundWorkerForTSDialog;

        #endregion
    }
}
