/*
 * A Yes/No prompt with a check box: each button sets DialogResult to Yes or No and closes the
 * form, and the caller then reads RememberSelection to learn whether the box was ticked.
 */
using System;
using System.Windows.Forms;

namespace IXVEVO.Client.SccmIntegrationKit
{
    public partial class DownloadPermissionDialog : Form
    {
        public DownloadPermissionDialog()
        {
            InitializeComponent();
        }

        public bool RememberSelection
        {
            get
            {
                return this.checkBoxRememberSelection.Checked;
            }
        }

        private void buttonYes_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Yes;
            this.Close();
        }

        private void buttonNo_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.No;
            this.Close();
        }
    }
}
