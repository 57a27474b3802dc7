using System;
using System.Drawing;
using System.Windows.Forms;

namespace IXVEVO.Client.SccmIntegrationKit {
    /// <summary>
    /// Shows the overall step and the current action of a WinPE driver import, each with a bar on
    /// a 0-1000 scale. Updates come from the worker thread and are marshalled here; the user
    /// cannot close the dialog until the import sends OnCloseProgressDialogBoxEvent.
    /// </summary>
    public class ImportWinPEDriverPackProgressDialog : Form {
        public class ProgressDialogUpdateEventArgs : EventArgs {
            // Null texts and negative positions leave the dialog as it is.
            public string StepText { get; set; }
            public string ActionText { get; set; }
            public int StepProgressBarPosition { get; set; } = -1;
            public int ActionProgressBarPosition { get; set; } = -1;
            public bool UpdateActionProgressBarStyle { get; set; }
            public ProgressBarStyle ActionProgressBarStyle { get; set; }
        }

        private Label labelStep = new Label();
        private Label labelAction = new Label();
        private ProgressBar progressBarStep = new ProgressBar();
        private ProgressBar progressBarAction = new ProgressBar();
        private bool allowClose = false;

        public ImportWinPEDriverPackProgressDialog() {
            labelStep.SetBounds(12, 12, 400, 20);
            progressBarStep.SetBounds(12, 35, 400, 23);
            labelAction.SetBounds(12, 70, 400, 20);
            progressBarAction.SetBounds(12, 93, 400, 23);
            progressBarStep.Maximum = progressBarAction.Maximum = 1000;

            this.Controls.AddRange(new Control[] { labelStep, progressBarStep, labelAction, progressBarAction });
            this.ClientSize = new Size(424, 130);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Adding WinPE drivers";

            // The worker starts before ShowDialog, so the handle must exist for its first update.
            this.CreateHandle();
        }

        public void OnProgressUpdateEvent(object sender, ProgressDialogUpdateEventArgs e) {
            if (this.InvokeRequired) {
                this.BeginInvoke(new EventHandler<ProgressDialogUpdateEventArgs>(OnProgressUpdateEvent), sender, e);
                return;
            }

            if (e.StepText != null) {
                labelStep.Text = e.StepText;
            }
            if (e.ActionText != null) {
                labelAction.Text = e.ActionText;
            }
            if (e.UpdateActionProgressBarStyle) {
                progressBarAction.Style = e.ActionProgressBarStyle;
            }
            if (e.StepProgressBarPosition >= 0) {
                progressBarStep.Value = Math.Min(e.StepProgressBarPosition, 1000);
            }
            if (e.ActionProgressBarPosition >= 0) {
                progressBarAction.Value = Math.Min(e.ActionProgressBarPosition, 1000);
            }
        }

        public void OnCloseProgressDialogBoxEvent(object sender, EventArgs e) {
            if (this.InvokeRequired) {
                this.BeginInvoke(new EventHandler(OnCloseProgressDialogBoxEvent), sender, e);
                return;
            }

            allowClose = true;
            this.Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e) {
            if (!allowClose && e.CloseReason == CloseReason.UserClosing) {
                e.Cancel = true;
            }

            base.OnFormClosing(e);
        }
    }
}
