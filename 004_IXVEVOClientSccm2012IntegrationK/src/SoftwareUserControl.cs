/*
 * Drives one wizard page that lists the software packages of the product chosen by Applysetting,
 * lets the user tick the ones to import, and collects a name, version and comment for the package
 * to build. PreInitialise starts a BackgroundWorker whose DoWork fetches the list on a pool
 * thread; its completion handler fills the ListView, sets the tri-state filter boxes and enables
 * the controls again. Each row's check state lives in its SoftPaqUIobject.IsChecked, reached
 * through ListViewItem.Tag, and the shared pageSetting holds the filter flags, the BIOS/firmware
 * and required sublists, and the typed fields. The disableItemChecked flag and the brief unhooking
 * of filter handlers keep check changes made by code from being handled as user edits.
 * PostValidate checks input on Next and writes the controls back into pageSetting only while no
 * load is running.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    public partial class SoftwareUserControl : UserControl, ITabPageNavigationNotifier
    {
        /// <summary>
        /// Index of the current product within DataModel, taken from Applysetting and read by
        /// LoadSoftwareList on the worker thread.
        /// </summary>
        private int dataIndex;
        private ProductDataModel DataModel;
        /// <summary>
        /// Settings object handed in through Applysetting; this page both reads and rewrites it,
        /// including the BIOS/firmware and required sublists that PopulateSoftwareList rebuilds.
        /// </summary>
        private SoftwarePageSetting pageSetting;
        /// <summary>
        /// Model behind the list view, one SoftPaqUIobject per row in load order; null after
        /// ClearSoftwareList until a load completes, which the Select helpers allow for with ?.
        /// </summary>
        private List<SoftPaqUIobject> softwarelist;
        /// <summary>
        /// Values stored in each column's Tag: a column tagged SortAscending sorts ascending on its
        /// next header click and is retagged SortDescending, so clicks alternate.
        /// </summary>
        private const int SortAscending = -1;
        private const int SortDescending = 1;

        #region Column indices
        //Column index defines for listview column for sorting
        private const int NameColumnIndex = 0;
        private const int VersionColumnIndex = 1;
        private const int CategoryColumnIndex = 2;
        private const int ReleaseTypeColumnIndex = 3;
        private const int ReleaseDateColumnIndex = 4;
        private const int IdColumnIndex = 5;
        private const int SizeColumnIndex = 6;
        /// <summary>
        /// Columns from this index up are not sortable; index 7 holds the release notes button.
        /// </summary>
        private const int ReleaseNotesButtonColumnIndex = 7;
        /// <summary>
        /// Subitems 8 to 11 have no header column and stay hidden; they carry data for the release
        /// notes button (9) and the search dialog (11). The order must match the SubItems.Add calls
        /// in PopulateSoftwareList.
        /// </summary>
        private const int ReleaseNotesUrlColumnIndex = 9;
        private const int KeyWordsColumnIndex = 11;
        #endregion

        /// <summary>
        /// While true, listViewSoftware_ItemChecked ignores its events, so bulk check changes made
        /// by code are not written back one row at a time.
        /// </summary>
        private bool disableItemChecked;

        /// <summary>
        /// Labels are set after InitializeComponent because the controls exist only once it has
        /// run; the list columns are added later, in OnLoad.
        /// </summary>
        public SoftwareUserControl(ProductDataModel dataModel)
        {
            this.DataModel = dataModel;
            InitializeComponent();
            InitControlLabels();
            InitEventHandlers();
        }

        private void InitEventHandlers()
        {
            listViewSoftware.ItemChecked += listViewSoftware_ItemChecked;
            listViewSoftware.ColumnClick += listViewSoftware_ColumnClick;
            // The filter checkboxes belong to the nested SoftwareFilterUserControl, so their
            // events are hooked here rather than in the designer.
            this.softwareFilterUserControl.CheckBoxSelectDeselect.CheckedChanged += CheckBoxSelectDeselect_CheckedChanged;
            this.softwareFilterUserControl.CheckBoxBiosFw.CheckedChanged += CheckBoxBiosFw_CheckedChanged;
            this.softwareFilterUserControl.CheckBoxRequiredSoftware.CheckedChanged += CheckBoxRequiredSoftware_CheckedChanged; 
            this.softwareFilterUserControl.ButtonSearch.Click += buttonSearch_Click;
        }

        
        /// <summary>
        /// Method to handler column clicking on the listview
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listViewSoftware_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // When sorting or reordering any columns force this to true so we don't have to manually uncheck
            disableItemChecked = true;

            //Check if column is valid
            if (e.Column >= ReleaseNotesButtonColumnIndex)
            {
                // Columns 7 and above are not sorted; the flag is reset before leaving so later
                // user ticks still register.
                disableItemChecked = false;
                return;
            }

            //Select proper comparer for sorting type
            switch (e.Column)
            {
                // Name, category, release type and Id all use the string comparer; each comparer
                // is given the clicked column index.
                case NameColumnIndex:
                case CategoryColumnIndex:
                case ReleaseTypeColumnIndex:
                case IdColumnIndex:
                    listViewSoftware.ListViewItemSorter = new ListViewStringComparer(e.Column);
                    break;

                case VersionColumnIndex:
                    // Versions and sizes get their own comparers instead of the string one.
                    listViewSoftware.ListViewItemSorter = new ListViewVersionComparer(e.Column);
                    break;

                case SizeColumnIndex:
                    listViewSoftware.ListViewItemSorter = new ListViewNumericComparer(e.Column);
                    break;

                // Release dates share the comparer of the text columns rather than having a
                // dedicated one.
                case ReleaseDateColumnIndex:
                    listViewSoftware.ListViewItemSorter = new ListViewStringComparer(e.Column);
                    break;
            }

            //Toggle sorting direction pers selected column
            if ((int)listViewSoftware.Columns[e.Column].Tag == SortAscending)
            {
                // InitializeSoftwareListView gave every column an int Tag, so the cast above
                // holds. Example: the first click on Size sorts ascending and stores
                // SortDescending; the second click sorts descending and stores SortAscending
                // again.
                listViewSoftware.Sorting = SortOrder.Ascending;
                listViewSoftware.Columns[e.Column].Tag = SortDescending;
            }
            else
            {
                listViewSoftware.Sorting = SortOrder.Descending;
                listViewSoftware.Columns[e.Column].Tag = SortAscending;
            }

            // Done manually unchecking
            disableItemChecked = false;
        }

        /// <summary>
        /// Method to set text for all controls on form
        /// </summary>
        private void InitControlLabels()
        {
            // Texts come from resources; the package name, version and comment labels reuse the
            // driver pack strings.
            labelImportOption.Text = Properties.CreateDriverPackStrings.importOptionText;
            labelSoftwarePackageName.Text = Properties.CreateDriverPackStrings.driverPackageNameLabel;
            labelSoftwarePackageVersion.Text = Properties.CreateDriverPackStrings.driverPackageVersionLabel;
            labelSoftwarePackageComment.Text = Properties.CreateDriverPackStrings.driverPackageCommentLabel;
            groupBoxSoftwarePackage.Text = Properties.CreateDriverPackStrings.softwarePackageGroupLabel;
            labelNumSelectedSoftware.Text = Properties.CreateDriverPackStrings.numSelectedSoftware;
        }


        /// <summary>
        /// Method to apply page settings to the form
        /// </summary>
        /// <param name="setting"></param>
        public void Applysetting(object setting)
        {
            // setting must be a List<object> with the SoftwarePageSetting at 0 and the product
            // index at 1; any other shape throws on these casts.
            List<object> cData = (List<object>)setting;

            pageSetting = (SoftwarePageSetting)cData[0];
            dataIndex = (int)cData[1];

            // The platform name stays blank until LoadSoftwareList fills it in during the next
            // load.
            labelPlatformName.Text = "";

            // Clearing before ApplyControlSetting matters: setting the filter boxes there raises
            // their CheckedChanged handlers, which return at once on an empty list instead of
            // acting on the previous product's items.
            ClearSoftwareList();

            ApplyControlSetting();
        }

        /// <summary>
        /// Method to handler Form loading event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoad(object sender, EventArgs e)
        {
            // Columns and error providers are set up once, when the control first loads; later
            // Applysetting calls only clear the items.
            InitializeSoftwareListView();
            SetupErrorProviders();
        }

        /// <summary>
        /// Method to apply form options
        /// </summary>
        private void ApplyControlSetting()
        {
            // Setting Checked here can raise CheckBoxCreateSoftPaq_CheckedChanged, which validates
            // against the now empty list and so clears any error icons.
            checkBoxCreateSoftPaq.Checked = pageSetting.ImportOptn;

            textBoxSoftwarePackageName.Text = pageSetting.Name;
            textBoxSoftwarePackageComment.Text = pageSetting.Comment;
            textBoxSoftwarePackageVersion.Text = pageSetting.Version;

            softwareFilterUserControl.CheckBoxBiosFw.Checked = pageSetting.BIOS;
            softwareFilterUserControl.CheckBoxRequiredSoftware.Checked = pageSetting.RequiredSoft;
            softwareFilterUserControl.CheckBoxSelectDeselect.Checked = pageSetting.SellectAll;
        }

        /// <summary>
        /// Method to Save form options
        /// </summary>
        private void SaveControlSetting()
        {
            pageSetting.ImportOptn = checkBoxCreateSoftPaq.Checked;

            pageSetting.Name = textBoxSoftwarePackageName.Text;
            pageSetting.Comment = textBoxSoftwarePackageComment.Text;
            pageSetting.Version = textBoxSoftwarePackageVersion.Text;

            // Only a fully checked box is saved as true; Indeterminate, meaning part of the group
            // is ticked, is saved as false, matching what UpdateCheckboxesStates stores.
            pageSetting.BIOS = (softwareFilterUserControl.CheckBoxBiosFw.CheckState == CheckState.Checked) ? true : false;
            pageSetting.RequiredSoft = (softwareFilterUserControl.CheckBoxRequiredSoftware.CheckState == CheckState.Checked) ? true : false;
            pageSetting.SellectAll = (softwareFilterUserControl.CheckBoxSelectDeselect.CheckState == CheckState.Checked) ? true : false;
        }

        /// <summary>
        /// Method to validatae form
        /// </summary>
        /// <returns></returns>
        private bool ValidateControlInput()
        {
            // With package creation off, nothing on the page is required.
            if (!checkBoxCreateSoftPaq.Checked)
            {
                return true;
            }

            // &= is used instead of && so every validator runs and each control gets its own error
            // icon even after an earlier failure.
            bool valid = ValidateSoftwareListCtrl();

            // Visible reads false while any parent is hidden, so name and version are checked only
            // when the page is on screen.
            if (this.groupBoxSoftwarePackage.Visible)
            {
                valid &= ValidateSoftwarePackageName();
                valid &= ValidateSoftwarePackageVersion();
            }
            return valid;
        }

        /// <summary>
        /// Method that updates the formatting and header naming for all the columns in the software list view
        /// </summary>
        private void InitializeSoftwareListView()
        {
            // Details view with checkboxes supports the check-based selection and the header
            // clicks used for sorting.
            listViewSoftware.View = View.Details;
            listViewSoftware.FullRowSelect = true;
            listViewSoftware.AllowColumnReorder = true;
            listViewSoftware.Sorting = SortOrder.None;
            listViewSoftware.CheckBoxes = true;

            // Width -2 sizes each column to its header text; columns are resized to their content
            // again after each load. The order here must match the column index constants and the
            // SubItems order in PopulateSoftwareList.
            listViewSoftware.Columns.Add(Properties.Resources.nameColumnHeader, -2, HorizontalAlignment.Left);
            listViewSoftware.Columns.Add(Properties.Resources.versionColumnHeader, -2, HorizontalAlignment.Left);
            listViewSoftware.Columns.Add(Properties.Resources.categoryColumnHeader, -2, HorizontalAlignment.Left);
            listViewSoftware.Columns.Add(Properties.Resources.typeColumnHeader, -2, HorizontalAlignment.Left);
            listViewSoftware.Columns.Add(Properties.Resources.releaseDateColumnHeader, -2, HorizontalAlignment.Left);
            listViewSoftware.Columns.Add("Id", -2, HorizontalAlignment.Left);
            listViewSoftware.Columns.Add(Properties.Resources.sizeColumnHeader, -2, HorizontalAlignment.Left);
            listViewSoftware.Columns.Add(Properties.Resources.releaseNotesColumnHeader, -2, HorizontalAlignment.Left);

            try
            {
                // ListViewExtender turns the release notes column into a button column; if that
                // fails the error is only logged and the column shows the plain text "Release
                // Notes".
                ListViewExtender lvext = new ListViewExtender(listViewSoftware);
                ListViewButtonColumn but = new ListViewButtonColumn(ReleaseNotesButtonColumnIndex, ListViewButtonType.ReleaseNotes);
                but.Click += OnButtonNotesClick;
                but.FixedWidth = true;

                lvext.AddColumn(but);
            }
            catch (System.Exception e)
            {
                Log.Error($"Exception adding button column {e.Message}");
            }

            // Every column, including the button column, gets an int Tag so the cast in
            // listViewSoftware_ColumnClick never meets null.
            for (int i = 0; i < listViewSoftware.Columns.Count; i++)
            {
                // Set the custom tag for sorting.
                listViewSoftware.Columns[i].Tag = SortAscending;
            }
        }


        /// <summary>
        /// Method to load the software list of the current product
        /// </summary>
        private void LoadSoftwareList()
        {
            // Runs on the BackgroundWorker thread; any exception thrown here reaches
            // BackgroundWorkerSoftwareList_WorkCompleted as e.Error.
            Log.Information("BEGIN: LoadSoftwareList");
            ProductData currProduct = DataModel.GetProductAtIndex(dataIndex);

            // The label may only be touched on the UI thread, so from the worker the update goes
            // through Invoke, which blocks until the UI thread has run it.
            if (labelPlatformName.InvokeRequired)
            {
                labelPlatformName.Invoke(new MethodInvoker(delegate { labelPlatformName.Text = currProduct.PlatformObj.Name; }));
            }
            else
            {
                labelPlatformName.Text = currProduct.PlatformObj.Name;
            }

            // Only the field is set here; PopulateSoftwareList fills the list view later, on the
            // UI thread.
            softwarelist = currProduct.GetSoftwareList();
            Log.Information($"ProductName = {currProduct.PlatformObj.Name}. /t SoftwarePaq count = {softwarelist.Count}");
            Log.Information("END: LoadSoftwareList");
        }

        /// <summary>
        /// Method to fill the list view with the loaded software
        /// </summary>
        private void PopulateSoftwareList()
        {
            try
            {
                // Suppresses listViewSoftware_ItemChecked while rows are added with preset checks;
                // the finally block resets the flag even if a row throws.
                disableItemChecked = true;

                // The sublists and counts are rebuilt from scratch on every load, so switching
                // product leaves no stale entries.
                listViewSoftware.Items.Clear();
                pageSetting.BiosFirmList.Clear();
                pageSetting.BiosCount = 0;
                pageSetting.RequiredList.Clear();
                pageSetting.RequiredCount = 0;

                foreach (SoftPaqUIobject softwareObj in softwarelist)
                {
                    var cva = softwareObj.SoftPaqObject;
                    ListViewItem lvitem = new ListViewItem(cva.Name);

                    // Checks are only turned on here, never off, so an IsChecked that is already
                    // true stays true; Select All, BIOS/firmware and required can each set it.
                    if (pageSetting.SellectAll)
                    {
                        softwareObj.IsChecked = true;
                    }

                    // The match ignores case. Example: "System BIOS" and "Firmware" qualify, while
                    // "Dock Firmware" is kept out by the DOCK test below.
                    if (cva.Category.ToUpper().Trim().Contains("BIOS") || cva.Category.ToUpper().Trim().Contains("FIRMWARE"))
                    {
                        if (!cva.Category.ToUpper().Trim().Contains("DOCK"))
                        {
                            //Add to Bios-Firmware list
                            pageSetting.BiosFirmList.Add(softwareObj);
                            pageSetting.BiosCount++;
                            if (pageSetting.BIOS)
                            {
                                softwareObj.IsChecked = true;
                            }
                        }
                    }

                    // An item can be in both sublists, for example a required BIOS update, and
                    // then either filter ticks it.
                    if (cva.IsRequired)
                    {
                        pageSetting.RequiredList.Add(softwareObj);
                        pageSetting.RequiredCount++;
                        if (pageSetting.RequiredSoft)
                        {
                            softwareObj.IsChecked = true;
                        }
                    }
                    // Written on every pass, so after the last item the filter boxes are enabled
                    // only for groups that have members; an empty list leaves them as they were.
                    softwareFilterUserControl.CheckBoxBiosFw.Enabled = pageSetting.BiosCount != 0;
                    softwareFilterUserControl.CheckBoxRequiredSoftware.Enabled = pageSetting.RequiredCount != 0;

                    // Subitem order fixes the column indices: 1 version, 2 category, 3 purpose
                    // under the release type header, 4 date, 5 Id, 6 size, 7 button text, then
                    // hidden 8 URL, 9 release notes URL, 10 CVA file URL, 11 keywords.
                    lvitem.SubItems.Add(cva.Version);
                    lvitem.SubItems.Add(cva.Category);
                    lvitem.SubItems.Add(cva.Purpose);
                    lvitem.SubItems.Add(cva.DateReleased);
                    lvitem.SubItems.Add(cva.Id);
                    lvitem.SubItems.Add(cva.Size);
                    lvitem.SubItems.Add("Release Notes");
                    lvitem.SubItems.Add(cva.Url);
                    lvitem.SubItems.Add(cva.ReleaseNotesUrl);
                    lvitem.SubItems.Add(cva.CvaFileUrl);
                    lvitem.SubItems.Add(cva.Keyword);

                    lvitem.Checked = softwareObj.IsChecked;
                    // The Tag links the row back to its SoftPaqUIobject; every handler reads and
                    // writes check state through this link.
                    lvitem.Tag = softwareObj;

                    listViewSoftware.Items.Add(lvitem);
                }
            }
            finally
            {
                // Done manually checking
                disableItemChecked = false;
            }
        }

        /// <summary>
        /// Method to clear software list from the form
        /// </summary>
        private void ClearSoftwareList()
        {
            // softwarelist becomes null and the count label shows 0 because no rows remain.
            listViewSoftware.Items.Clear();
            softwarelist = null;
            SetNumberOfSelectedSoftwares();
        }

        /// <summary>
        /// Method to set the count of the software
        /// </summary>
        private void SetNumberOfSelectedSoftwares()
        {
            labelSelectedSoftwareCount.Text = listViewSoftware.CheckedItems.Count.ToString();
        }


        /// <summary>
        /// Method to handler release notes button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnButtonNotesClick(object sender, ListViewColumnMouseEventArgs e)
        {
            // Reads the URL from hidden subitem 9 of the focused row, not from the event
            // arguments, and hands it to Process.Start.
            Process.Start(new ProcessStartInfo(listViewSoftware.FocusedItem.SubItems[ReleaseNotesUrlColumnIndex].Text));
        }

        private void BackgroundWorkerSoftwareList_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // DoWork runs on a pool thread, so the progress text and control state change through
            // Invoke before the slow load starts; EnableControls(false) also blocks wizard
            // navigation while loading.
            this.Invoke(new MethodInvoker(delegate { progressLabelSoftware.Text = Properties.CreateDriverPackStrings.retrievingSoftwareStatus; }));

            this.Invoke(new MethodInvoker(delegate { EnableControls(false); }));

            LoadSoftwareList();
        }

        private void BackgroundWorkerSoftwareList_WorkCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // On failure the list is replaced by an empty one so PopulateSoftwareList and
            // EnableControls can still run; the page then shows no rows and package creation is
            // turned off.
            if (e.Error != null)
            {
                Log.Error($"Exception loading software list {e.Error.Message}");
                softwarelist = new List<SoftPaqUIobject>();
            }
            PopulateSoftwareList();

            progressLabelSoftware.Text = Properties.CreateDriverPackStrings.selectSoftwarePrompt;

            // Columns are sized to their content only once rows exist; until then only the headers
            // set their width.
            for (int i = 0; i < listViewSoftware.Columns.Count; i++)
            {
                listViewSoftware.Columns[i].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            }

            // The filter boxes and the count take up the preset checks, then the page is validated
            // so error icons appear right away.
            UpdateCheckboxesStates();
            SetNumberOfSelectedSoftwares();

            EnableControls(true);
            ValidateControlInput();
        }


        /// <summary>
        /// Method to show hide controls during load of the form
        /// </summary>
        /// <param name="enable"></param>
        private void EnableControls(bool enable = true)
        {
            //Find our handler
            if (this.FindForm() is CreateDriverPackDialog driverPackDialog)
            {
                // Navigation is gated only when the page is hosted in CreateDriverPackDialog;
                // anywhere else only the page controls change.
                driverPackDialog.CanNavigateNext = enable;
                driverPackDialog.CanNavigateBack = enable;
            }

            if (!enable)
            {
                checkBoxCreateSoftPaq.Enabled = false;
                ShowHideControls(false);
                return;
            }

            // After a load with no software, the create option is forced off and locked, which
            // also raises its CheckedChanged handler if it was on; the rest of the page then
            // follows that checkbox.
            if (softwarelist.Count > 0)
            {
                checkBoxCreateSoftPaq.Enabled = true;
            }
            else
            {
                checkBoxCreateSoftPaq.Checked = false;
                checkBoxCreateSoftPaq.Enabled = false;
            }
            ShowHideControls(checkBoxCreateSoftPaq.Checked);
        }

        /// <summary>
        /// Method to handler call back for Required software checkbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBoxRequiredSoftware_CheckedChanged(object sender, EventArgs e)
        {
            // Does nothing while the list is empty, which is also the case while
            // ApplyControlSetting restores the box.
            if (listViewSoftware.Items.Count == 0) { return; }
            // The model is changed first, then each row's Checked is copied from it with
            // ItemChecked suppressed, so rows are not handled one by one; the tri-state boxes and
            // the count are then recomputed once.
            pageSetting.RequiredSoft = softwareFilterUserControl.CheckBoxRequiredSoftware.Checked;
            SelectRequired(pageSetting.RequiredSoft);
            try
            {
                disableItemChecked = true;
                foreach (ListViewItem lvItem in listViewSoftware.Items)
                {
                    SoftPaqUIobject softPaq = (SoftPaqUIobject)lvItem.Tag;
                    lvItem.Checked = softPaq.IsChecked;
                }
            }
            finally
            {
                // Done manually checking
                disableItemChecked = false;
            }
            UpdateCheckboxesStates();
            SetNumberOfSelectedSoftwares();
        }

        /// <summary>
        /// Method to handle call back for Bios and Firmware checkbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBoxBiosFw_CheckedChanged(object sender, EventArgs e)
        {
            // Same pattern as the required filter; all three filter boxes are recomputed
            // afterwards because ticking this group can also change the Select All and required
            // states.
            if (listViewSoftware.Items.Count == 0) { return; }
            pageSetting.BIOS = softwareFilterUserControl.CheckBoxBiosFw.Checked;
            SelectBiosFirmware(pageSetting.BIOS);

            try
            {
                disableItemChecked = true;
                foreach (ListViewItem lvItem in listViewSoftware.Items)
                {
                    SoftPaqUIobject softPaq = (SoftPaqUIobject)lvItem.Tag;
                    lvItem.Checked = softPaq.IsChecked;
                }
            }
            finally
            {
                // Done manually checking
                disableItemChecked = false;
            }
            UpdateCheckboxesStates();
            SetNumberOfSelectedSoftwares();
        }

        /// <summary>
        /// Method to select bios and firmware software item from list view
        /// </summary>
        /// <param name="select"></param>
        private void SelectBiosFirmware(bool select = true)
        {

            // Uses the same category test as PopulateSoftwareList; change both together or the
            // sublist and this selection will disagree. Unticking clears every item in the group,
            // including ones that are also required.
            softwarelist?.ForEach(x =>
            {
                var cva = x.SoftPaqObject;
                if ((cva.Category.ToUpper().Trim().Contains("BIOS") || cva.Category.ToUpper().Trim().Contains("FIRMWARE")) && !cva.Category.ToUpper().Trim().Contains("DOCK"))
                {
                    x.IsChecked = select;
                }
            });
        }

        /// <summary>
        /// Method to select required software item from list view
        /// </summary>
        /// <param name="select"></param>
        private void SelectRequired(bool select = true)
        {
            // Unticking the required filter clears every required item, including ones that are
            // also BIOS/firmware.
            softwarelist?.ForEach(x =>
            {
                var cva = x.SoftPaqObject;
                if (cva.IsRequired)
                {
                    x.IsChecked = select;
                }
            });
        }

        /// <summary>
        /// Method to select all software item from list view
        /// </summary>
        /// <param name="select"></param>
        private void SelectAll(bool select = true)
        {
            // Sets the model only; callers copy the result onto the rows.
            softwarelist?.ForEach(x =>
            {
                x.IsChecked = select;
            });
        }

        /// <summary>
        /// Method to handle selectAll checkbox 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBoxSelectDeselect_CheckedChanged(object sender, EventArgs e)
        {
            // Turning Select All off clears every item, which the row loop and
            // UpdateCheckboxesStates then show as both filters unchecked.
            if (listViewSoftware.Items.Count == 0) { return; }
            pageSetting.SellectAll = softwareFilterUserControl.CheckBoxSelectDeselect.Checked;
            SelectAll(pageSetting.SellectAll);

            try
            {
                disableItemChecked = true;
                foreach (ListViewItem lvItem in listViewSoftware.Items)
                {
                    SoftPaqUIobject softPaq = (SoftPaqUIobject)lvItem.Tag;
                    lvItem.Checked = softPaq.IsChecked;
                }
            }
            finally
            {
                // Done manually checking
                disableItemChecked = false;
            }
            UpdateCheckboxesStates();
            SetNumberOfSelectedSoftwares();
        }

        /// <summary>
        /// Method to handle software item state change callback. Check if selected items are all Bios/Firmware or all required or select all
        /// and update the line status boxes accordingly
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listViewSoftware_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Disable the event handler when sorting, refreshing etc so the filters aren't reset every time
            if (disableItemChecked)
            {
                // Set by code that changes many checks at once, such as sorting, populating or a
                // filter change.
                return;
            }

            ListViewItem lvi = e.Item;

            if (lvi == null)
            {
                return;
            }

            ((SoftPaqUIobject)lvi.Tag).IsChecked = lvi.Checked;

            // A single user tick writes through to the model, then the filter boxes are
            // recomputed. Example: ticking 1 of 3 BIOS items shows that filter as Indeterminate.
            UpdateCheckboxesStates();
            SetNumberOfSelectedSoftwares();
        }

        /// <summary>
        /// Method to check softwares as per the selected filter
        /// </summary>
        private void UpdateCheckboxesStates()
        {
            // Counts the ticked members of each sublist and maps them to a tri-state: none is
            // Unchecked, some is Indeterminate, all is Checked. Example: BiosCount 3 with 2 ticked
            // gives Indeterminate and pageSetting.BIOS false; a group with no members always shows
            // Unchecked.
            int selectedBios = 0, selectedRequired = 0;

            selectedBios += pageSetting.BiosFirmList.Count(element => element.IsChecked);
            selectedRequired += pageSetting.RequiredList.Count(element => element.IsChecked);

            var isEnabled = selectedBios >= pageSetting.BiosCount && pageSetting.BiosCount > 0;
            var isIndeterminate = selectedBios > 0 && selectedBios < pageSetting.BiosCount && pageSetting.BiosCount > 0;
            // The handler is detached while CheckState is set, since a change of Checked would run
            // CheckBoxBiosFw_CheckedChanged and select or clear the whole group.
            softwareFilterUserControl.CheckBoxBiosFw.CheckedChanged -= CheckBoxBiosFw_CheckedChanged;
            softwareFilterUserControl.CheckBoxBiosFw.CheckState = isIndeterminate ? CheckState.Indeterminate : isEnabled ? CheckState.Checked : CheckState.Unchecked;
            softwareFilterUserControl.CheckBoxBiosFw.CheckedChanged += CheckBoxBiosFw_CheckedChanged;
            // Only a full group counts as on, so pageSetting.BIOS stays false while the box is
            // Indeterminate.
            pageSetting.BIOS = isEnabled;

            isEnabled = selectedRequired >= pageSetting.RequiredCount && pageSetting.RequiredCount > 0;
            isIndeterminate = selectedRequired > 0 && selectedRequired < pageSetting.RequiredCount && pageSetting.RequiredCount > 0;
            softwareFilterUserControl.CheckBoxRequiredSoftware.CheckedChanged -= CheckBoxRequiredSoftware_CheckedChanged;
            softwareFilterUserControl.CheckBoxRequiredSoftware.CheckState = isIndeterminate ? CheckState.Indeterminate : isEnabled ? CheckState.Checked : CheckState.Unchecked;
            softwareFilterUserControl.CheckBoxRequiredSoftware.CheckedChanged += CheckBoxRequiredSoftware_CheckedChanged;
            pageSetting.RequiredSoft = isEnabled;

            // Check Select All checkbox only if all items are listed
            if (listViewSoftware.Items.Count == softwarelist.Count)
            {
                // Compares ticked rows against the whole model. Example: 10 items with 4 ticked
                // gives Indeterminate and SellectAll false; this relies on softwarelist having
                // been loaded.
                isEnabled = listViewSoftware.CheckedItems.Count >= softwarelist.Count;
                isIndeterminate = listViewSoftware.CheckedItems.Count > 0 && listViewSoftware.CheckedItems.Count < softwarelist.Count;
                softwareFilterUserControl.CheckBoxSelectDeselect.CheckedChanged -= CheckBoxSelectDeselect_CheckedChanged;
                softwareFilterUserControl.CheckBoxSelectDeselect.CheckState = isIndeterminate ? CheckState.Indeterminate : isEnabled ? CheckState.Checked : CheckState.Unchecked;
                softwareFilterUserControl.CheckBoxSelectDeselect.CheckedChanged += CheckBoxSelectDeselect_CheckedChanged;
                pageSetting.SellectAll = isEnabled;
            }
        }

        /// <summary>
        /// Method to handle form search button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonSearch_Click(object sender, EventArgs e)
        {
            // A CheckedListBox built from each row's hidden keyword subitem (11) and its check is
            // handed to SearchUpdateDialog; its check states after the modal dialog closes are
            // copied back.
            CheckedListBox softwareListBox = new CheckedListBox();

            foreach (ListViewItem listItem in this.listViewSoftware.Items)
            {
                softwareListBox.Items.Add(listItem.SubItems[KeyWordsColumnIndex].Text, listItem.Checked);
            }

            SearchUpdateDialog searchUpdateForm = new SearchUpdateDialog();
            searchUpdateForm.SetUpdateList(softwareListBox);
            searchUpdateForm.ShowDialog(this);

            // Entries are matched to rows by index, so entry n maps to row n. These assignments
            // are not suppressed, so each change goes through listViewSoftware_ItemChecked and
            // updates the model, the filters and the count.
            for (int index = 0; index < softwareListBox.Items.Count; index++)
            {
                this.listViewSoftware.Items[index].Checked = softwareListBox.GetItemChecked(index);
            }

            searchUpdateForm.Close();
        }


        bool ITabPageNavigationNotifier.PreInitialise(int currentTabPageIndex)
        {
            //Check if the worker thread is running, if not then start it
            if (!BackgroundWorkerSoftwareList.IsBusy)
            {
                // Called when the page is entered; the IsBusy test avoids a second RunWorkerAsync
                // during a running load, which BackgroundWorker rejects with an exception. The
                // method always returns true.
                BackgroundWorkerSoftwareList.RunWorkerAsync();
            }
            return true;
        }

        bool ITabPageNavigationNotifier.PostValidate(int tabPageIndex, string message)
        {
            bool okToSave = true;

            // Only Validate Next or Finish operation not others. Validate method doesn't get called for back, help or cancel.
            if (message == "Next")
            {
                // The confirmation runs even when validation fails, because &= does not
                // short-circuit, so the existing-pack query and its prompt can appear alongside
                // error icons.
                okToSave = ValidateControlInput();
                okToSave &= ConfirmSoftwarePackNameAndVersion();
            }

            //if we are here... we are ok for next and finish!
            if (okToSave && !BackgroundWorkerSoftwareList.IsBusy)
            {
                // Settings are saved for any message, but not while a load is still running; in
                // that case false is returned instead.
                SaveControlSetting();
                return true; // true indicates save was successful.
            }

            return false;
        }

        bool ITabPageNavigationNotifier.PreSavePolicyCheck(out string errorMessage)
        {
            // No policy check applies to this page.
            errorMessage = null; // returning null indicates no error.

            return true; // true indicates save was successful.
        }

        /// <summary>
        /// Method to setup error provider control on the form
        /// </summary>
        private void SetupErrorProviders()
        {
            // The list, name and version controls get their error icons through the shared helper,
            // and each one re-validates when focus leaves it.
            IXVEVO.Client.SccmCommon.KitUtilities.SetupErrorProviderForControl(errorProviderSoftwareControl, this.listViewSoftware);
            this.listViewSoftware.Validated += listViewSoftware_Validated;

            IXVEVO.Client.SccmCommon.KitUtilities.SetupErrorProviderForControl(errorProviderSoftwareControl, this.textBoxSoftwarePackageName);
            this.textBoxSoftwarePackageName.Validated += textBoxSoftwarePackageName_Validated;

            IXVEVO.Client.SccmCommon.KitUtilities.SetupErrorProviderForControl(errorProviderSoftwareControl, this.textBoxSoftwarePackageVersion);
            this.textBoxSoftwarePackageVersion.Validated += textBoxSoftwarePackageVersion_Validated;
        }

        private void textBoxSoftwarePackageVersion_Validated(object sender, EventArgs e)
        {
            this.ValidateSoftwarePackageVersion();
        }

        private void textBoxSoftwarePackageName_Validated(object sender, EventArgs e)
        {
            this.ValidateSoftwarePackageName();
        }

        private void listViewSoftware_Validated(object sender, EventArgs e)
        {
            this.ValidateSoftwareListCtrl();
        }

        private bool ValidateSoftwareListCtrl()
        {
            // An error needs all three conditions: rows exist, none is ticked and creation is on;
            // any other case clears the icon.
            if (listViewSoftware.Items.Count > 0 && listViewSoftware.CheckedItems.Count == 0 && this.checkBoxCreateSoftPaq.Checked)
            {
                errorProviderSoftwareControl.SetError(this.listViewSoftware, Properties.CreateDriverPackStrings.errorNeedToSelectDriver);
                return false;
            }
            else
            {
                errorProviderSoftwareControl.SetError(this.listViewSoftware, "");
            }

            return true;
        }

        private bool ValidateSoftwarePackageName()
        {
            // Trims the text and removes characters that Path.GetInvalidFileNameChars rejects,
            // writing the result back into the box. Example: " My:Pack " becomes "MyPack".
            textBoxSoftwarePackageName.Text = new string(textBoxSoftwarePackageName.Text.Trim().Where(c => !System.IO.Path.GetInvalidFileNameChars().Contains(c)).ToArray());

            // Text left empty after cleaning counts as missing only when creation is on and there
            // is software to package.
            if (textBoxSoftwarePackageName.TextLength == 0 && this.checkBoxCreateSoftPaq.Checked && listViewSoftware.Items.Count > 0)
            {
                errorProviderSoftwareControl.SetError(this.textBoxSoftwarePackageName, Properties.CreateDriverPackStrings.errorNeedSoftwarePackName);
                return false;
            }
            else
            {
                errorProviderSoftwareControl.SetError(this.textBoxSoftwarePackageName, string.Empty);
            }

            return true;
        }

        private bool ValidateSoftwarePackageVersion()
        {
            // Same cleaning as the name. Example: " 1.0/2 " becomes "1.02".
            textBoxSoftwarePackageVersion.Text = new string(textBoxSoftwarePackageVersion.Text.Trim().Where(c => !System.IO.Path.GetInvalidFileNameChars().Contains(c)).ToArray());

            if (textBoxSoftwarePackageVersion.TextLength == 0 && this.checkBoxCreateSoftPaq.Checked && listViewSoftware.Items.Count > 0)
            {
                errorProviderSoftwareControl.SetError(this.textBoxSoftwarePackageVersion, Properties.CreateDriverPackStrings.errorNeedSoftwarePackVersion);
                return false;
            }
            else
            {
                errorProviderSoftwareControl.SetError(this.textBoxSoftwarePackageVersion, "");
            }

            return true;
        }

        private bool ConfirmSoftwarePackNameAndVersion()
        {
            // The comment is only trimmed, not filtered for characters.
            textBoxSoftwarePackageComment.Text = textBoxSoftwarePackageComment.Text.Trim();

            // Skipped when creation is off or a field is empty; the validators already report the
            // empty fields.
            if (!checkBoxCreateSoftPaq.Checked || textBoxSoftwarePackageName.TextLength == 0 || textBoxSoftwarePackageVersion.TextLength == 0)
            {
                return true;
            }

            return ConfirmSoftwarePackNameAndVersion(textBoxSoftwarePackageName.Text, textBoxSoftwarePackageVersion.Text);
        }

        private bool ConfirmSoftwarePackNameAndVersion(string name, string version)
        {
            Log.Information($"ConfirmSoftwarePackNameAndVersion::name={name}, version={version}, conn={GlobalSettingsHelper.ConnectionManager}");
            // see if there is an existing software pack with the same name and version as the one were trying to create
            // If so, let the user know.  see what they want to do
            var softwarePack = ImportDriverPackCommon.GetExistingSoftwarePack(name, version, GlobalSettingsHelper.ConnectionManager);
            // A match asks the user: No returns false so PostValidate fails, Yes carries on with
            // the import.
            if (softwarePack != null)
            {
                Log.Information("Existing software pack detected, seeing if user wants to override.");
                
                if (MessageBox.Show(string.Format(IXVEVO.Client.Sccm2012.IntegrationKit.Properties.CreateDriverPackStrings.existingSoftwarePackWarning, name, version), Properties.Resources.genericWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                {
                    Log.Information("Import process canceled by user; existing software pack not overwritten.");
                    return false;
                }
                Log.Information("Import process continuing.");
            }
            Log.Information("ConfirmsoftwarePackNameAndVersion::End");
            return true;
        }

        /// <summary>
        /// Method to handler  call back of create software pack option
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBoxCreateSoftPaq_CheckedChanged(object sender, EventArgs e)
        {
            // All three validators run so that error icons appear when creation is turned on and
            // clear when it is turned off, since each reports an error only while the box is
            // checked.
            ValidateSoftwareListCtrl();
            ValidateSoftwarePackageName();
            ValidateSoftwarePackageVersion();
            ShowHideControls(((CheckBox)sender).Checked);
        }

        private void ShowHideControls(bool doShow)
        {
            // Enables or disables the filter boxes, the package fields and the list together,
            // while the count labels are hidden or shown instead.
            softwareFilterUserControl.CheckBoxSelectDeselect.Enabled = doShow;
            softwareFilterUserControl.CheckBoxBiosFw.Enabled = doShow;
            softwareFilterUserControl.CheckBoxRequiredSoftware.Enabled = doShow;
            textBoxSoftwarePackageName.Enabled = doShow;
            textBoxSoftwarePackageVersion.Enabled = doShow;
            textBoxSoftwarePackageComment.Enabled = doShow;
            listViewSoftware.Enabled = doShow;
            labelNumSelectedSoftware.Visible = doShow;
            labelSelectedSoftwareCount.Visible = doShow;
        }
    }
}
