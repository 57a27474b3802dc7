/*
 * Lays out three check boxes and a search button in one row, and exposes each through a get-only
 * property so the hosting code can attach its own handlers and read check states.
 */
using IXVEVO.Client.Sccm2012.IntegrationKit.Properties;
using System;
using System.Windows.Forms;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    public partial class SoftwareFilterUserControl : UserControl
    {
        public SoftwareFilterUserControl()
        {
            // Must stay first, because the properties below return fields that are null until this
            // call creates them.
            InitializeComponent();
        }

        public CheckBox CheckBoxSelectDeselect
        {
            get { return this.checkBoxSelectDeselect; }
        }

        public CheckBox CheckBoxBiosFw
        {
            get { return this.checkBoxBiosFw; }
        }

        public CheckBox CheckBoxRequiredSoftware
        {
            get { return this.checkBoxRequiredSoftware; }
        }

        public Button ButtonSearch
        {
            get { return this.buttonSearch; }
        }

        /// <summary>
        /// Runs on the Load event wired in InitializeComponent, replacing the designer's fixed
        /// captions with resource strings.
        /// </summary>
        private void SoftwareFilterUserControl_Load(object sender, EventArgs e)
        {
            this.checkBoxRequiredSoftware.Text = CreateDriverPackStrings.requiredSoftwareLabel;
            this.checkBoxSelectDeselect.Text = Resources.selectDeselectAllLabel;
            this.checkBoxBiosFw.Text = CreateDriverPackStrings.biosFWlLabel;
        }
    }

}
