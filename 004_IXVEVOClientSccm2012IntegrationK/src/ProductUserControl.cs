using IXVEVO.Client.Catalog;
using IXVEVO.Client.CommonControls;
using IXVEVO.Client.SccmCommon;
using Serilog;
using IXVEVO.Client.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using OperatingSystem = IXVEVO.Client.Catalog.OperatingSystem;

/// <summary>
/// This project contains classes and methods to Download packages from IXVEVO catalog
/// and imported into SCCM server using SCCM API
/// </summary>
namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    public partial class ProductUserControl : UserControl, ITabPageNavigationNotifier
    {
        #region Instance variables declarations

        /// <summary>
        /// Reference to model used by this user control.
        /// </summary>
        private ProductDataModel dataModel;
        private IList<Platform> platforms;
        private string previousProductFilter = string.Empty;
        private Dictionary<string, List<SoftpaqObject>> driverPacks;
        private bool doCreateDPasSP;
        private bool IsplatformListUpdated;
        private bool platformFetchPending;

        private const string softPaqReleaseNotesColumnName = "View Release Notes";
        private const string RemoveColumnName = "Remove";

        /// <summary>
        /// These indices follow the order of SubItems.Add in AddDriverPackItemToListView: 0 title,
        /// 1 version, 2 date, 3 size, 4 id, 5 notes, 6 remove, 7 download, 8 notes URL, 9 refcount,
        /// 10 MD5. Reordering either side breaks the lookups and the button columns.
        /// </summary>
        private const int DriverPackIdColumnIndex = 4;
        private const int DriverPackReleaseNotesColumnIndex = 5;
        private const int DriverPackRemoveColumnIndex = 6;
        private const int DriverPackReleaseNotesUrlColumnIndex = 8;


        // using a HIDDEN column that we use to track the "ReferrenceCount"
        // that is the number of OSs that the Driver Pack is used on (suports)
        // for this project.  Using "tag" is not an option her as that value
        // is an object reference to the string type Product Name or Model Name
        private const int DriverPackRefcountColumnIndex = 9;

        #endregion


        /// <summary>
        /// User Control's Constructor
        /// </summary>
        /// <param name="dataModel">Reference to the data that is used for moducing HTML table</param>
        public ProductUserControl(ProductDataModel dataModel)
        {
            this.dataModel = dataModel;
            InitializeComponent();
        }

        /// <summary>
        /// Gets the data model used by this user control.
        /// </summary>
        public ProductDataModel DataModel
        {
            get { return dataModel; }
        }

        /// <summary>
        /// Method that is executed when the User Control is loaded on to the page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoad(object sender, EventArgs e)
        {
            SetUserControlEventHandlers();
            PopulateUIStrings();
            InitializeControlAttributes();
            InitMultiColumnListView(listViewDriverPack); // setup the listView
            SetupErrorProviders();

            // Moves 70 pixels from the product lists to the driver pack panel, which is only shown
            // in this workflow.
            if (GlobalSettingsHelper.Workflow == OSDWorkflow.DriverUpdate)
            {
                // reduce the size on this object for screens that are set to 1024 x 768
                doubleListBoxProduct.Height -= 70;
                // and increase the Driver Pack List control's size
                tableLayoutPanelDriverPack.Height += 70;
            }

            var reg = new KitRegistryInfo();
            // The saved choice defaults to unchecked when nothing is stored. PostValidate writes
            // it back.
            checkBoxCreateDPasSP.Checked = reg.GetCreateDriverPaqAsSoftPaq(false);

            // Load can run more than once. The IsBusy guard avoids RunWorkerAsync throwing on a
            // worker that is still running.
            if (!this.BackgroundWorkerOSlist.IsBusy)
            {
                this.BackgroundWorkerOSlist.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Set Language support to strings by usong Resource file content
        /// </summary>
        private void PopulateUIStrings()
        {
            labelOS.Text = Properties.Resources.osLabel;
            labelProductName.Text = Properties.Resources.productModelLabel;
            doubleListBoxProduct.LeftBoxDescription = Properties.Resources.availableProductLabel;
            doubleListBoxProduct.RightBoxDescription = Properties.Resources.selectedProductLabel;
            comboBoxOS.Text = Properties.Resources.selectOSPrompt;
            stringFilterProductName.PromptText = Properties.Resources.productFilterPrompt;

            labelImportOption.Text = Properties.CreateDriverPackStrings.importOptionText;
            checkBoxCreateDPasSP.Text = Properties.CreateDriverPackStrings.createDPasSP;
        }

        /// <summary>
        /// Set control attributes
        /// </summary>
        private void InitializeControlAttributes()
        {
            if (GlobalSettingsHelper.Workflow == OSDWorkflow.DriverUpdate)
            {
                tableLayoutPanelDriverPack.Visible = true;
            }

            this.doubleListBoxProduct.ButtonAdd.Visible = this.doubleListBoxProduct.ButtonRemove.Visible =
                this.doubleListBoxProduct.ButtonRemoveAll.Visible = true;
            this.doubleListBoxProduct.ButtonAddAll.Visible = false;

            // Selection buttons and the OS box stay disabled until the OS and platform lists have
            // loaded.
            this.doubleListBoxProduct.ButtonAdd.Enabled = this.doubleListBoxProduct.ButtonRemove.Enabled =
                this.doubleListBoxProduct.ButtonRemoveAll.Enabled = this.comboBoxOS.Enabled = false;

            this.comboBoxOS.Focus();
        }

        /// <summary>
        /// Initialize error provider to empty string.
        /// </summary>
        private void SetupErrorProviders()
        {
            KitUtilities.SetupErrorProviderForControl(errorProviderOS, comboBoxOS);
            this.comboBoxOS.Validated += new EventHandler(ComboBoxOS_Validated);

            KitUtilities.SetupErrorProviderForControl(errorProviderProduct, doubleListBoxProduct);
            this.doubleListBoxProduct.Validated += new EventHandler(doubleListBoxProduct_Validated);
        }

        private void ComboBoxOS_Validated(object sender, EventArgs e)
        {
            ValidateOSSelection();
        }

        private void doubleListBoxProduct_Validated(object sender, EventArgs e)
        {
            ValidateProductSelection();
        }

        /// <summary>
        /// Does the OS selection validation
        /// if selection is empry, then
        ///     Display error.
        /// else
        ///     Clear error indication.
        /// </summary>
        private bool ValidateOSSelection()
        {
            if (this.comboBoxOS.SelectedIndex < 0)
            {
                this.errorProviderOS.SetError(this.comboBoxOS, Properties.Resources.errorNeedToSelectOS);
                return false;
            }
            else
            {
                this.errorProviderOS.SetError(this.comboBoxOS, string.Empty);
                return true;
            }
        }

        /// <summary>
        /// Does product selection validation.
        /// if selection is empty, then
        ///  display error.
        /// else
        ///  Clear previosus error.
        /// </summary>
        private bool ValidateProductSelection()
        {
            if (this.doubleListBoxProduct.RightBoxItems.Count == 0)
            {
                this.errorProviderProduct.SetError(this.doubleListBoxProduct, Properties.Resources.errorNeedtoSelectProduct);
                return false;
            }
            else
            {
                this.errorProviderProduct.SetError(this.doubleListBoxProduct, string.Empty);
                return true;
            }
        }

        /// <summary>
        /// GetOSList method is used to retrieve OS List from Catalog my module by passing OSArch
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackgroundWorkerOSlist_DoWork(object sender, DoWorkEventArgs e)
        {
            this.Invoke((MethodInvoker)delegate
            {
                progressLabelProduct.Text = Properties.Resources.retrieveDataStatus;
                EnableControls(false);
            });
            var osList = this.dataModel.GetOSList();
            e.Result = osList;
        }

        /// <summary>
        /// OS List Populate into the combo box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackgroundWorkerOSlist_WorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Log.Error(e.Error.Message);
            }
            var OsList = e.Error == null ? e.Result as IList<OperatingSystem> : null;
            if (OsList != null)
            {
                this.PopulateOSList(OsList);
            }
            // The OS box is enabled only after its items exist, so SelectedIndexChanged cannot
            // fire on an empty list.
            this.comboBoxOS.Enabled = true;
            EnableControls();
            progressLabelProduct.Text = Properties.Resources.osProductPrompt;
        }

        /// <summary>
        /// GetPlatformList method is used to retrieve Platforms List from Catalog module usinf GetPlatformList from Catalog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackgroundWorkerPlatformList_DoWork(object sender, DoWorkEventArgs e)
        {
            var osObj = GetSelectedOS();
            if (osObj != null)
            {
                this.platforms = this.DataModel.GetPlatformList(osObj);
                // Null, not empty, forces the next filter run to repopulate even if the filter
                // text is unchanged, because the platform list was just replaced.
                this.previousProductFilter = null;
            }
        }

        /// <summary>
        /// Populate CMB box with Platform List.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackgroundWorkerPlatformList_WorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.platformFetchPending)
            {
                this.platformFetchPending = false;
                this.BackgroundWorkerPlatformList.RunWorkerAsync();
                return;
            }

            this.ClearAvailablePlatformList();
            // Platforms is null when no OS was selected, and the available list then stays empty.
            if (this.platforms == null)
            {
                return;
            }

            // Reset here too, because filter events may have run while the worker was fetching.
            this.previousProductFilter = null;
            this.stringFilterProductName.ClearAutoCompleteCustomSource();

            foreach (Platform platform in platforms)
            {
                CustomComboBoxItem item = new CustomComboBoxItem(platform.Name, platform.ID, platform);
                this.doubleListBoxProduct.AddItemToLeftBox(item);
                this.stringFilterProductName.AddAutoCompleteCustomSourceEntry(platform.Name);
            }

            // Adding is allowed only once there is something in the available list.
            this.doubleListBoxProduct.ButtonAdd.Enabled = true;
            if (GlobalSettingsHelper.Workflow == OSDWorkflow.DriverUpdate)
            {
                // Don't allow DriverUpdate until Platforms drop-down and Driver Packs list
                // have been populated, at least once.
                listViewDriverPack.Enabled = true;
            }
        }

        /// <summary>
        /// Enable the controls.
        /// </summary>
        private void EnableControls(bool enable = true)
        {
            // Navigation is gated only when the page is hosted in a CreateDriverPackDialog. In any
            // other form this does nothing.
            var createDriverPackDialog = this.FindForm() as CreateDriverPackDialog;

            if (createDriverPackDialog != null)
            {
                createDriverPackDialog.CanNavigateNext = enable;
            }
        }

        /// <summary>
        /// double ListBox Product List ItemMoved Event Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void doubleListBoxProduct_ItemMoved(object sender, EventArgs e)
        {
            // Remove buttons follow whether the selected box has any items.
            if (this.doubleListBoxProduct.RightBoxItems.Count == 0)
            {
                this.doubleListBoxProduct.ButtonRemove.Enabled = this.doubleListBoxProduct.ButtonRemoveAll.Enabled = false;
            }
            else
            {
                this.doubleListBoxProduct.ButtonRemove.Enabled = this.doubleListBoxProduct.ButtonRemoveAll.Enabled = true;
            }

            if (GlobalSettingsHelper.Workflow == OSDWorkflow.DriverUpdate)
            {
                List<string> selectedPlatformIDs = new List<string>();

                foreach (var item in this.doubleListBoxProduct.RightBoxItems)
                {
                    var dataItem = item as CustomComboBoxItem;
                    if (dataItem != null)
                    {
                        // The text of each selected item is passed, which is the name given to the
                        // CustomComboBoxItem constructor.
                        selectedPlatformIDs.Add(dataItem.ToString());
                    }
                }

                var osObj = GetSelectedOS();
                // With no selected product the packs become null. UpdateDriverPackList then just
                // empties the list view, and ConfirmDriverPackNames returns true without asking.
                driverPacks = selectedPlatformIDs.Count < 1 ? null : DataModel.GetDriverList(osObj.Name, selectedPlatformIDs);
                UpdateDriverPackList(driverPacks);
            }

            // Marks the selection as changed so PostValidate re-initialises the product collection
            // once.
            IsplatformListUpdated = true;
        }

        /// <summary>
        /// double listbox event called for product platform list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void doubleListBoxProduct_BeforeItemMoved(object sender, EventArgs e)
        {
            // Copies the filter text so the left box keeps filtering after an item moves.
            doubleListBoxProduct.LeftFilter = this.stringFilterProductName.Text;
        }

        /// <summary>
        /// Wire up the events for this user control.
        /// </summary>
        private void SetUserControlEventHandlers()
        {
            this.doubleListBoxProduct.BeforeItemMoved += new EventHandler(this.doubleListBoxProduct_BeforeItemMoved);
            this.doubleListBoxProduct.ItemMoved += new EventHandler(this.doubleListBoxProduct_ItemMoved);
            this.stringFilterProductName.FilterApplied += new EventHandler(stringFilterProductName_FilterApplied);
        }

        private void stringFilterProductName_FilterApplied(object sender, EventArgs e)
        {
            this.GetFilteredPlatformList();
        }

        #region Helper routines

        /// <summary>
        /// Populate CMB box with OS List.
        /// </summary>
        /// <param name="OsList">Retrieve list</param>
        private void PopulateOSList(IList<OperatingSystem> OsList)
        {
            foreach (OperatingSystem os in OsList)
            {
                CustomComboBoxItem item = new CustomComboBoxItem(os.Name, os.ID);
                item.Tag = os;
                this.comboBoxOS.Items.Add(item);

                Log.Information(string.Format("OS={0}, code={1}", item.ToString(), item.HiddenValue));
            }
        }

        /// <summary>
        /// Retrieve selectd product(platform) from CMB box.
        /// </summary>
        /// <returns>slected product into list</returns>
        private List<Platform> GetSelectedProduct()
        {
            List<Platform> selectedPlatList = new List<Platform>();

            foreach (CustomComboBoxItem item in doubleListBoxProduct.RightBoxItems)
            {
                selectedPlatList.Add(item.Tag as Platform);
            }
            return selectedPlatList;
        }

        /// <summary>
        /// Update Platform List into common module
        /// </summary>
        private void UpdateSelectedPlatformList()
        {
            List<Platform> selectedPlatList = GetSelectedProduct();
            dataModel.InitProductCollection(selectedPlatList);
            // Tells the data model that the product collection was rebuilt from the current
            // selection.
            this.dataModel.IsCollectionUpdated = true;
        }

        /// <summary>
        /// Get Filter Platform List.
        /// </summary>
        private void GetFilteredPlatformList()
        {
            if (this.platforms == null)
            {
                return;
            }

            string filterString = this.stringFilterProductName.Text;

            // Don't set the LeftFilter to the prompt text as we don't want to filter items that may contain this text.
            if (filterString.Length == 0 ||
                string.Compare(filterString, Properties.Resources.productFilterPrompt, StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                filterString = string.Empty;
            }
            else if (!ImportDriverPackCommon.IsFilterStringValid(filterString))
            {
                // An invalid filter leaves the current list and previousProductFilter as they are.
                MessageBox.Show(Properties.Resources.productFilterPrompt);
                return;
            }

            // Skip the repopulate when the same filter was already applied to the current platform
            // list.
            if (this.previousProductFilter != null && filterString.Equals(this.previousProductFilter))
            {
                return;
            }

            this.ClearAvailablePlatformList();
            try
            {
                FillplatformList(filterString);
                this.previousProductFilter = filterString;

                // update the filter after populating items so as to help the sorting algorithm to sort by nearest (string compare) match.
                doubleListBoxProduct.LeftFilter = filterString;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }
        }

        /// <summary>
        /// Populate platform List into listbox
        /// </summary>
        /// <param name="productFilter">Filter criteria</param>
        private void FillplatformList(string productFilter)
        {
            // If matching names are found, add them to the list.
            IEnumerable<Platform> filteredPlatformList = this.platforms.Where(platform => platform.Name.IndexOf(productFilter, StringComparison.OrdinalIgnoreCase) >= 0);
            // The raw filter text is applied here. GetFilteredPlatformList applies the normalised
            // one after the items are added.
            this.doubleListBoxProduct.LeftFilter = this.stringFilterProductName.Text;
            foreach (Platform platform in filteredPlatformList.Distinct())
            {
                CustomComboBoxItem item = new CustomComboBoxItem(platform.Name, platform.ID, platform);
                this.doubleListBoxProduct.AddItemToLeftBox(item);
                this.stringFilterProductName.AddAutoCompleteCustomSourceEntry(platform.Name);
            }

            this.doubleListBoxProduct.ButtonAdd.Enabled = true;
        }

        /// <summary>
        /// OS CMB box SelectedIndexChanged event.
        /// It is used to retrive platform list from catalog module.
        /// </summary>
        /// <param name="sender">From where event is called</param>
        /// <param name="e"> Argument</param>
        private void ComboBoxOS_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.doubleListBoxProduct.LeftBoxItems.Clear();
            this.doubleListBoxProduct.RightBoxItems.Clear();
            // Cleared, not nulled: the list view empties, and ConfirmDriverPackNames then finds
            // nothing to confirm.
            if (driverPacks != null)
            {
                driverPacks.Clear();
                UpdateDriverPackList(driverPacks);
            }

            if (!this.BackgroundWorkerPlatformList.IsBusy)
            {
                this.BackgroundWorkerPlatformList.RunWorkerAsync();
            }
            else
            {
                this.platformFetchPending = true;
            }
        }

        /// <summary>
        /// Finds the selected OS and return back to the caller.
        /// </summary>
        /// <returns>Selected OS object ref</returns>
        private OperatingSystem GetSelectedOS()
        {
            int selectedIndex = -1;

            if (this.comboBoxOS.InvokeRequired)
            {
                // Called from BackgroundWorkerPlatformList_DoWork off the UI thread, so the combo
                // box must be read through Invoke. Index and item are read in two separate calls.
                this.comboBoxOS.Invoke((MethodInvoker)delegate { selectedIndex = this.comboBoxOS.SelectedIndex; });
            }
            else
            {
                selectedIndex = this.comboBoxOS.SelectedIndex;
            }

            if (selectedIndex < 0)
            {
                return null;
            }

            CustomComboBoxItem comboBoxItem = null;

            if (this.comboBoxOS.InvokeRequired)
            {
                this.comboBoxOS.Invoke((MethodInvoker)delegate { comboBoxItem = (CustomComboBoxItem)this.comboBoxOS.SelectedItem; });
            }
            else
            {
                comboBoxItem = (CustomComboBoxItem)this.comboBoxOS.SelectedItem;
            }

            return comboBoxItem != null ? comboBoxItem.Tag as OperatingSystem : null;
        }

        /// <summary>
        /// Clear the available platformList before display.
        /// </summary>
        private void ClearAvailablePlatformList()
        {
            this.doubleListBoxProduct.LeftBoxItems.Clear();
        }

        /// <summary>
        /// Validate control input of this user control.
        /// </summary>
        /// <returns>True if inputs are valid, false if not</returns>
        private bool ValidateControlInput()
        {
            bool isValid = true;
            // The non-short-circuit &= runs both validators, so both error icons are updated even
            // when the first check fails.
            isValid &= ValidateOSSelection();
            isValid &= ValidateProductSelection();
            return isValid;
        }

        /// <summary>
        /// Initialized the Driver Pack selection ListView
        /// </summary>
        /// <param name="listView"></param>
        private void InitMultiColumnListView(ListView listView)
        {
            // Only seven headers are added, for indices 0 to 6. Subitems 7 to 10 have no column,
            // so they stay hidden but can still be read by index.
            listView.Columns.Add(Properties.Resources.nameColumnHeader, -2, HorizontalAlignment.Left);
            listView.Columns.Add(Properties.Resources.versionColumnHeader, -2, HorizontalAlignment.Left);
            listView.Columns.Add(Properties.Resources.releaseDateColumnHeader, -2, HorizontalAlignment.Left);
            listView.Columns.Add(Properties.Resources.sizeColumnHeader, -2, HorizontalAlignment.Left);
            listView.Columns.Add(Properties.DownloadImportDriverPackStrings.driverPackListIdColumnHeader, -2, HorizontalAlignment.Left);
            listView.Columns.Add(Properties.Resources.releaseNotesColumnHeader, -2, HorizontalAlignment.Left);
            listView.Columns.Add(Properties.DownloadImportDriverPackStrings.driverPackListRemoveColumnHeader, -2, HorizontalAlignment.Left);

            try
            {
                ListViewExtender extender = new ListViewExtender(listView);
                // The button columns are bound by index, so they must match the Release Notes and
                // Remove header positions.
                ListViewButtonColumn notesButton = new ListViewButtonColumn(DriverPackReleaseNotesColumnIndex, ListViewButtonType.ReleaseNotes);
                notesButton.Click += OnButtonNotesClick;
                notesButton.FixedWidth = true;
                extender.AddColumn(notesButton);
                ListViewButtonColumn removeButton = new ListViewButtonColumn(DriverPackRemoveColumnIndex, ListViewButtonType.Remove);
                removeButton.Click += OnButtonRemoveClick;
                removeButton.FixedWidth = true;
                extender.AddColumn(removeButton);
            }
            catch
            {
                MessageBox.Show(this, "exception adding button column");
            }
            listView.View = View.Details;
            listView.FullRowSelect = true;
            listView.AllowColumnReorder = true;
            listView.Sorting = System.Windows.Forms.SortOrder.None;
        }

        /// <summary>
        /// Check a drive pack id to see if it is already in the list view and returns its index if found.
        /// </summary>
        /// <param name="id">SoftPaq Id</param>
        /// <returns>index of item</returns>
        private int IsDriverPackInListView(string id)
        {
            id = id.Trim();
            for (int i = 0; i < listViewDriverPack.Items.Count; i++)
            {
                // Ids are compared trimmed and case-insensitively, so " ab1 " and "AB1" count as
                // the same pack.
                if (string.Compare(id, listViewDriverPack.Items[i].SubItems[DriverPackIdColumnIndex].Text.Trim(), StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Adds the given driver/softpaq to the list view, if the driver does not already exist in the list view.
        /// If it DOES already exist, increment its (invisible) ReferenceCount
        /// NOTE: this list only gets refreshed with things like Platform Selection
        ///       or OS selection changes.  the refcount can be whatever it is at the time,
        ///       no real reason to track decrements if the drop-down's don't change.
        ///        
        /// </summary>
        /// <param name="title">Caption for show in the Driver Pack listview</param>
        /// <param name="productName">The value that we use in RadioButton Load (Filters) when Driver Packages are built - based on "OS"</param>
        /// <param name="version">Version of drive pack</param>
        /// <param name="releaseDate">Release date of drive pack</param>
        /// <param name="size">Size of the drive pack in megabytes</param>
        /// <param name="downloadLink">Download URL</param>
        private void AddDriverPackItemToListView(string title, string productName,
                        string version, string releaseDate, string size,
                        string id, string downloadLink, string releaseNotesLink, string MD5)
        {
            ListViewItem lvItem = new ListViewItem(title);
            // The Tag holds the dictionary key (the model), not the pack. OnButtonRemoveClick uses
            // it to remove the platform.
            lvItem.Tag = productName; // this is the value we use to load filters later on
            lvItem.SubItems.Add(version);
            lvItem.SubItems.Add(releaseDate);
            lvItem.SubItems.Add(size);
            lvItem.SubItems.Add(id);
            lvItem.SubItems.Add(softPaqReleaseNotesColumnName);
            lvItem.SubItems.Add(RemoveColumnName);
            lvItem.SubItems.Add(downloadLink);
            lvItem.SubItems.Add(releaseNotesLink);
            // Starts the hidden reference count at one for the first model that lists this pack.
            lvItem.SubItems.Add("1");
            lvItem.SubItems.Add(MD5);
            this.listViewDriverPack.Items.Add(lvItem);

            foreach (ColumnHeader column in listViewDriverPack.Columns)
            {
                // A width of -2 sizes each column to its header. It is reapplied after every add
                // because the column set is fixed.
                column.Width = -2;
            }
        }

        /// <summary>
        /// Given model name, traverses the correspondent driver packs list and update the list view.
        /// </summary>
        /// <param name="driverPackList">Driver packs list to be rendered in the list view.</param>
        private void UpdateDriverPackList(Dictionary<string, List<SoftpaqObject>> input)
        {
            listViewDriverPack.Items.Clear();

            if (input == null)
            {
                return; // nothing to update, model list is empty
            }

            // Flattening keeps the model key with each pack, because the list view needs it in the
            // Tag for the Remove button.
            List<Tuple<string, SoftpaqObject>> driverPackList = new List<Tuple<string, SoftpaqObject>>();
            // flatten the dictionary to go through the entries

            foreach (var pair in input)
            {
                string key = pair.Key;
                foreach (var entry in pair.Value)
                {
                    driverPackList.Add(new Tuple<string, SoftpaqObject>(key, entry));
                }
            }

            // process the list now, if they are already in the list, increment the count, otherwise ADD....
            foreach (var itm in driverPackList)
            {
                string model = itm.Item1;
                var driverPackObj = itm.Item2;
                var entryId = driverPackObj.Id;
                var entryIndex = IsDriverPackInListView(entryId);
                // The same pack under several models is listed once and its hidden count goes up.
                // The Tag keeps the model of the first occurrence only.
                if (entryIndex >= 0)
                {
                    int rc = 0;
                    // If the hidden count does not parse, rc stays 0, so the cell is reset to "1"
                    // rather than throwing.
                    int.TryParse((listViewDriverPack.Items[entryIndex].SubItems[DriverPackRefcountColumnIndex].Text), out rc);
                    listViewDriverPack.Items[entryIndex].SubItems[DriverPackRefcountColumnIndex].Text = (++rc).ToString();
                    continue;
                }

                AddDriverPackItemToListView(driverPackObj.CvaTitle,
                    model, // use the "model value here so we know how to load the drop downs later.
                    driverPackObj.Version,
                    driverPackObj.DateReleased,
                    ConvertSizeBytesToMB(driverPackObj.Size, "0.0"),  // convert to MBytes
                    driverPackObj.Id,
                    driverPackObj.Url,
                    driverPackObj.ReleaseNotesUrl,
                    driverPackObj.MD5);
            }
        }

        /// <summary>
        /// Convert size string in bytes to megabytes (MB) format
        /// </summary>
        /// <param name="sizeInBytes">size in bytes format</param>
        /// <param name="format">convert into correct format</param>
        /// <returns></returns>
        private string ConvertSizeBytesToMB(string sizeInBytes, string format)
        {
            // A null or "0" size, or one that converts to zero megabytes, is shown as the
            // undefined-size text. With format "0.0", 12.34 MB shows as "12.3".
            if (sizeInBytes == null || sizeInBytes.Equals("0"))
            {
                return Properties.Resources.undefinedSize;
            }

            double mbytes = ConversionHelper.ByteToMegaByte(sizeInBytes, 0);
            if (mbytes == 0)
            {
                return Properties.Resources.undefinedSize;
            }
            return mbytes.ToString(format);
        }

        #endregion

        #region listViewDriverPack related Event handling routine

        /// <summary>
        /// call back for Notes button. Launch the release notes location specified
        /// in the listView item in the default browser.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnButtonNotesClick(object sender, ListViewColumnMouseEventArgs e)
        {
            // Opens the release notes URL stored in the focused row's hidden column with the
            // shell's default handler.
            Process.Start(new ProcessStartInfo(listViewDriverPack.FocusedItem.SubItems[DriverPackReleaseNotesUrlColumnIndex].Text));
        }

        /// <summary>
        /// call back for Remove button. Find and remove the currently 
        /// selected Driver Pack from the driverPacks
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnButtonRemoveClick(object sender, ListViewColumnMouseEventArgs e)
        {
            // The clicked row is taken from FocusedItem. With HoverSelection and OneClick
            // activation, this is the row under the pointer.
            string driverPackName = listViewDriverPack.FocusedItem.Text;
            bool removedAny = false;
            do
            {
                // Passes repeat until a full pass finds no row with this title and a non-empty
                // product name. Each delete is expected to reload the list view, so the rows seen
                // in one pass may be gone in the next.
                removedAny = false; // we keep checking until we find no more matches as we may
                               // have deleted the entry and therefore the indexer will be
                               // different each time we do this.

                foreach (ListViewItem itm in this.listViewDriverPack.Items)
                {
                    if (itm.Text.Equals(driverPackName))
                    {
                        string productName = itm.Tag as string;
                        if (!String.IsNullOrEmpty(productName))
                        {
                            // This deletes the whole model from the platform lists, so every pack
                            // that came from that model goes too, not just the clicked row.
                            doubleListBoxProduct.DeleteAvailablePlatform(productName); // this will send an event to structures this data and reload the list
                            removedAny = true;
                        }
                    }
                }
            } while (removedAny);
        }

        #endregion


        #region ITabPageNavigationNotifier

        /// <summary>
        /// Called just before navigating to the previous or next tab page.
        /// </summary>
        /// <param name="currentTabPageIndex">Current tab page index</param>
        /// <remarks>Refrain from unnecessary operations done here as navigation might be cancelled by
        /// the tab page controller/container.</remarks>
        bool ITabPageNavigationNotifier.PreInitialise(int currentTabPageIndex)
        {
            return true;
        }

        /// <summary>
        /// Called when moving forward to a new tab page.
        /// </summary>
        /// <param name="tabPageIndex">Current Tab Page Index</param>
        /// <param name="message">Message from currently executing tab page to be displayed on the new tab page.</param>
        /// <returns>True if a move/navigation to the new tab page should be allowed, false otherwise</returns>
        bool ITabPageNavigationNotifier.PostValidate(int tabPageIndex, string message)
        {
            // The page cannot advance while either background fetch is still running.
            if (ValidateControlInput() && !this.BackgroundWorkerOSlist.IsBusy && !this.BackgroundWorkerPlatformList.IsBusy)
            {
                // The selection is pushed into the data model only when it changed since the last
                // successful validation.
                if (this.IsplatformListUpdated)
                {
                    this.UpdateSelectedPlatformList();
                    this.IsplatformListUpdated = false;
                }

                // This must be set before ConfirmDriverPackNames runs. That method picks the pack
                // name and the lookup kind from this field, not from the check box.
                doCreateDPasSP = checkBoxCreateDPasSP.Checked;
                var reg = new KitRegistryInfo();
                reg.SetCreateDriverPaqAsSoftPaq(checkBoxCreateDPasSP.Checked);

                // Alert the user that some drivers will be overwritten
                return ConfirmDriverPackNames();
            }

            return false;
        }

        /// <summary>
        /// This method allows the TabPageController to check this tab page just before saving the policy
        /// This method if defined in the ITabPageNavigationNotifier interface.
        /// </summary>
        /// <param name="errorMessage">Message returned to the TabPageController.</param>
        /// <returns>Returns true if the check passes allowing saving of the policy.</returns>
        bool ITabPageNavigationNotifier.PreSavePolicyCheck(out string errorMessage)
        {
            errorMessage = null;
            return true;
        }

        /// <summary>
        /// Returns true when there are no packs or none already exist on the server. Otherwise the
        /// user is asked, and only Yes allows moving on.
        /// </summary>
        public bool ConfirmDriverPackNames()
        {
            if (driverPacks == null)
            {
                return true;
            }

            List<Tuple<string, string>> driverPackToProcess = new List<Tuple<string, string>>();

            // Find out which soft paqs are already imported
            foreach (var driver in driverPacks)
            {
                // Models with a null pack list are skipped.
                if (driver.Value != null)
                {
                    foreach (var itm in driver.Value)
                    {
                        // Software packages are looked up by Name and driver packages by CvaTitle,
                        // so the mode decides which existing items count as overwritten.
                        string packName = doCreateDPasSP ? itm.Name.Trim() : itm.CvaTitle.Trim();
                        string packVersion = itm.Version.Trim();
                        string[] PackSegments = packVersion.Split('.');
                        if (PackSegments.Length > 2)
                        {
                            packVersion = string.Join(".", PackSegments, 0, PackSegments.Length - 2);
                        }

                        if ((doCreateDPasSP && ImportDriverPackCommon.GetExistingSoftwarePack(packName, packVersion, GlobalSettingsHelper.ConnectionManager) != null) ||
                            (!doCreateDPasSP && ImportDriverPackCommon.GetExistingDriverPack(packName, packVersion, GlobalSettingsHelper.ConnectionManager) != null))
                        {
                            driverPackToProcess.Add(new Tuple<string, string>(packName, packVersion));
                        }
                    }
                }
            }

            if (driverPackToProcess.Count < 1)
            {
                return true;
            }

            StringBuilder packNameListString = new StringBuilder();
            packNameListString.Append("One or more existing drive packs will be overwritten. Click Yes to continue or No to cancel.\n\nExisting driver pack(s):");
            int packCount = 0;
            foreach (Tuple<string, string> p in driverPackToProcess)
            {
                // At most ten existing packs are listed. A further "..." line marks that more
                // exist.
                if (packCount >= 10)
                {
                    packNameListString.Append("\n...");
                    break;
                }
                packNameListString.AppendFormat("\n{0} {1}", p.Item1, p.Item2);
                ++packCount;
            }
            
            DialogResult response = MessageBox.Show(packNameListString.ToString(), Properties.Resources.genericWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            // Any answer other than Yes cancels navigation.
            return (response == DialogResult.Yes);
        }

        public bool CreateDriverPackAsSoftwarePack { get { return doCreateDPasSP; } }

        #endregion
    }
}
