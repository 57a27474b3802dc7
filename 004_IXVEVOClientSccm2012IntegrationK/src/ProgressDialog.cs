/*
 * Shows progress while driver packs are downloaded and imported. Workers build
 * ProgressDialogUpdateEventArgs, each optionally carrying a ProgressBarUpdateEventArgs, and pass
 * them to UpdateProgress. UpdateProgress marshals the call to the UI thread and applies only the
 * parts that are set. The dialog refuses to close until AllowClose is set to true.
 */
using System;
using System.Windows.Forms;

// Classes for dealing with the progress dialog shown during downloading and importing driver packs.

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    public partial class ProgressDialog : Form
    {
        public ProgressDialog(string title)
        {
            InitializeComponent();
            Name = title;
            Text = title;
            AllowClose = false;
        }

        /// <summary>
        /// While this is false, OnFormClosing cancels every close attempt, including the user's.
        /// </summary>
        public bool AllowClose { get; set; }

        // A common entry point to update the progress dialog from any type of process.
        public void UpdateProgress(ProgressDialogUpdateEventArgs updateInfo)
        {
            // Invoke runs synchronously, so a worker thread calling this waits until the controls
            // are updated. The nested call re-enters with InvokeRequired false.
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)delegate ()
                {
                    UpdateProgress(updateInfo);
                });
                return;
            }

            // A null part leaves its control unchanged, so one update can change the bar alone, a
            // label alone, or any mix of them.
            if (updateInfo.BarEventArgs != null)
            {
                UpdateOverallProgressBar(updateInfo.BarEventArgs);
            }

            if (updateInfo.LabelUpdateText != null)
            {
                UpdateOverallStepText(updateInfo.LabelUpdateText);
            }
            if (updateInfo.LabelDetailsText != null)
            {
                labelDetails.Text = updateInfo.LabelDetailsText;
            }
            if (updateInfo.LabelDriverPackProgressText != null)
            {
                labelDriverPackProgress.Text = updateInfo.LabelDriverPackProgressText;
            }
        }

        private void UpdateOverallProgressBar(ProgressBarUpdateEventArgs progressBarUpdateArgs)
        {
            // -1 keeps the current value. Any other value must lie between 0 and the Maximum of
            // 1000 set in InitializeComponent, or ProgressBar.Value throws.
            if (progressBarUpdateArgs.BarPosition != (-1))
            {
                progressBarOverall.Value = progressBarUpdateArgs.BarPosition;
            }

            // Only arguments built with the two-argument constructor change the style.
            if (!progressBarUpdateArgs.UpdateProgressBarOnly)
            {
                progressBarOverall.Style = progressBarUpdateArgs.BarStyle;
            }
        }

        private void UpdateOverallStepText(string text)
        {
            if (text != null)
            {
                labelOverall.Text = text;
            }
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = !AllowClose;
        }
    }

    // Structure used to pass parameters to progress dialog.
    public class ProgressDialogUpdateEventArgs : EventArgs
    {
        public ProgressDialogUpdateEventArgs()
        {
            BarEventArgs = null;
            LabelDetailsText = null;
            LabelUpdateText = null;
            LabelDriverPackProgressText = null;
        }

        /// <summary>
        /// LabelDetailsText is left null, so this update does not touch the details label.
        /// </summary>
        public ProgressDialogUpdateEventArgs(ProgressBarUpdateEventArgs barEventArgs, string labelUpdateText, string labelDriverPackProgressText)
        {
            BarEventArgs = barEventArgs;
            LabelUpdateText = labelUpdateText;
            LabelDriverPackProgressText = labelDriverPackProgressText;
        }

        public ProgressDialogUpdateEventArgs(ProgressBarUpdateEventArgs barEventArgs, string labelUpdateText)
        {
            BarEventArgs = barEventArgs;
            LabelUpdateText = labelUpdateText;
        }

        public ProgressDialogUpdateEventArgs(ProgressBarUpdateEventArgs barEventArgs)
        {
            BarEventArgs = barEventArgs;
            LabelUpdateText = null;
        }

        public ProgressDialogUpdateEventArgs(string labelUpdateText)
        {
            LabelUpdateText = labelUpdateText;
            BarEventArgs = null;
        }

        public ProgressBarUpdateEventArgs BarEventArgs { get; set; }
        public string LabelUpdateText { get; set; }
        public string LabelDetailsText { get; set; }
        public string LabelDriverPackProgressText { get; set; }
    }

    // Structure used to pass form variables to progress dialog.
    public class ProgressBarUpdateEventArgs : EventArgs
    {
        int barPosition;
        bool updateProgressBarOnly;
        ProgressBarStyle barStyle;

        public ProgressBarUpdateEventArgs(int barPosition, ProgressBarStyle barStyle)
        {
            this.barStyle = barStyle;
            updateProgressBarOnly = false;

            this.barPosition = barPosition;
        }

        /// <summary>
        /// barStyle keeps its enum default here; that value is never applied, because
        /// UpdateProgressBarOnly is true.
        /// </summary>
        public ProgressBarUpdateEventArgs(int barPosition)
        {
            this.barPosition = barPosition;
            updateProgressBarOnly = true;
        }

        public int BarPosition
        {
            get { return barPosition; }
        }
        public bool UpdateProgressBarOnly
        {
            get { return updateProgressBarOnly; }
        }
        public ProgressBarStyle BarStyle
        {
            get { return barStyle; }
        }
    }
}
