/*
 * Wizard page that gathers driver import settings and a choice of how to use a task sequence, then
 * writes them into objects the wizard passes in. Applysetting has to run before the page is left,
 * because it supplies the SettingsPageSetting and TaskSequenceArgument that SaveControlSetting
 * writes into, and it also fills the task sequence combo box from SupportKit. On load, the
 * embedded DriverImportSettings receives the site details and distribution points, and error
 * providers are attached to the name box and the combo box. When the page is exited, PostValidate
 * checks the inputs only for the "Next" message and then saves the control values.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;

using IXVEVO.Client.SccmCommon;
using IXVEVO.Client.CommonControls;
using IXVEVO.Client.Catalog;
using WixToolset.Dtf.Compression;
using IXVEVO.SCCM.SDK.TaskSequence;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    public partial class SettingUserControl : UserControl, ITabPageNavigationNotifier
    {
        #region Members

        private ProductDataModel DataModel;
        ImportSettings importSettings;
        SettingsPageSetting pageSetting;
        TaskSequenceArgument taskSequenceArgument;
        /// <summary>
        /// Source of the server name and site code shown in the import settings.
        /// </summary>
        WMIConnection WMIConn = new WMIConnection(null);
        /// <summary>
        /// Rebuilt in place by InitializeComboBox; it is both the combo box's data source and the
        /// list that IsTaskSeqExist searches.
        /// </summary>
        List<existingTaskSequence> tsList = new List<existingTaskSequence>();
        #endregion

        #region Constructor

        public SettingUserControl(ProductDataModel dataModel, ImportSettings importSettings)
        {
            DataModel = dataModel;
            this.importSettings = importSettings;
            InitializeComponent();
            InitControlLabels();

            // The page starts in add-to-new mode. The name text box and the combo box sit at the
            // same position, so only one of them is shown at a time.
            radioButtonAddNew.Checked = true;
            comboBoxTaskSeq.Visible = false;
        }

        private void InitControlLabels()
        {
            labelPromptSettings.Text = Properties.CreateDriverPackStrings.selectDistributionPts;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Do not add needs no input. Add to new needs a non-empty name that no existing task
        /// sequence uses. Add to existing needs a selection that passes the hosting dialog's check.
        /// </summary>
        private bool ValidateControlInput()
        {
            bool fValidate = true;
            if (!radioButtonDonotAdd.Checked)
            {
                if (radioButtonAddNew.Checked)
                {
                    // The existence check runs only when a name is present, because it reloads the
                    // task sequence list each time.
                    fValidate = ValidateTextBoxTaskNameCtrl(); ;
                    if (fValidate && IsTaskSeqExist(textBoxTaskName.Text))
                    {
                        // There is duplicated Task name
                        MessageBox.Show(string.Format(Properties.Resources.dublicateTSerror, textBoxTaskName.Text), Properties.Resources.genericError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        fValidate = false;

                    }
                }
                else if (radioButtonAddExisting.Checked)
                {
                    fValidate &= ValidateComboBoxTaskSeqCtrl(true);
                }
            }

            return fValidate;
        }

        /// <summary>
        /// Reloads the list from SupportKit and rebinds the combo box before searching, then
        /// compares names exactly and case-sensitively.
        /// </summary>
        private bool IsTaskSeqExist(string TSName)
        {
            InitializeComboBox();
            foreach (existingTaskSequence ts in this.tsList)
            {
                // TSName is the displayname (packageName) of existingTaskSequence
                if(ts.packageName == TSName)
                {
                    return true;
                }
            }
            return false;
        } // end of IsTaskSeqExist()

        /// <summary>
        /// The Validated handler passes false, so leaving the combo box only checks that something
        /// is selected; ValidateControlInput passes true to add the hosting dialog's check.
        /// </summary>
        private bool ValidateComboBoxTaskSeqCtrl(bool validateExistingTaskSequence)
        {
            if (comboBoxTaskSeq.SelectedIndex == -1)
            {
                errorProviderSettingControl.SetError(comboBoxTaskSeq, Properties.CreateDriverPackStrings.errorSelectTaskSeq);
                return false;
            }
            else
            {
                errorProviderSettingControl.SetError(comboBoxTaskSeq, "");
            }

            // Validate the selected TS, if needed
            return validateExistingTaskSequence
                ? ValidateExistingTaskSequence()
                : true;
        }

        /// <summary>
        /// Validate the existing TS selected by the user
        /// </summary>
        /// <returns>True if the selected TS is validated ok</returns>
        private bool ValidateExistingTaskSequence()
        {
            // Passes when nothing usable is selected or when the control is not hosted in a
            // CreateDriverPackDialog; otherwise that dialog decides.
            existingTaskSequence taskSequence = comboBoxTaskSeq.SelectedItem as existingTaskSequence;
            if (taskSequence == null)
            {
                return true;
            }
            string tsName = taskSequence.packageName;
            string tsID = taskSequence.packageID;

            CreateDriverPackDialog createDriverPackDialog = this.FindForm() as CreateDriverPackDialog;
            return createDriverPackDialog != null
                ? createDriverPackDialog.ValidateExistingTaskSequence(tsID, tsName)
                : true;
        }

        private bool ValidateTextBoxTaskNameCtrl()
        {
            if (textBoxTaskName.TextLength == 0)
            {
                errorProviderSettingControl.SetError(textBoxTaskName, Properties.CreateDriverPackStrings.errorNeedTaskSeqName);
                return false;
            }
            else
            {
                errorProviderSettingControl.SetError(textBoxTaskName, "");
            }

            return true;
        }

        public void InitializeComboBox()
        {
            // Sorted by package name so the combo box lists names in order, for example "Deploy A"
            // before "Deploy B".
            List<KeyValuePair<string, string>> tspackagelist = SupportKit.GetAllTaskSequencePackage();
            tspackagelist.Sort((x, y) =>
            {
                return x.Value.CompareTo(y.Value);

            });
            this.tsList.Clear();
            foreach (KeyValuePair<string, string> kv in tspackagelist)
            {
                // note: kv.Key = packageID, kv.Value = packageName
                existingTaskSequence taskSequence = new existingTaskSequence
                {
                    packageID = kv.Key,
                    packageName = kv.Value
                };
                tsList.Add(taskSequence);
            }
            // Clearing the data source first makes the combo box rebind, because assigning the
            // same list instance again would not show its refilled contents.
            comboBoxTaskSeq.DataSource = null;
            comboBoxTaskSeq.DataSource = tsList;
            // Must match the property name in existingTaskSequence, because the binding looks it
            // up by string.
            comboBoxTaskSeq.DisplayMember = "packageName";
        } // end of initializecombobox


        #endregion

        #region ITabPageNavigationNotifier

        public void Applysetting(object setting)
        {
            // The setting must be a List<object> holding a SettingsPageSetting at index 0 and a
            // TaskSequenceArgument at index 1; any other shape throws on the casts.
            List<object> input = (List<object>)setting;
            pageSetting = (SettingsPageSetting)input[0];
            taskSequenceArgument =(TaskSequenceArgument)input[1];
            InitializeComboBox();
        }
        

        private void OnLoad(object sender, EventArgs e)
        {
            InitFormData();
            SetupErrorProviders();
            
        }

        private void SetupErrorProviders()
        {
            // A generic function that sets up the error provider for a control when it validating
            KitUtilities.SetupErrorProviderForControl(errorProviderSettingControl, textBoxTaskName);
            textBoxTaskName.Validated += TextBoxTaskName_Validated;

            KitUtilities.SetupErrorProviderForControl(errorProviderSettingControl, this.comboBoxTaskSeq);
            comboBoxTaskSeq.Validated += ComboBoxTaskSeq_Validated;
        }

        private void ComboBoxTaskSeq_Validated(object sender, EventArgs e)
        {
            ValidateComboBoxTaskSeqCtrl(false);
        }

        private void TextBoxTaskName_Validated(object sender, EventArgs e)
        {
            ValidateTextBoxTaskNameCtrl();
        }

        public void InitFormData()
        {
            driverImportSettings.ServerName = WMIConn.ServerSiteName;
            driverImportSettings.SiteCode = WMIConn.ServerSiteCode;
            Dictionary<string, string> tmpdist = SupportKit.GetAllDistributionPoint();

            Dictionary<string, string> siteDistMap = new Dictionary<string, string>();

            // Inverts the map returned by SupportKit so its values become keys. Two entries with
            // the same value make Add throw an ArgumentException, for example {A:x, B:x}.
            foreach (KeyValuePair<string, string> entry in tmpdist)
            {
                siteDistMap.Add(entry.Value, entry.Key);
            }

            driverImportSettings.AvailDistributionPointList = siteDistMap;
            driverImportSettings.RetrieveUserSettings();
        }

        private void radioButtonAddExisting_Click(object sender, EventArgs e)
        {
            try
            {

                // The task name label stays visible next to the combo box, which takes the text
                // box's place.
                textBoxTaskName.Visible = false;
                richTextBoxDescription.Visible = false;
                labelTaskName.Visible = true;
                labelDescription.Visible = false;
                comboBoxTaskSeq.Visible = true;
            }
            catch (Exception)
            {
                comboBoxTaskSeq.DataSource = null;
                comboBoxTaskSeq.SelectedItem = null;
            }
        }

        private void radioButtonAddNew_Click(object sender, EventArgs e)
        {
            comboBoxTaskSeq.Visible = false;
            textBoxTaskName.Visible = true;
            richTextBoxDescription.Visible = true;
            labelTaskName.Visible = true;
            labelDescription.Visible = true;

        }

        private void radioButtonDonotAdd_Click(object sender, EventArgs e)
        {

            labelTaskName.Visible = false;
            labelDescription.Visible = false;
            textBoxTaskName.Visible = false;
            richTextBoxDescription.Visible = false;
            comboBoxTaskSeq.Visible = false;

        }
        #endregion

        #region ITabPageNavigationNotifier Implementation

        /// <summary>
        /// Prepare for initialize the tab page.
        /// </summary>
        /// <returns>True if the tab page can be initialized.</returns>
        bool ITabPageNavigationNotifier.PreInitialise(int currentTabPageIndex)
        {
            return true;
        }

        /// <summary>
        /// Check that the tab page can be exited after validation.
        /// </summary>
        /// <param name="tabPageIndex">Index of tab page being exited.</param>
        /// <returns>True if the tab page can be exited.</returns>
        bool ITabPageNavigationNotifier.PostValidate(int tabPageIndex, string message)
        {
            // Other messages skip validation, but the settings are still saved and the page can be
            // left.
            if (message == "Next" && !ValidateControlInput())
            {
                return false;
            }

            SaveControlSetting();
                
            return true;
        }

        /// <summary>
        /// Save to the settings according to the controls.
        /// </summary>
        private void SaveControlSetting()
        {
            pageSetting.DriverPackageShare = driverImportSettings.DriverPackageShare;
            pageSetting.DriverShare = driverImportSettings.DriverShare;
            pageSetting.SoftwarePackageShare = driverImportSettings.SoftwarePackageShare;
            pageSetting.ContinueOnError = driverImportSettings.ContinueOnErrors;
            pageSetting.UseHttps = driverImportSettings.UseHttps;
            pageSetting.SelectedDP = driverImportSettings.GetSelectedDistributionPointsName();

            // In add-to-existing mode with no selection, the name and ID already on the argument
            // are left unchanged; the description is only set in add-to-new mode.
            if (this.radioButtonDonotAdd.Checked)
            {
                taskSequenceArgument.Mode = TaskSequenceMode.None;
            }
            else if (this.radioButtonAddExisting.Checked)
            {
                taskSequenceArgument.Mode = TaskSequenceMode.AddToExisting;
                existingTaskSequence taskSequence = comboBoxTaskSeq.SelectedItem as existingTaskSequence;
                if (taskSequence != null)
                {
                    string tName = taskSequence.packageName;
                    string tId = taskSequence.packageID;
                    taskSequenceArgument.TaskSequenceName = tName;
                    taskSequenceArgument.TaskSequenceID = tId;
                }

            }
            else if (this.radioButtonAddNew.Checked)
            {
                taskSequenceArgument.Mode = TaskSequenceMode.AddToNew;
                taskSequenceArgument.TaskSequenceName = textBoxTaskName.Text;
                taskSequenceArgument.TaskSequenceDescription = richTextBoxDescription.Text;
            }
        }

        /// <summary>
        /// Prepare for Saving settings.
        /// </summary>
        /// <param name="errorMessage">No error.</param>
        /// <returns></returns>
        bool ITabPageNavigationNotifier.PreSavePolicyCheck(out string errorMessage)
        {
            // Always allows saving and returns no message.
            errorMessage = null;

            return true;
        }

        #endregion

    } //eom

    /// <summary>
    /// Item type bound to the combo box: packageID holds the key and packageName the value of each
    /// entry in SupportKit's task sequence list.
    /// </summary>
    class existingTaskSequence
    {
        public string packageID { get; set; }
        public string packageName { get; set; }
    }
}
