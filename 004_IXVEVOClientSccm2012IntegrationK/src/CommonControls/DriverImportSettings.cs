/*
 * A WinForms control that lays out import settings as label and input rows in a two-column table,
 * loads them through KitRegistryInfo and writes them back when Save is clicked. The constructor
 * builds every row with AddRow, which records each input's label so that the Show properties hide
 * or show a row as a whole. ServerName and SiteCode must be set before RetrieveUserSettings,
 * because the site's default share paths are built from them. The distribution point list is
 * filled by assigning AvailDistributionPointList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXVEVO.Client.SccmCommon;

namespace IXVEVO.Client.CommonControls
{
    /// <summary>
    /// The import settings block: network shares, distribution points, continue on errors and
    /// the download protocol. The shares default to the site's standard paths; Save keeps the
    /// user's choice for the next run.
    /// </summary>
    public class DriverImportSettings : UserControl
    {
        /// <summary>
        /// The protocol is kept as one of these two strings; RetrieveUserSettings compares the
        /// stored value with them ignoring case.
        /// </summary>
        private const string https = "https";
        private const string http = "http";
        private readonly TableLayoutPanel layout = new TableLayoutPanel();
        private readonly TextBox textBoxDriverShare = new TextBox();
        private readonly TextBox textBoxDriverPackageShare = new TextBox();
        private readonly TextBox textBoxSoftwarePackageShare = new TextBox();
        private readonly TextBox textBoxBootImageShare = new TextBox();
        private readonly CheckedListBox checkedListBoxDistributionPoints = new CheckedListBox();
        private readonly CheckBox checkBoxContinueOnErrors = new CheckBox();
        private readonly CheckBox checkBoxUseHttps = new CheckBox();
        private readonly Button buttonSave = new Button();
        /// <summary>
        /// Maps each input control to the label in its row; ShowRow looks the label up here, so it
        /// only works for controls added through AddRow.
        /// </summary>
        private readonly Dictionary<Control, Control> labels = new Dictionary<Control, Control>();
        private Dictionary<string, string> availDistributionPointList;

        public DriverImportSettings()
        {
            layout.Dock = DockStyle.Fill;
            layout.ColumnCount = 2;
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            // The order of the AddRow calls is the order of the rows on screen.
            AddRow(IXVEVO.Client.Sccm2012.IntegrationKit.Properties.Resources.driverShareLabel, textBoxDriverShare);
            AddRow(IXVEVO.Client.Sccm2012.IntegrationKit.Properties.Resources.driverPackageShareLabel, textBoxDriverPackageShare);
            AddRow("Software package share:", textBoxSoftwarePackageShare);
            AddRow(IXVEVO.Client.Sccm2012.IntegrationKit.Properties.CreateBootImageStrings.bootImageShareLabel, textBoxBootImageShare);
            checkedListBoxDistributionPoints.CheckOnClick = true;
            checkedListBoxDistributionPoints.Height = 64;
            AddRow("Distribution points:", checkedListBoxDistributionPoints);
            checkBoxContinueOnErrors.Text = IXVEVO.Client.Sccm2012.IntegrationKit.Properties.DownloadImportDriverPackStrings.driverPackListContinueOnErrors;
            checkBoxContinueOnErrors.AutoSize = true;
            // The empty label still fills the left cell, so the check boxes and the button line up
            // with the inputs above them.
            AddRow(string.Empty, checkBoxContinueOnErrors);
            checkBoxUseHttps.Text = "Use HTTPS for downloads";
            checkBoxUseHttps.AutoSize = true;
            AddRow(string.Empty, checkBoxUseHttps);
            buttonSave.Text = "Save";
            buttonSave.Click += (s, e) => SaveUserSettings();
            AddRow(string.Empty, buttonSave);
            Controls.Add(layout);
        }

        /// <summary>
        /// The block keeps the size its host gives it.
        /// </summary>
        public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
        {
            // Returns the current size whatever is proposed, so an auto-sizing host neither
            // shrinks nor grows the block.
            return Size;
        }

        private void AddRow(string labelText, Control control)
        {
            var label = new Label { Text = labelText, AutoSize = true, Anchor = AnchorStyles.Left };
            // Text boxes and the list stretch across the 100 percent column; check boxes and the
            // button keep their natural size at the left.
            control.Anchor = (control is TextBox || control is CheckedListBox) ? AnchorStyles.Left | AnchorStyles.Right : AnchorStyles.Left;
            // RowCount is raised first so the new row's index is RowCount - 1; the first call
            // makes RowCount 1 and fills row 0.
            layout.RowCount++;
            layout.Controls.Add(label, 0, layout.RowCount - 1);
            layout.Controls.Add(control, 1, layout.RowCount - 1);
            labels[control] = label;
        }

        private void ShowRow(Control control, bool show)
        {
            control.Visible = show;
            labels[control].Visible = show;
        }

        /// <summary>
        /// Distribution points of the site: server name to NAL path.
        /// </summary>
        public Dictionary<string, string> AvailDistributionPointList
        {
            get { return availDistributionPointList; }
            set
            {
                availDistributionPointList = value;
                // Assigning the list clears any ticks; a null value leaves the list empty. Only
                // the sorted server names are shown, and the NAL paths stay in the field.
                checkedListBoxDistributionPoints.Items.Clear();
                if (value != null)
                {
                    foreach (string serverName in value.Keys.OrderBy(k => k))
                    {
                        checkedListBoxDistributionPoints.Items.Add(serverName);
                    }
                }
            }
        }

        public string ServerName { get; set; }
        public string SiteCode { get; set; }

        /// <summary>
        /// In WinForms the Visible getter is also false while a parent is hidden, so these getters
        /// can read false even after being set to true.
        /// </summary>
        public bool ShowBootImageShare { get { return textBoxBootImageShare.Visible; } set { ShowRow(textBoxBootImageShare, value); } }
        public bool ShowButtonSave { get { return buttonSave.Visible; } set { ShowRow(buttonSave, value); } }
        public bool ShowContinueOnError { get { return checkBoxContinueOnErrors.Visible; } set { ShowRow(checkBoxContinueOnErrors, value); } }
        public bool ShowDistributionPointList { get { return checkedListBoxDistributionPoints.Visible; } set { ShowRow(checkedListBoxDistributionPoints, value); } }
        public bool ShowDriverPackageShare { get { return textBoxDriverPackageShare.Visible; } set { ShowRow(textBoxDriverPackageShare, value); } }
        public bool ShowProtocolSetting { get { return checkBoxUseHttps.Visible; } set { ShowRow(checkBoxUseHttps, value); } }
        public bool ShowSoftwarePackageShare { get { return textBoxSoftwarePackageShare.Visible; } set { ShowRow(textBoxSoftwarePackageShare, value); } }

        public bool UseHttps
        {
            get { return checkBoxUseHttps.Checked; }
            set { checkBoxUseHttps.Checked = value; }
        }

        /// <summary>
        /// Values come back trimmed, so spaces typed around a path are not saved.
        /// </summary>
        public string DriverShare { get { return textBoxDriverShare.Text.Trim(); } }
        public string DriverPackageShare { get { return textBoxDriverPackageShare.Text.Trim(); } }
        public string SoftwarePackageShare { get { return textBoxSoftwarePackageShare.Text.Trim(); } }
        public bool ContinueOnErrors { get { return checkBoxContinueOnErrors.Checked; } }

        /// <summary>
        /// Server names of the ticked distribution points.
        /// </summary>
        public List<string> GetSelectedDistributionPointsName()
        {
            // The cast holds because only server name strings are ever added to the list.
            return checkedListBoxDistributionPoints.CheckedItems.Cast<string>().ToList();
        }

        /// <summary>
        /// Fills the controls from the user's saved settings, defaulting the shares to the site's
        /// standard paths on ServerName and SiteCode.
        /// </summary>
        public void RetrieveUserSettings()
        {
            var reg = new KitRegistryInfo();
            // The site's standard UNC path is passed as the default for each share; ServerName and
            // SiteCode must already be set.
            textBoxDriverShare.Text = reg.GetDriverSharePath(KitSccmData.FullUNCDriverSourcePath(ServerName, SiteCode));
            textBoxDriverPackageShare.Text = reg.GetDriverPackageSharePath(KitSccmData.FullUNCDriverPackageBasePath(ServerName, SiteCode));
            textBoxSoftwarePackageShare.Text = reg.GetSoftwarePackageSharePath(KitSccmData.FullUNCSoftwarePackageBasePath(ServerName, SiteCode));
            textBoxBootImageShare.Text = reg.GetBootImageSharePath(KitSccmData.FullUNCBootImageBasePath(ServerName, SiteCode));
            // The check box's current state is passed as the default.
            checkBoxContinueOnErrors.Checked = reg.GetContinueOnError(checkBoxContinueOnErrors.Checked);
            // The current state becomes "https" or "http" to serve as the default; the box is
            // ticked only when the stored value equals "https" in any case, so any other value
            // unticks it.
            UseHttps = string.Equals(reg.GetFileTransferProtocol(UseHttps ? https : http), https, StringComparison.OrdinalIgnoreCase);
        }

        private void SaveUserSettings()
        {
            var reg = new KitRegistryInfo();
            reg.SetDriverSharePath(DriverShare);
            reg.SetDriverPackageSharePath(DriverPackageShare);
            reg.SetSoftwarePackageSharePath(SoftwarePackageShare);
            // The boot image share has no public getter, so its text is trimmed here directly.
            reg.SetBootImageSharePath(textBoxBootImageShare.Text.Trim());
            reg.SetContinueOnErrors(ContinueOnErrors);
            // Writes the lowercase string that RetrieveUserSettings reads back.
            reg.SetFileTransferProtocol(UseHttps ? https : http);
        }
    }
}
