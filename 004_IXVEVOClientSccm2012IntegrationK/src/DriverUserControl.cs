/*
 * Drives one product's page in the driver-pack wizard. Applysetting hands it the shared page
 * setting and product index and clears the list. PreInitialise then starts a background load of
 * that product's driver SoftPaqs, and the completion handler fills a checkable list view on the UI
 * thread. Each item's Tag is the SoftPaqUIobject it shows, and that object's IsChecked follows the
 * item's check box. PostValidate refuses to leave while loading, checks the input and a possible
 * overwrite when moving forward, and writes the control values back into the page setting.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using IXVEVO.Client.Catalog;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// Wizard page 2, shown once per chosen product: the product's driver SoftPaqs (its driver
    /// pack in the download-and-import workflow) to tick, and the driver package to make.
    /// </summary>
    public partial class DriverUserControl : UserControl, ITabPageNavigationNotifier
    {
        /// <summary>
        /// dataIndex selects the product in DataModel. driverlist is written by the background load
        /// and is read on the UI thread after the load completes.
        /// </summary>
        private int dataIndex;
        private ProductDataModel DataModel;
        private DriverPageSetting pageSetting;
        private List<SoftPaqUIobject> driverlist;
        /// <summary>
        /// Set while the code ticks items itself, so that listViewDriver_ItemChecked ignores those
        /// changes instead of handling each one.
        /// </summary>
        private bool disableItemChecked;

        /// <summary>
        /// The button column sits over the "Release Notes" text subitem. The URL subitem at 7 has
        /// no column header, so the list view does not display it, but the click handler can still
        /// read it.
        /// </summary>
        private const int ReleaseNotesButtonColumnIndex = 6;
        private const int ReleaseNotesUrlColumnIndex = 7;

        public DriverUserControl(ProductDataModel dataModel)
        {
            this.DataModel = dataModel;
            // The controls exist only after InitializeComponent, so the labels, columns and
            // handlers are set up after it.
            InitializeComponent();
            InitControlLabels();
            listViewDriver.ItemChecked += listViewDriver_ItemChecked;
            checkBoxSelectAll.Click += checkBoxSelectAll_Click;
            checkBoxCreateDriverPack.CheckedChanged += (s, e) => ShowHideControls(checkBoxCreateDriverPack.Checked);
        }

        /// <summary>
        /// True in the workflows where the page lists single drivers that go into a package the
        /// user names; false where it lists the products' ready-made driver packs.
        /// </summary>
        private bool IsCustomDriverPack
        {
            get { return GlobalSettingsHelper.Workflow != OSDWorkflow.DownloadAndImportDriverPack; }
        }

        private void InitControlLabels()
        {
            checkBoxCreateDriverPack.Text = Properties.CreateDriverPackStrings.radioButtonCreateDriverPackage;
            checkBoxSelectAll.Text = Properties.Resources.selectDeselectAllLabel;
            labelNumSelectedDrivers.Text = Properties.CreateDriverPackStrings.numSelectedDrivers;
            groupBoxDriverPackage.Text = Properties.CreateDriverPackStrings.driverPackageGroupLabel;
            labelDriverPackageName.Text = Properties.CreateDriverPackStrings.driverPackageNameLabel;
            labelDriverPackageVersion.Text = Properties.CreateDriverPackStrings.driverPackageVersionLabel;
            labelDriverPackageComment.Text = Properties.CreateDriverPackStrings.driverPackageCommentLabel;
            groupBoxCategory.Text = Properties.CreateDriverPackStrings.driverPackageCategoryGroupLabel;
            checkBoxUseSPNumAsCategory.Text = Properties.CreateDriverPackStrings.optionUseSPNumAsCategory;
            checkBoxUseDriverCat.Text = Properties.CreateDriverPackStrings.optionUseCatSPNumInPath;

            // Width -2 sizes each column to its header until the load resizes the columns to their
            // content. The seven columns match, in order, the subitems that the completion handler
            // adds.
            listViewDriver.Columns.Add(Properties.Resources.nameColumnHeader, -2, HorizontalAlignment.Left);
            listViewDriver.Columns.Add(Properties.Resources.versionColumnHeader, -2, HorizontalAlignment.Left);
            listViewDriver.Columns.Add(Properties.Resources.categoryColumnHeader, -2, HorizontalAlignment.Left);
            listViewDriver.Columns.Add(Properties.Resources.releaseDateColumnHeader, -2, HorizontalAlignment.Left);
            listViewDriver.Columns.Add("Id", -2, HorizontalAlignment.Left);
            listViewDriver.Columns.Add(Properties.Resources.sizeColumnHeader, -2, HorizontalAlignment.Left);
            listViewDriver.Columns.Add(Properties.Resources.releaseNotesColumnHeader, -2, HorizontalAlignment.Left);
            ListViewExtender extender = new ListViewExtender(listViewDriver);
            ListViewButtonColumn notesButton = new ListViewButtonColumn(ReleaseNotesButtonColumnIndex, ListViewButtonType.ReleaseNotes);
            // Takes the URL from the hidden subitem of the focused row and passes it to
            // Process.Start.
            notesButton.Click += (s, e) => Process.Start(new ProcessStartInfo(listViewDriver.FocusedItem.SubItems[ReleaseNotesUrlColumnIndex].Text));
            notesButton.FixedWidth = true;
            extender.AddColumn(notesButton);
        }

        /// <summary>
        /// Takes the page's setting: a List&lt;object&gt; with the DriverPageSetting at [0] and
        /// the product index at [1].
        /// </summary>
        public void Applysetting(object setting)
        {
            // The casts throw if the list does not hold these types at these positions.
            List<object> cData = (List<object>)setting;
            pageSetting = (DriverPageSetting)cData[0];
            dataIndex = (int)cData[1];

            // The list and driverlist are reset so that nothing from a previous product shows
            // before the new load finishes. The count label drops to 0.
            labelPlatformName.Text = "";
            listViewDriver.Items.Clear();
            driverlist = null;
            SetNumberOfSelectedDrivers();

            checkBoxCreateDriverPack.Checked = pageSetting.ImportOptn;
            textBoxDriverPackageName.Text = pageSetting.Name;
            textBoxDriverPackageVersion.Text = pageSetting.Version;
            textBoxDriverPackageComment.Text = pageSetting.Comment;
            checkBoxUseSPNumAsCategory.Checked = pageSetting.UseSoftpaqNumber;
            checkBoxUseDriverCat.Checked = pageSetting.UseDriverCat;
            groupBoxDriverPackage.Visible = groupBoxCategory.Visible = IsCustomDriverPack;
            // Called directly because setting Checked to its current value raises no
            // CheckedChanged.
            ShowHideControls(checkBoxCreateDriverPack.Checked);
        }

        private void SaveControlSetting()
        {
            pageSetting.ImportOptn = checkBoxCreateDriverPack.Checked;
            pageSetting.Name = textBoxDriverPackageName.Text;
            pageSetting.Version = textBoxDriverPackageVersion.Text;
            pageSetting.Comment = textBoxDriverPackageComment.Text;
            pageSetting.UseSoftpaqNumber = checkBoxUseSPNumAsCategory.Checked;
            pageSetting.UseDriverCat = checkBoxUseDriverCat.Checked;
            // True only for a non-empty list with every driver ticked; an empty or never-loaded
            // list gives false. The next load reads this value to tick every driver again.
            pageSetting.SellectAll = driverlist != null && driverlist.Count > 0 && driverlist.All(d => d.IsChecked);
        }

        private void BackgroundWorkerDriverList_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // This runs on a worker thread, so each control update is marshalled with Invoke,
            // which waits for the UI thread.
            this.Invoke(new MethodInvoker(delegate { progressLabelDriver.Text = Properties.CreateDriverPackStrings.retrievingDriverStatus; }));
            this.Invoke(new MethodInvoker(delegate { EnableControls(false); }));
            ProductData currProduct = DataModel.GetProductAtIndex(dataIndex);
            this.Invoke(new MethodInvoker(delegate { labelPlatformName.Text = currProduct.PlatformObj.Name; }));
            // An exception thrown here reaches WorkCompleted as e.Error.
            driverlist = currProduct.GetDriverList();
            Log.Information($"ProductName = {currProduct.PlatformObj.Name}. Driver SoftPaq count = {driverlist.Count}");
        }

        private void BackgroundWorkerDriverList_WorkCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // On failure the page continues with an empty list. EnableControls answers that by
            // unticking and disabling the create option.
            if (e.Error != null)
            {
                Log.Error($"Exception loading driver list {e.Error.Message}");
                driverlist = new List<SoftPaqUIobject>();
            }
            try
            {
                // Suppresses ItemChecked while rows are added already ticked, so the objects are
                // not written back one by one. The finally block clears the flag even if building
                // a row throws.
                disableItemChecked = true;
                foreach (SoftPaqUIobject driverObj in driverlist)
                {
                    var paq = driverObj.SoftPaqObject;
                    if (pageSetting.SellectAll)
                    {
                        driverObj.IsChecked = true;
                    }
                    // Custom packs show the SoftPaq name, and driver packs show its CvaTitle.
                    ListViewItem lvitem = new ListViewItem(IsCustomDriverPack ? paq.Name : paq.CvaTitle);
                    lvitem.SubItems.Add(paq.Version);
                    lvitem.SubItems.Add(paq.Category);
                    lvitem.SubItems.Add(paq.DateReleased);
                    lvitem.SubItems.Add(paq.Id);
                    lvitem.SubItems.Add(paq.Size);
                    lvitem.SubItems.Add("Release Notes");
                    lvitem.SubItems.Add(paq.ReleaseNotesUrl);
                    lvitem.Checked = driverObj.IsChecked;
                    lvitem.Tag = driverObj;
                    listViewDriver.Items.Add(lvitem);
                }
            }
            finally
            {
                disableItemChecked = false;
            }
            // Columns are resized after every row is in, so the widths fit the widest content.
            foreach (ColumnHeader column in listViewDriver.Columns)
            {
                column.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            }
            progressLabelDriver.Text = Properties.CreateDriverPackStrings.selectDriverPrompt;
            // The select-all state and the count are set once here, because ItemChecked was
            // suppressed during the fill.
            UpdateSelectAllState();
            EnableControls(true);
        }

        private void EnableControls(bool enable)
        {
            // Navigation is locked or unlocked only when the page sits in a
            // CreateDriverPackDialog.
            if (this.FindForm() is CreateDriverPackDialog driverPackDialog)
            {
                driverPackDialog.CanNavigateNext = enable;
                driverPackDialog.CanNavigateBack = enable;
            }
            // While loading, the create option and everything under it are disabled, whatever the
            // saved choice.
            if (!enable)
            {
                checkBoxCreateDriverPack.Enabled = false;
                ShowHideControls(false);
                return;
            }
            if (driverlist.Count > 0)
            {
                checkBoxCreateDriverPack.Enabled = true;
            }
            else
            {
                // Unticking raises CheckedChanged, which already disables the dependent controls
                // before the call below repeats it.
                checkBoxCreateDriverPack.Checked = false;
                checkBoxCreateDriverPack.Enabled = false;
            }
            ShowHideControls(checkBoxCreateDriverPack.Checked);
        }

        private void ShowHideControls(bool doShow)
        {
            // Only enables or disables; the two groups' visibility is set in Applysetting.
            listViewDriver.Enabled = checkBoxSelectAll.Enabled = doShow;
            groupBoxDriverPackage.Enabled = groupBoxCategory.Enabled = doShow;
            labelNumSelectedDrivers.Visible = labelSelectedDriverCount.Visible = doShow;
        }

        private void listViewDriver_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Skips changes made in bulk by the fill and by select-all.
            if (disableItemChecked || e.Item == null)
            {
                return;
            }
            ((SoftPaqUIobject)e.Item.Tag).IsChecked = e.Item.Checked;
            UpdateSelectAllState();
        }

        private void checkBoxSelectAll_Click(object sender, EventArgs e)
        {
            if (driverlist == null)
            {
                return;
            }
            // Reads the state the click has already left the box in and applies it to every row.
            bool select = checkBoxSelectAll.CheckState == CheckState.Checked;
            try
            {
                disableItemChecked = true;
                foreach (ListViewItem lvItem in listViewDriver.Items)
                {
                    ((SoftPaqUIobject)lvItem.Tag).IsChecked = select;
                    lvItem.Checked = select;
                }
            }
            finally
            {
                disableItemChecked = false;
            }
            // One recompute after the loop; with no rows the box goes back to Unchecked.
            UpdateSelectAllState();
        }

        private void UpdateSelectAllState()
        {
            int selected = listViewDriver.CheckedItems.Count;
            int total = listViewDriver.Items.Count;
            // Example: 3 of 5 ticked gives Indeterminate, 5 of 5 gives Checked, and 0 ticked,
            // including an empty list, gives Unchecked.
            checkBoxSelectAll.CheckState = (selected == 0) ? CheckState.Unchecked : (selected == total) ? CheckState.Checked : CheckState.Indeterminate;
            SetNumberOfSelectedDrivers();
        }

        private void SetNumberOfSelectedDrivers()
        {
            labelSelectedDriverCount.Text = listViewDriver.CheckedItems.Count.ToString();
        }

        private bool ValidateControlInput()
        {
            // Nothing is required when no package is to be made.
            if (!checkBoxCreateDriverPack.Checked)
            {
                return true;
            }
            bool valid = true;
            // An empty list is not an error; only a non-empty list with nothing ticked is.
            if (listViewDriver.Items.Count > 0 && listViewDriver.CheckedItems.Count == 0)
            {
                errorProviderDriver.SetError(listViewDriver, Properties.CreateDriverPackStrings.errorNeedToSelectDriver);
                valid = false;
            }
            else
            {
                errorProviderDriver.SetError(listViewDriver, string.Empty);
            }
            if (IsCustomDriverPack)
            {
                // Package name and version become folder names, so characters invalid in file
                // names are dropped.
                textBoxDriverPackageName.Text = new string(textBoxDriverPackageName.Text.Trim().Where(c => !System.IO.Path.GetInvalidFileNameChars().Contains(c)).ToArray());
                textBoxDriverPackageVersion.Text = new string(textBoxDriverPackageVersion.Text.Trim().Where(c => !System.IO.Path.GetInvalidFileNameChars().Contains(c)).ToArray());
                // The cleaned text is written back into the boxes, so the checks below and the
                // saved setting both see it. A name made only of invalid characters becomes empty
                // and fails here.
                errorProviderDriver.SetError(textBoxDriverPackageName, textBoxDriverPackageName.TextLength == 0 ? Properties.CreateDriverPackStrings.errorNeedDriverPackName : string.Empty);
                errorProviderDriver.SetError(textBoxDriverPackageVersion, textBoxDriverPackageVersion.TextLength == 0 ? Properties.CreateDriverPackStrings.errorNeedDriverPackVersion : string.Empty);
                valid &= textBoxDriverPackageName.TextLength > 0 && textBoxDriverPackageVersion.TextLength > 0;
            }
            return valid;
        }

        /// <summary>
        /// Asks before a driver package of the same name and version on the site is overwritten.
        /// </summary>
        private bool ConfirmDriverPackNameAndVersion()
        {
            if (!checkBoxCreateDriverPack.Checked || !IsCustomDriverPack)
            {
                return true;
            }
            // Runs only after ValidateControlInput succeeds, so name and version are already
            // cleaned.
            string name = textBoxDriverPackageName.Text;
            string version = textBoxDriverPackageVersion.Text;
            // When a package with this name and version is found, the user is asked; answering No
            // keeps the page open.
            if (ImportDriverPackCommon.GetExistingDriverPack(name, version, GlobalSettingsHelper.ConnectionManager) != null)
            {
                return MessageBox.Show(string.Format(Properties.CreateDriverPackStrings.existingDriverPackWarning, name, version), Properties.Resources.genericWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
            }
            return true;
        }

        bool ITabPageNavigationNotifier.PreInitialise(int currentTabPageIndex)
        {
            // A second start is skipped while a load runs, since RunWorkerAsync throws on a busy
            // worker.
            if (!BackgroundWorkerDriverList.IsBusy)
            {
                BackgroundWorkerDriverList.RunWorkerAsync();
            }
            return true;
        }

        bool ITabPageNavigationNotifier.PostValidate(int tabPageIndex, string message)
        {
            // Leaving is refused while the driver list is still loading.
            if (BackgroundWorkerDriverList.IsBusy)
            {
                return false;
            }
            // Only the "Next" message is validated; any other message saves without checks.
            if (message == "Next" && !(ValidateControlInput() && ConfirmDriverPackNameAndVersion()))
            {
                return false;
            }
            // Settings are saved on every permitted exit, and Applysetting restores them when the
            // page is shown again.
            SaveControlSetting();
            return true;
        }

        bool ITabPageNavigationNotifier.PreSavePolicyCheck(out string errorMessage)
        {
            // No check applies here, so the save always proceeds.
            errorMessage = null;
            return true;
        }
    }
}
