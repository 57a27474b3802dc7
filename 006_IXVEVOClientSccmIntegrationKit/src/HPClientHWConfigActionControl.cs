/*
 * Edits one hardware-configuration step in the Configuration Manager task sequence editor: the
 * step's name, its description, the BIOS configuration file the step applies, and the package it
 * runs from. The page-data constructor sets up logging, builds the controls, looks up the single
 * hardware-configuration package and fills the defaults. The Load handler then either keeps those
 * defaults for a new step or restores the saved PropertyManager values. ValidateInput runs after
 * most changes and adds the step's tree node to, or removes it from, the editor's invalid list,
 * and ApplyChanges writes the six step properties back. The flag isInitialized, the prompt-index
 * boundary, configFilePath and PackageId are shared across these methods, and most methods log
 * exceptions instead of letting them propagate.
 */
namespace IXVEVO.Client.SccmIntegrationKit
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;
    using System.Windows.Forms;
    using Microsoft.ConfigurationManagement.AdminConsole;
    using Microsoft.ConfigurationManagement.AdminConsole.OsdCommon;
    using Microsoft.ConfigurationManagement.AdminConsole.TaskSequenceEditor;
    using Microsoft.ConfigurationManagement.ManagementProvider;
    using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;

    using IXVEVO.Client.SccmCommon;
    using System.IO;
    using IXVEVO.Client.Common;
    using IXVEVO.Client.SccmIntegrationKit.Package;


    [ToolboxItem(false)]
    public partial class HPClientHWConfigActionControl : SmsOsdEditorPageControl
    {
        /// <summary>
        /// Log file name handed to GetLogFilePath in InitializeLogFile; the returned path is what
        /// SimpleLog writes to.
        /// </summary>
        private const string LogFileName = "hpclient_configurehardware.log";

        /// <summary>
        /// The integer value of each option is what ApplyChanges saves as ConfigurationType, and
        /// SetDefaultValues uses it directly as the configType combo index.
        /// </summary>
        private enum HWConfigurationOptions 
        { 
            /// <summary>
            /// Returned by GetSelectedConfigurationType only when it throws; ValidateInput's
            /// default branch treats it as invalid.
            /// </summary>
            None = -1, 
            /// <summary>
            /// Index 0 in configType, which is the only item FillControls adds.
            /// </summary>
            SetBIOSConfiguration = 0
        };

        /// <summary>
        /// Full module path logged at load and again at the end of construction; falls back to the
        /// class name if the module lookup throws.
        /// </summary>
        private string module = string.Empty;
        /// <summary>
        /// Folder that holds the configuration files; set on every FillConfigurationFiles call and
        /// passed to the view dialog by both buttons.
        /// </summary>
        private string configFilePath = string.Empty;
        /// <summary>
        /// Source of the log file path and the debug-log switch in InitializeLogFile.
        /// </summary>
        private SccmBase sccmBase;
        /// <summary>
        /// Taken from the page data in the constructor; it must be set before GetHWConfigPackage,
        /// which queries through it.
        /// </summary>
        private WqlConnectionManager connection;
        /// <summary>
        /// Filled by GetLogFilePath through its out parameter; any text in it means the log was not
        /// created.
        /// </summary>
        private string error = string.Empty;
        /// <summary>
        /// Index of the first real file in configFileDropdown; FillConfigurationFiles sets it to 1
        /// because index 0 holds the prompt item, so any SelectedIndex below it means no file is
        /// chosen.
        /// </summary>
        private int minimumIndexOfSelectedConfigFile;
        /// <summary>
        /// Stays null when InitializeLogFile fails, and every logging call in this class is still
        /// passed this value.
        /// </summary>
        private SimpleLog log;

        /// <summary>
        /// HiddenValue of the selected package item; written to PackageID by GetHWConfigPackage and
        /// ApplyChanges, and cleared by ValidateInput when no package is selected.
        /// </summary>
        private string PackageId = string.Empty;
        /// <summary>
        /// Stays false while the constructor and Load fill controls programmatically, so the change
        /// handlers that check it do not mark the page dirty during setup.
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// Does not call InitializeComponent, so no child controls exist on an instance built this
        /// way.
        /// </summary>
        public HPClientHWConfigActionControl()
        {
        }

        /// <summary>
        /// Builds the page for one task sequence step from the editor's page data.
        /// </summary>
        public HPClientHWConfigActionControl(SmsPageData PageData) : base(PageData)
        {
            try
            {
                // Created first because InitializeLogFile reads the log path and debug setting
                // from it, and every later step writes to that log.
                sccmBase = new Sccm2007();
                InitializeLogFile();
                WriteLogLoadModule();

                InitializeComponent();        
                FillLabels();

                // The package lookup below needs this connection, so the assignment must come
                // before GetHWConfigPackage.
                connection = (WqlConnectionManager)PageData.ConnectionManager;
                // Runs before FillControls so that the ValidateInput call reached through
                // SetDefaultValues already finds the package item and does not flag the package as
                // missing.
                GetHWConfigPackage();
                FillControls();

                SetupErrorProviders();
                WriteLogEndModule();
            }
            catch (Exception e)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, e.Message),
                        log);

                // On any failure during construction the editable inputs and both buttons are
                // disabled; the package dropdown is left as it is.
                EnableControls(false);
            }
        }//End of HPClientHWConfigActionControl

        private void SetupErrorProviders()
        {
            try
            {
                // Pairs each ErrorProvider with the dropdown it reports on; ValidateInput later
                // calls SetError on these same pairs.
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("SetupErrProviders"), log);
                
                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("SetupErrProviderForControl", "control name", configFileDropdown.Name), log);
                KitUtilities.SetupErrorProviderForControl(errorConfigFile, configFileDropdown);

                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("SetupErrProviderForControl", "control name", package.Name), log);
                KitUtilities.SetupErrorProviderForControl(errorPackage, package);

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("SetupErrProviders"), log);
            }
            catch (Exception e)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, e.Message),
                        log);
            }
        }//End of SetupErrorProviders

        private void EnableControls(bool enabled)
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("EnableControls"), log);
                // Chained assignment gives the name, description, configuration-type, file
                // dropdown and open button the same enabled state; typeTextbox and package are not
                // touched.
                nameTextbox.Enabled = descriptionTextbox.Enabled = configType.Enabled = configFileDropdown.Enabled = editButton.Enabled = enabled;
                createButton.Enabled = enabled;
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("EnableControls"), log);
            }
            catch (Exception e)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, e.Message),
                        log);
            }
        }//End of EnableControls

        /// <summary>
        /// Runs when the page is shown, after the constructor has already filled the controls with
        /// defaults.
        /// </summary>
        private void HPClientHWConfigActionControl_Load(object sender, EventArgs e)
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("HPClientHWConfigActionControl_Load"), log);
                // A null Script property marks a step that has never been applied, since
                // ApplyChanges always writes Script; such a step keeps the defaults, and any other
                // step has its saved values restored.
                if (PropertyManager["Script"].ObjectValue == null)
                {
                    SetDefaultValues();
                    // Set only after the defaults are applied and just before validation, so the
                    // programmatic text and selection changes above do not mark the page dirty.
                    isInitialized = true;
                    ValidateInput();

                    SimpleLog.WriteDebugLog(FormatLogString.FormatLine("HPClientHWConfigActionControl_Load", "Done loading default settings."), log);
                }
                else
                {
                    string name = PropertyManager["Name"].StringValue;
                    string description = PropertyManager["Description"].StringValue;
                    // The lowercased script name is used only in the debug line at the end of this
                    // branch.
                    string scriptFilename = PropertyManager["Script"].StringValue.ToLower();
                    string param = PropertyManager["Parameter"].StringValue;
                    string configurationTypeString = PropertyManager["ConfigurationType"].StringValue;
                    string configFileName = string.Empty;
                    string flagToBCU = string.Empty;
 
                    nameTextbox.Text = name;
                    descriptionTextbox.Text = description;

                    // A missing or non-numeric saved value falls back to the default type, as
                    // handled in GetSavedConfigurationType.
                    HWConfigurationOptions configType = GetSavedConfigurationType(configurationTypeString);

                    if (configType == HWConfigurationOptions.SetBIOSConfiguration)
                    {
                        // Recovers the bare file name from a saved parameter string so the file
                        // list can select that entry again.
                        ParseBCUParameterString(param, out configFileName, out flagToBCU);
                    }

                    // Calls ChangeParamPerCurrentConfigurationType through this method rather than
                    // ChangeConfigurationType, which would overwrite the name and description just
                    // restored with the resource defaults.
                    SetSelectedConfigType(configType, configFileName);

                    // Set after restoration so that loading the saved name, description and file
                    // selection does not count as a user edit.
                    isInitialized = true;
                    ValidateInput();

                    SimpleLog.WriteDebugLog(FormatLogString.FormatLine("HPClientHWConfigActionControl_Load", "{0}, {1}, {2}, {3}", name, description, scriptFilename, param), log);
                    SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("HPClientHWConfigActionControl_Load"), log);
                }
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message),
                        log);
            }
          
        }//End of HPClientHWConfigActionControl_Load

        /// <summary>
        /// Returns the display name of the chosen file, or an empty string while the prompt is
        /// selected or nothing is selected.
        /// </summary>
        private string GetSelectedConfigFile()
        {
            string selectedConfigFile = string.Empty;

            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("GetSelectedConfigFile"), log);

                // With SelectedIndex -1 the cast gives null, but the index test below fails first,
                // so item is never dereferenced in that case.
                CustomComboBoxItem item = (CustomComboBoxItem)this.configFileDropdown.SelectedItem;
                if (this.configFileDropdown.SelectedIndex >= this.minimumIndexOfSelectedConfigFile)
                {
                    // The display name is the FileInfo.Name stored by FillConfigurationFiles, e.g.
                    // a.pol rather than its full path.
                    selectedConfigFile = item.ToString();
                }

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodReturn("GetSelectedConfigFile", selectedConfigFile), log);
            }
            catch (Exception e)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, e.Message),
                        log);
                selectedConfigFile = string.Empty;
            }

            return selectedConfigFile;
        }//End of GetSelectedConfigFile

        /// <summary>
        /// Same guard as GetSelectedConfigFile, but returns the full path kept in the item's
        /// HiddenValue, which is the FileInfo.FullName added by FillConfigurationFiles.
        /// </summary>
        private string GetSelectedConfigFileFullName()
        {
            string fullName = string.Empty;

            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("GetSelectedConfigFileFullName"), log);

                CustomComboBoxItem item = (CustomComboBoxItem)this.configFileDropdown.SelectedItem;
                if (this.configFileDropdown.SelectedIndex >= this.minimumIndexOfSelectedConfigFile)
                {
                    fullName = item.HiddenValue;
                }

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodReturn("GetSelectedConfigFileFullName", fullName), log);
            }
            catch (Exception e)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, e.Message),
                        log);
                fullName = string.Empty;
            }

            return fullName;
        }//End of GetSelectedConfigFileFullName

        /// <summary>
        /// Selects the configuration type and then rebuilds the file list, selecting configFileName
        /// if it is present; returns false only when an exception was logged.
        /// </summary>
        private bool SetSelectedConfigType(HWConfigurationOptions selectedOption, string configFileName)
        {
            bool result = false;

            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("SetSelectedConfigType"), log);

                switch (selectedOption)
                {
                    case HWConfigurationOptions.SetBIOSConfiguration:
                        // Both branches choose index 0 because SetBIOSConfiguration is the only
                        // item in configType.
                        this.configType.SelectedIndex = 0;
                        break;
                    default:
                        this.configType.SelectedIndex = 0;
                        break;

                }//end switch

                SimpleLog.WriteDebugLog(
                    FormatLogString.FormatLine("SetSelectedConfigType", "configuration type SelectedIndex",
                        this.configType.SelectedIndex.ToString()), log);

                // Rebuilds the file list and selects the saved file directly, leaving the name and
                // description text as they are.
                ChangeParamPerCurrentConfigurationType(configFileName);
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("SetSelectedConfigType"), log);
                result = true;
            }
            catch (Exception e)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, e.Message),
                        log);
            }

            return result;
        }//End of SetSelectedConfigType

        /// <summary>
        /// Turns the saved ConfigurationType string into an option; null, "abc" and "0" all end up
        /// as SetBIOSConfiguration, because the default is SetBIOSConfiguration and
        /// GetConfigurationType returns it for any number.
        /// </summary>
        private HWConfigurationOptions GetSavedConfigurationType(string configurationType)
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("GetSavedConfigurationType"), log);

                HWConfigurationOptions type = GetDefaultConfigurationType();
                int intType = (int)GetDefaultConfigurationType();

                if (configurationType != null)
                {
                    // TryParse writes 0 into intType on failure, but type keeps the default in
                    // that case because GetConfigurationType is not called.
                    if (int.TryParse(configurationType, out intType))
                    {
                        type = GetConfigurationType(intType);
                    }
                }

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodReturn("GetSavedConfigurationType", type.ToString()), log);

                return type;
            }
            catch (Exception e)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, e.Message),
                        log);
            }

            return GetDefaultConfigurationType();
        }//End of GetSavedConfigurationType

        /// <summary>
        /// Replaces the designer placeholder captions with resource strings; returns false if any
        /// assignment throws.
        /// </summary>
        private bool FillLabels()
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("FillLabels"), log);

                typeLabel.Text              = Properties.Resources.taskSequenceStepTypeLabel;
                nameLabel.Text              = Properties.Resources.taskSequenceStepNameLabel;
                descriptionLabel.Text       = Properties.Resources.taskSequenceStepDescriptionLabel;
                configTypeLabel.Text        = Properties.Resources.taskSequenceHWConfigStepOptionLabel;
                configFileLabel.Text        = Properties.Resources.taskSequenceHWConfigStepParamLabel;
                this.packageLabel.Text      = Properties.Resources.taskSequencePackageLabel;
                editButton.Text             = Properties.Resources.viewButtonText;
                createButton.Text           = Properties.Resources.createButtonText;

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("FillLabels"), log);
                return true;
            }
            catch (Exception e)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, e.Message),
                        log);

                return false;
            }

        }//End of FillLabels

        /// <summary>
        /// Sets the read-only type text and fills configType, then applies the defaults.
        /// </summary>
        private bool FillControls()
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("FillControls"), log);

                typeTextbox.Text = Properties.Resources.HPClientHWConfigTask;

                // Both resource strings must be non-empty, although only the BIOS entry is added;
                // if either is empty, configType stays empty and no defaults are applied.
                if (Properties.Resources.taskSequenceSetBIOSConfig.Length > 0 && Properties.Resources.taskSequenceSetSystemDefaults.Length > 0)
                {
                    configType.Items.Add(Properties.Resources.taskSequenceSetBIOSConfig);

                    // Selecting index 0 here raises configType_SelectedIndexChanged while
                    // isInitialized is still false, so the page is not marked dirty.
                    SetDefaultValues();
                }

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("FillControls"), log);

                return true;
            }
            catch (Exception e)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, e.Message),
                        log);

                return false;
            }
        }//End of FillControls

        /// <summary>
        /// Finds the hardware-configuration package and makes it the only item in the package
        /// dropdown; returns false when the lookup reports an error or finds nothing.
        /// </summary>
        private bool GetHWConfigPackage()
        {
            string methodName = "GetHWConfigPackage";
            try
            {
                string tempError = string.Empty;
                IResultObject hwConfigPackage = KitSccmOperations.GetHWConfigPackage(this.connection, this.log, out tempError);

                // Either an error message or a null result counts as failure; the dropdown then
                // stays empty and ValidateInput later sets the package error.
                if (tempError.Length > 0 || hwConfigPackage == null)
                {
                    SimpleLog.WriteErrorLog(tempError, log);
                    KitUtilities.HandleError(Properties.Resources.errorTaskSequenceCannotGetHWConfigPackage, this.log);
                    return false;
                }

                // The item's HiddenValue holds the package ID, and its display text is what the
                // dropdown shows.
                CustomComboBoxItem selectedItem = KitSccmOperations.GetPackageKeyInfo(hwConfigPackage, this.log);

                if (selectedItem != null)
                {
                    package.Items.Add(selectedItem);
                    // Selecting index 0 right after this raises package_SelectedIndexChanged,
                    // which marks the page dirty and validates.
                    PackageId = selectedItem.HiddenValue;
                    SimpleLog.WriteDebugLog(FormatLogString.FormatLine(methodName, "PackageId", PackageId), log);
                    package.SelectedIndex = 0;
                    // The package ID is written to the step properties immediately, before any
                    // ApplyChanges call.
                    PropertyManager["PackageID"].StringValue = PackageId;
                    SimpleLog.WriteDebugLog(FormatLogString.FormatLine(methodName, "PropertyManager[\"PackageID\"].StringValue", PropertyManager["PackageID"].StringValue), log);
                }

                return true;
            }
            catch (Exception e)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, e.Message),
                        log);

                return false;
            }
        }//End of GetHWConfigPackage

        /// <summary>
        /// Default used for new steps and for saved values that cannot be parsed.
        /// </summary>
        private HWConfigurationOptions GetDefaultConfigurationType()
        {
            return HWConfigurationOptions.SetBIOSConfiguration;
        }//End of GetDefaultConfigurationType

        /// <summary>
        /// Returns SetBIOSConfiguration for every value passed in; the argument is not read.
        /// </summary>
        private HWConfigurationOptions GetConfigurationType(int value)
        {
            HWConfigurationOptions selectedConfigType = HWConfigurationOptions.SetBIOSConfiguration;

            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("GetConfigurationType"), log);
                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("GetConfigurationType", "selected configuration type", (int)selectedConfigType), log);
            }
            catch (Exception e)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, e.Message),
                        log);
            }

            return selectedConfigType;
        }//End of GetConfigurationType

        /// <summary>
        /// Maps the current configType index to an option; because GetConfigurationType ignores its
        /// argument, the result is SetBIOSConfiguration unless logging throws, in which case None
        /// is returned.
        /// </summary>
        private HWConfigurationOptions GetSelectedConfigurationType()
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("GetSelectedConfigurationType"), log);
                SimpleLog.WriteDebugLog(
                    FormatLogString.FormatLine("GetSelectedConfigurationType", "return selected index={0}", this.configType.SelectedIndex), log);

                return GetConfigurationType(this.configType.SelectedIndex);
            }
            catch (Exception e)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, e.Message),
                        log);
            }

            return HWConfigurationOptions.None;
        }//End of GetSelectedConfigurationType

        /// <summary>
        /// Selects the default type and resets the name, description and file list to match it.
        /// </summary>
        private void SetDefaultValues()
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("SetDefaultValues"), log);

                HWConfigurationOptions type = GetDefaultConfigurationType();
                // Casting SetBIOSConfiguration gives index 0; if configType has no items this
                // setter throws ArgumentOutOfRangeException, which is caught and logged below.
                configType.SelectedIndex = (int)type;

                ChangeConfigurationType();

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("SetDefaultValues"), log);
            }
            catch (Exception e)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, e.Message),
                        log);
            }
        }//End of SetDefaultValues

        /// <summary>
        /// Overload for callers with no file to preselect; the list then shows the prompt item.
        /// </summary>
        private void ChangeConfigurationType()
        {
            ChangeConfigurationType(string.Empty);
            
        }//End of ChangeConfigurationType

        /// <summary>
        /// Applies the current type's defaults: it resets the name and description, rebuilds the
        /// file list selecting configFileName when present, and revalidates.
        /// </summary>
        private void ChangeConfigurationType(string configFileName)
        {
            HWConfigurationOptions type;

            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("ChangeConfigurationType"), log);

                type = GetSelectedConfigurationType();
                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("ChangeConfigurationType", "type", type.ToString()), log);

                // Overwrites whatever the user typed, so every call through here discards custom
                // name and description text.
                nameTextbox.Text = Properties.Resources.taskSequenceSetBIOSConfig;
                descriptionTextbox.Text = Properties.Resources.taskSequenceSetBIOSConfigDescription;

                ChangeParamPerCurrentConfigurationType(configFileName);
                // Revalidates after the list is rebuilt so the file and package errors reflect the
                // new selection.
                ValidateInput();

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("ChangeConfigurationType"), log);
            }
            catch (Exception e)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, e.Message),
                        log);
            }
        }//End of ChangeConfigurationType

        /// <summary>
        /// Overload that rebuilds the list with only the prompt item selected.
        /// </summary>
        private bool FillConfigurationFiles()
        {
            return FillConfigurationFiles(string.Empty);
        }//End of FillConfigurationFiles

        /// <summary>
        /// Rebuilds configFileDropdown from the configuration folder and selects selectedFileName
        /// when it is listed; returns false if the folder lookup or enumeration throws.
        /// </summary>
        private bool FillConfigurationFiles(string selectedFileName)
        {
            bool result = false;

            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("FillConfigurationFiles"), log);

                // Clearing drops the selection; if the folder step below throws, no item gets
                // selected, SelectedIndex stays -1 and ValidateInput reports the missing file.
                configFileDropdown.Items.Clear();

                // Prompt entry at index 0, with the same resource text as both display text and
                // hidden value.
                CustomComboBoxItem initialConfig = new CustomComboBoxItem(
                    Properties.Resources.taskSequenceHWConfigStepFilePrompt,
                    Properties.Resources.taskSequenceHWConfigStepFilePrompt);

                configFileDropdown.Items.Add(initialConfig);
                // Everything from index 1 on is a real file, so index 0 (the prompt) and -1 (no
                // selection) both count as no file chosen.
                minimumIndexOfSelectedConfigFile = 1;

               
                BCUPackage package = new BCUPackage(log);
                // The folder comes from the BCU package through the base page's connection manager
                // and is stored for the view dialogs as well.
                configFilePath = package.GetConfigurationFilesFolder(base.ConnectionManager);

                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("FillConfigurationFiles", "configuration file path", this.configFilePath), log);
                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("FillConfigurationFiles","Config file filter", KitCommon.ConfigFileFilter), log);

                DirectoryInfo info = new DirectoryInfo(configFilePath);
                // GetFiles throws when the folder does not exist; the catch below then leaves only
                // the prompt item in the list.
                FileInfo[] files = info.GetFiles(KitCommon.ConfigFileFilter);

                foreach (FileInfo tempInfo in files)
                {
                    // The display text is the bare name used for matching and for the parameter
                    // string; the hidden value is the full path used by the view dialog.
                    this.configFileDropdown.Items.Add(new CustomComboBoxItem(tempInfo.Name, tempInfo.FullName));
                    SimpleLog.WriteDebugLog(
                        FormatLogString.FormatLine("FillConfigurationFiles", "Add file {0}, {1}", tempInfo.Name, tempInfo.FullName), log);
                }

                // Selecting an item here raises configFileDropdown_SelectedIndexChanged, which
                // revalidates.
                SetSelectedFileInTheConfigFileList(selectedFileName);

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("FillConfigurationFiles"), log);

                result = true;
            }
            catch (Exception e)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, e.Message),
                        log);
            }

            return result;
        }//End of FillConfigurationFiles

        /// <summary>
        /// Selects the entry whose display name matches selectedFileName, and falls back to the
        /// prompt item when the name is blank or not in the list.
        /// </summary>
        private void SetSelectedFileInTheConfigFileList(string selectedFileName)
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("SetSelectedFileInTheConfigFileList"), log);
                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("SetSelectedFileInTheConfigFileList", "selectedFileName", selectedFileName), log);

                // A null argument throws at Trim and is only logged, which leaves the current
                // selection unchanged.
                if (selectedFileName.Trim().Length == 0)
                {
                    SimpleLog.WriteDebugLog(
                        FormatLogString.FormatLine("SetSelectedFileInTheConfigFileList",
                            "The selected config file name is empty. Prompt the user to select a file."), log);
                    
                    // A blank name selects the prompt, which ValidateInput treats as missing
                    // input.
                    this.configFileDropdown.SelectedIndex = 0;
                    SimpleLog.WriteDebugLog(FormatLogString.FormatMethodReturn("SetSelectedFileInTheConfigFileList", false), log);
                }
                else
                {
                    foreach (CustomComboBoxItem item in this.configFileDropdown.Items)
                    {
                        SimpleLog.WriteDebugLog(FormatLogString.FormatLine("SetSelectedFileInTheConfigFileList", "Current file", item.ToString()), log);
                        // The match is case-insensitive and ignores surrounding spaces, so " A.POL
                        // " selects the entry a.pol.
                        if (item.ToString().Trim().ToLower().Equals(selectedFileName.Trim().ToLower()))
                        {
                            SimpleLog.WriteDebugLog(
                                FormatLogString.FormatLine("SetSelectedFileInTheConfigFileList",
                                    "Selected file is in the current list of files"), log);

                            // The first match wins, and the method returns at once so the fallback
                            // to the prompt below is skipped.
                            this.configFileDropdown.SelectedItem = item;
                            SimpleLog.WriteDebugLog(FormatLogString.FormatMethodReturn("SetSelectedFileInTheConfigFileList", true), log);
                            return;
                        }

                    }//end foreach

                    //if this point is reached, the selected item is not in the file list
                    this.configFileDropdown.SelectedIndex = 0;
                    SimpleLog.WriteDebugLog(
                        FormatLogString.FormatLine("SetSelectedFileInTheConfigFileList",
                            "Cannot find the input file in the current list of files."), log);
                    // Reached only when no entry matched; the prompt has been selected, so
                    // validation will flag the file.
                    SimpleLog.WriteDebugLog(FormatLogString.FormatMethodReturn("SetSelectedFileInTheConfigFileList", true), log);
                }//end else
            }
            catch (Exception e)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, e.Message),
                        log);
            }
        }//End of SetSelectedFileInTheConfigFileList

        /// <summary>
        /// Shows the file controls and rebuilds the file list for the current type, selecting
        /// configFileName when present.
        /// </summary>
        private void ChangeParamPerCurrentConfigurationType(string configFileName)
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("ChangeParamPerCurrentConfigurationType"), log);
                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("ChangeParamPerCurrentConfigurationType", "configFileName", configFileName), log);

                // Fixed at true, so the file controls are shown and the list is rebuilt on every
                // call.
                bool showOtherParams = true;

                ShowConfigParam(showOtherParams);

                if (showOtherParams)
                {
                    FillConfigurationFiles(configFileName);
                }

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("ChangeParamPerCurrentConfigurationType"), log);
            }
            catch (Exception e)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, e.Message),
                        log);
            }
        }//End of ChangeParamPerCurrentConfigurationType

        private void ShowConfigParam(bool isShown)
        {
            // The dropdown starts hidden in the designer, so it first appears when this is called
            // with true.
            configFileDropdown.Visible = isShown;
            configFileLabel.Visible = isShown;
            this.editButton.Visible = isShown;
            this.createButton.Visible = isShown;
        }//End of ShowConfigParam

        #region IPageControl
        #region Initialization
        /// <summary>
        /// Delegates to the base page, adding start and end log lines.
        /// </summary>
        public override void InitializePageControl()
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("InitializePageControl"), log);
                base.InitializePageControl();
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("InitializePageControl"), log);
            }
            catch (Exception e)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, e.Message),
                        log);
            }
        }//End of InitializePageControl
        #endregion Initialization
       #endregion IPageControl

        /// <summary>
        /// Checks that a real file and a package are selected, puts the error icons on the matching
        /// dropdowns, and syncs the step node's invalid marker in the editor; returns the combined
        /// result.
        /// </summary>
        private bool ValidateInput()
        {
            bool allValid = true;

            CustomComboBoxItem item;

            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("ValidateInput"), log);

                allValid = true;

                //validate configuration type
                HWConfigurationOptions configType = GetSelectedConfigurationType();

                // Any type other than SetBIOSConfiguration, including None, makes the step
                // invalid.
                switch (configType)
                {
                    case HWConfigurationOptions.SetBIOSConfiguration:
                        // SelectedIndex -1 (no selection) and 0 (prompt) are both below the
                        // boundary of 1 and fail here.
                        if (configFileDropdown.SelectedIndex < minimumIndexOfSelectedConfigFile)
                        {
                            allValid = false;
                            errorConfigFile.SetError(configFileDropdown, Properties.Resources.taskSequenceValidateConfigFilePrompt);
                        }
                        else
                        {
                            // An empty message clears the error icon that an earlier failed check
                            // set.
                            errorConfigFile.SetError(configFileDropdown, string.Empty);
                        }

                        // An emptied name is refilled with the default title instead of failing
                        // validation; setting Text raises nameTextbox_TextChanged, which marks the
                        // page dirty once isInitialized is true.
                        if (String.IsNullOrEmpty(nameTextbox.Text))
                        {
                            nameTextbox.Text = Properties.Resources.taskSequenceSetBIOSConfig;
                        }
                        break;
                    default:
                        allValid = false;
                        break;

                }//end switch

                // SelectedItem is null when GetHWConfigPackage added no item, and that case is
                // treated as a missing package.
                item = (CustomComboBoxItem)package.SelectedItem;
                
                if (item == null)
                {
                    SimpleLog.WriteDebugLog(FormatLogString.FormatErrorLine("The HW configuration package cannot be found."), log);
                    
                    //Alert user that no package is available
                    this.errorPackage.SetError(package, Properties.Resources.errorTaskSequenceBCUPackageNotFound);
                    allValid = false;
                    // Clearing the ID means a missing package is never reported as a leftover ID.
                    PackageId = string.Empty;
                }
                else
                {
                    SimpleLog.WriteDebugLog(FormatLogString.FormatLine("ValidateInput", "The HW configuration package is defined."), log);
                    this.errorPackage.SetError(package, string.Empty);
                }

                if (allValid)
                {
                    // The editor keeps the invalid nodes of its task sequence tree in a list; the
                    // result here adds this step's parent node to that list or removes it, so the
                    // node's state follows each validation.
                    SccmOperations.RemoveParentNodeFromInvalidList(this.RootDialog, this.ParentNode, log);
                }
                else
                {
                    SccmOperations.AddParentNodeToInvalidList(this.RootDialog, this.ParentNode, log);
                }

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodReturn("ValidateInput", allValid), log);
            }
            catch (Exception e)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, e.Message),
                        log);

                allValid = false;
            }

            return allValid;
        }//End of ValidateInput

        /// <summary>
        /// Saves the step only when ValidateInput passes; on failure it returns false with no error
        /// control and showError false, and the saved properties stay as they were.
        /// </summary>
        protected override bool ApplyChanges(out Control errorControl, out bool showError)
        {
            bool result = false;

            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("ApplyChanges"), log);

                // Validation comes first so an incomplete step never overwrites the saved
                // properties.
                if (!ValidateInput())
                {
                    errorControl = null;
                    showError = false;

                    SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine("ApplyChanges", "Failed to validate input! {0}, {1}, {2}, {3}",
                        nameTextbox.Text,
                        descriptionTextbox.Text,
                        configType.SelectedText,
                        configFileDropdown.SelectedText), log);

                    return false;
                }


                PropertyManager["Name"].StringValue = nameTextbox.Text;
                PropertyManager["Description"].StringValue = descriptionTextbox.Text;
                PropertyManager["PackageID"].StringValue = PackageId;
                // Script is always set here, which is what makes the Load handler take the restore
                // branch the next time the step is opened.
                PropertyManager["Script"].StringValue = KitCommon.RunBCUScript;
                // Built from the selected file's name, as described at FormBCUParameterString.
                PropertyManager["Parameter"].StringValue = FormBCUParameterString();
                // Stored as the option's integer text, e.g. "0" for SetBIOSConfiguration, which
                // GetSavedConfigurationType parses back on load.
                PropertyManager["ConfigurationType"].StringValue = ((int)GetSelectedConfigurationType()).ToString();

                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("ApplyChanges", "Saved values: {0},{1},{2},{3},{4},{5}",
                    PropertyManager["Name"].StringValue,
                    PropertyManager["Description"].StringValue,
                    PropertyManager["PackageID"].StringValue,
                    PropertyManager["Script"].StringValue,
                    PropertyManager["Parameter"].StringValue,
                    PropertyManager["ConfigurationType"].StringValue), log);

                errorControl = null;
                showError = false;

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("ApplyChanges"), log);
                // The base page's result is what this method returns when saving succeeds.
                result = base.ApplyChanges(out errorControl, out showError);
            }
            catch (Exception e)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, e.Message),
                        log);

                errorControl = null;
                showError = false;
            }

            return result;
        }//End of Apply Changes

        /// <summary>
        /// Marks the page dirty only after Load finishes, then reapplies the type's defaults, which
        /// resets the name, description and file list.
        /// </summary>
        private void configType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("configType_SelectedIndexChanged"), log);

                if (isInitialized)
                {
                    SetDirtyFlag(true);
                }

                ChangeConfigurationType();

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("configType_SelectedIndexChanged"), log);
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message),
                        log);
            }
        }//End of configType_SelectedIndexChanged

        /// <summary>
        /// Marks the page dirty only once isInitialized is set, so text set programmatically during
        /// setup does not count.
        /// </summary>
        private void nameTextbox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("nameTextbox_TextChanged"), log);

                if (isInitialized)
                {
                    SetDirtyFlag(true);
                }

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("nameTextbox_TextChanged"), log);
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message),
                        log);
            }
        }//End of nameTextbox_TextChanged

        /// <summary>
        /// Same isInitialized rule as the name box.
        /// </summary>
        private void descriptionTextbox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("descriptionTextbox_TextChanged"), log);

                if (isInitialized)
                {
                    SetDirtyFlag(true);
                }

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("descriptionTextbox_TextChanged"), log);
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message),
                        log);
            }
        }//End of descriptionTextbox_TextChanged

        /// <summary>
        /// Also raised while FillConfigurationFiles clears and reselects the list; the dirty flag
        /// is set only after Load, but validation runs every time.
        /// </summary>
        private void configFileDropdown_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (isInitialized)
            {
                SetDirtyFlag(true);
            }

            ValidateInput();
        }//End of configFileDropdown_SelectedIndexChanged

        /// <summary>
        /// Splits a saved parameter string into the BCU flag and the bare file name; both outputs
        /// stay empty when no colon follows the first character or when parsing throws, for example
        /// on a null parameter.
        /// </summary>
        private void ParseBCUParameterString(string parameter, out string configFileName, out string flagToBCU)
        {
            configFileName = string.Empty;
            flagToBCU = string.Empty;

            /* Purpose: parse the BCU parameter string to get the name of the file and the flag to BCU.
             * Sample input for the string: /set:".\9IG_6200_H_C.pol" in which
             * configFileName=9IG_6200_H_C.pol
             * flagToBCU=/set
             * */ 
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("ParseBCUParameterString"), log);
                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("ParseBCUParameterString", "parameter", parameter), log);

                // For /set:"X" the colon is at index 4, so the flag becomes /set and the file text
                // starts at index 5.
                int index = parameter.IndexOf(":");

                // A colon at index 0 or no colon at all leaves both outputs empty.
                if (index > 0)
                {
                    flagToBCU = parameter.Substring(0, index);

                    if (parameter.Length > index + 1)
                    {
                        // Every double quote is removed, so a quoted "F\a.pol" becomes F\a.pol.
                        configFileName = parameter.Substring(index + 1).Replace("\"", "");
                        // The leading folder prefix is removed only on an exact, case-sensitive
                        // match.
                        if (configFileName.StartsWith(KitSccmData.BCUConfigFolder, StringComparison.Ordinal))
                        {
                            configFileName = configFileName.Substring(KitSccmData.BCUConfigFolder.Length);
                        }
                        // All directory separators are removed, including inner ones, so \a.pol
                        // becomes a.pol and sub\a.pol becomes suba.pol.
                        configFileName = configFileName.Replace(Path.DirectorySeparatorChar.ToString(), "");
                    }
                }

                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("ParseBCUParameterString", "configFileName={0}, flagToBCU={1}", configFileName, flagToBCU), log);
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("ParseBCUParameterString"), log);
            }
            catch (Exception e)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, e.Message),
                        log);
            }
        }//End of ParseBCUParameterString

        /// <summary>
        /// Builds the Parameter value that ParseBCUParameterString reads back; it returns an empty
        /// string for any other type or when an exception is logged.
        /// </summary>
        private string FormBCUParameterString()
        {
            /* Sample of parameter string: 
             * /set:".\9IG_6200_H_C.pol"
             */

            string bcuParam;
            HWConfigurationOptions type;

            try
            {
                bcuParam = string.Empty;

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("FormBCUParameterString"), log);

                type = GetSelectedConfigurationType();

                switch (type)
                {
                    case HWConfigurationOptions.SetBIOSConfiguration:

                        // With the set-config option /set, folder F and selected file a.pol, the
                        // result is /set:"F\a.pol" on Windows; parsing strips the quotes, the F
                        // prefix and the separator, which gives back a.pol.
                        bcuParam = string.Format("{0}:\"{1}{2}{3}\"", KitCommon.BCUOption_SetConfig, KitSccmData.BCUConfigFolder, Path.DirectorySeparatorChar, GetSelectedConfigFile());
                        break;

                    default:
                        bcuParam = string.Empty;
                        break;

                }//end switch

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodReturn("FormBCUParameterString", bcuParam), log);
                return bcuParam;
            }
            catch (Exception e)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, e.Message),
                        log);
            }

            return string.Empty;
        }//End of FormBCUParameterString

        /// <summary>
        /// Creates the SimpleLog from the SCCM-provided path; on any failure the problem goes to
        /// the console and log stays null.
        /// </summary>
        private void InitializeLogFile()
        {
            try
            {
                string logFilePath = this.sccmBase.GetLogFilePath(LogFileName, out this.error);

                // An empty path or any error text both count as failure.
                if (logFilePath.Length == 0 || error.Length > 0)
                {
                    Console.WriteLine(FormatLogString.FormatErrorLine("HPClientHWConfigAction", "error", error));

                }
                else
                {
                    this.log = new SimpleLog(logFilePath, this.sccmBase.GetDebugLogValueBool());
                }
            }
            catch (Exception)
            {
                Console.WriteLine(FormatLogString.FormatErrorLine("HPClientHWConfigActionControl", "error", "Fail to initialize the log file."));
            }
        }//End of InitializeLogFile

        private void WriteLogLoadModule()
        {
            try
            {
                // FullyQualifiedName is the file path of the assembly's first module; it opens and
                // closes the load log entries.
                this.module = Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
                SimpleLog.WriteLog(FormatLogString.FormatModuleLoad(this.module), log);
            }
            catch (Exception e)
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatErrorLine("Failed to get the module full name.", e.Message), log);
                this.module = "HPClientHWConfigActionControl";
            }
        }//End of WriteLogLoadModule

        private void WriteLogEndModule()
        {
            // Pairs with WriteLogLoadModule and is called last in the constructor's success path.
            SimpleLog.WriteLog(FormatLogString.FormatModuleEnd(this.module), log);
        }//End of WriteLogEndModule

        /// <summary>
        /// Writes each Guid key and node name from the editor's invalid-reference dictionary to the
        /// debug log.
        /// </summary>
        private void PrintAllInvalidReferenceNodes(TaskSequenceEditorDialog rootDialog)
        {
            try
            {
                foreach (KeyValuePair<Guid, SmsTreeNode> nodePair in rootDialog.AllInvalidReferenceNodes)
                {
                    SmsTreeNode node = nodePair.Value;
                    SimpleLog.WriteDebugLog(FormatLogString.FormatLine("Key={0}, Value={1}", nodePair.Key.ToString(), node.Name), log);
                }
            }
            catch (Exception e)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, e.Message),
                        log);
            }
        }//End of PrintAllInvalidReferenceNodes

        /// <summary>
        /// Opens the view dialog on the selected file and rebuilds the list afterwards when the
        /// dialog reports a saved file name.
        /// </summary>
        private void editButton_Click(object sender, EventArgs e)
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("editButton_Click"), log);
                // Nothing opens while the prompt or no item is selected.
                if (configFileDropdown.SelectedIndex < minimumIndexOfSelectedConfigFile)
                {
                    return;
                }
                
                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("editButton_Click", "Create the view dialog and show it."), log);
                GetSelectedConfigFile();
                // The dialog gets the file's full path plus the folder it lives in.
                HPClientHWConfigViewDialog dialog = new HPClientHWConfigViewDialog(GetSelectedConfigFileFullName(), this.configFilePath, this.log);
                dialog.ShowDialog(this);

                string tempFileName = dialog.FileName.Trim();

                // The untrimmed name is checked here, while the trimmed copy is the one selected
                // in the rebuilt list.
                if (IsNewConfigFileSaved(dialog.FileName))
                {
                    FillConfigurationFiles(tempFileName);
                }

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("editButton_Click"), log);
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message),
                        log);
            }
        }//End of editButton_Click

        /// <summary>
        /// Opens the view dialog with an empty path, and afterwards rebuilds the list and selects
        /// the saved file when the dialog returns a saved name.
        /// </summary>
        private void createButton_Click(object sender, EventArgs e)
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("createButton_Click"), log);

                SimpleLog.WriteDebugLog(FormatLogString.FormatLine("createButton_Click", "Create the view dialog and show it."), log);
                HPClientHWConfigViewDialog dialog = new HPClientHWConfigViewDialog(string.Empty, this.configFilePath, this.log);
                dialog.ShowDialog(this);

                if (IsNewConfigFileSaved(dialog.FileName))
                {
                    FillConfigurationFiles(dialog.FileName);
                }

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("createButton_Click"), log);
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message),
                        log);
            }
        }//End of createButton_Click

        /// <summary>
        /// A name counts as saved only when it is non-empty and differs from the viewer's default
        /// title text.
        /// </summary>
        private bool IsNewConfigFileSaved(string fileName)
        {
            if (!String.IsNullOrEmpty(fileName) && fileName.CompareTo(Properties.Resources.configFileViewerDefaultTitle) != 0)
                return true;
            else
                return false;
        }//End of IsNewConfigFileSaved

        /// <summary>
        /// Marks the page dirty on every package selection change, including the selection
        /// GetHWConfigPackage makes during construction, and then revalidates.
        /// </summary>
        private void package_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("package_SelectedIndexChanged"), log);
                SetDirtyFlag(true);
                ValidateInput();
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("package_SelectedIndexChanged"), log);
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog(
                        FormatLogString.FormatErrorLine(MethodBase.GetCurrentMethod().Name, ex.Message),
                        log);
            }
         }//End of package_SelectedIndexChanged

        /// <summary>
        /// Marks the page dirty on every call, with no isInitialized check.
        /// </summary>
        private void packageIdTextBox_TextChanged(object sender, EventArgs e)
        {
            SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart("packageIdTextBox_TextChanged"), log);
            SetDirtyFlag(true);
            SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd("packageIdTextBox_TextChanged"), log);
        }//End of packageIdTextBox_TextChanged
    }
}
