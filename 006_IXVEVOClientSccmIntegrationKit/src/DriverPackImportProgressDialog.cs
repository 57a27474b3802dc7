/*
 * Shows a modal progress window for a driver pack import that runs on a worker thread. The worker
 * reports through three handlers: NextStepUpdate sets the step text, OnProgressBarUpdate sets the
 * bar, and CloseCommandDialogEvent ends the dialog. Each handler reposts itself to the dialog's
 * thread when called from elsewhere. The allowClose flag is shared with OnFormClosing, so only
 * CloseCommandDialogEvent or a non-user close reason can shut the window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IXVEVO.Client.SccmIntegrationKit
{
    /// <summary>
    /// Shows the step and progress of a driver pack import. The import runs on a worker thread, so
    /// every update is marshalled to this dialog's thread; the user cannot close it until the
    /// import sends CloseCommandDialogEvent.
    /// </summary>
    public class DriverPackImportProgressDialog : Form
    {
        private Label labelStep;
        private ProgressBar progressBar;
        /// <summary>
        /// Stays false until CloseCommandDialogEvent. Until then, OnFormClosing cancels the user's
        /// attempts to close.
        /// </summary>
        private bool allowClose = false;

        public DriverPackImportProgressDialog()
        {
            labelStep = new Label();
            progressBar = new ProgressBar();

            labelStep.Location = new Point(12, 15);
            labelStep.Size = new Size(400, 20);
            progressBar.Location = new Point(12, 45);
            progressBar.Size = new Size(400, 23);
            progressBar.Maximum = 1000;
            // Starts as a moving marquee until the import sends a style. Position values are
            // clamped to the 1000 maximum set just above.
            progressBar.Style = ProgressBarStyle.Marquee;

            this.Controls.Add(labelStep);
            this.Controls.Add(progressBar);
            this.ClientSize = new Size(424, 85);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Importing driver pack";

            // The worker starts before ShowDialog, so the handle must exist for its first update.
            this.CreateHandle();
        }

        public void NextStepUpdate(object sender, NextStepEventArgs e)
        {
            if (this.InvokeRequired)
            {
                // BeginInvoke queues the same handler on the dialog's thread and returns at once,
                // so the worker is not blocked. On that thread InvokeRequired is false, and the
                // switch runs.
                this.BeginInvoke(new EventHandler<NextStepEventArgs>(NextStepUpdate), sender, e);
                return;
            }

            switch (e.EventStep)
            {
                case CurrentStep.WebUpdateCheck:
                    labelStep.Text = "Checking for an updated SoftPaq description...";
                    break;
                case CurrentStep.Extracting:
                    labelStep.Text = "Verifying and extracting the SoftPaq...";
                    break;
                case CurrentStep.BeginCopying:
                    // Only this step uses FileCount, and only Copying uses FileName. For example,
                    // a count of 12 shows "Copying 12 files to the site...".
                    labelStep.Text = String.Format("Copying {0} files to the site...", e.FileCount);
                    break;
                case CurrentStep.Copying:
                    labelStep.Text = "Copying " + e.FileName;
                    break;
                case CurrentStep.Registering:
                    labelStep.Text = "Creating the driver package...";
                    break;
                case CurrentStep.Cleanup:
                    labelStep.Text = "Removing temporary files...";
                    break;
                case CurrentStep.Error:
                    labelStep.Text = "Error";
                    break;
            }
        }

        public void OnProgressBarUpdate(object sender, ProgressBarUpdateEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler<ProgressBarUpdateEventArgs>(OnProgressBarUpdate), sender, e);
                return;
            }

            // When only the position is being updated, the current style is kept, so a marquee
            // stays a marquee.
            if (!e.UpdateProgressBarOnly)
            {
                progressBar.Style = e.BarStyle;
            }

            // -1 leaves the position as it is.
            if (e.BarPosition >= 0)
            {
                // A value above Maximum would make the ProgressBar throw. For example, 1500 is
                // shown as 1000.
                progressBar.Value = Math.Min(e.BarPosition, progressBar.Maximum);
            }
        }

        public void CloseCommandDialogEvent(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(CloseCommandDialogEvent), sender, e);
                return;
            }

            // Must be set before Close, or OnFormClosing would treat the close as the user's and
            // cancel it.
            allowClose = true;
            this.Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only user closes are blocked. Closes for other reasons, such as Windows shutting
            // down, still go through.
            if (!allowClose && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
            }

            // The base call raises the FormClosing event, so subscribers see the cancel flag set
            // here.
            base.OnFormClosing(e);
        }
    }
}
