/*
 * Picks the starting folder for a FolderBrowserDialog from two stored paths and keeps the user's
 * choice when the dialog is confirmed.
 */
using IXVEVO.Client.Common;
using System;
using System.Windows.Forms;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    public class UNCPathDialogSelectionHandler
    {
        public UNCPathDialogSelectionHandler()
        {
            this.TargetUNCPath = String.Empty;
            this.DefaultUNCPath = String.Empty;
        }

        public String TargetUNCPath
        {
            get; set;
        }

        public String DefaultUNCPath
        {
            get; set;
        }

        /// <summary>
        /// Browses for UNC path based on following criteria
        /// 1. If TargetUNCPath is valid open that else open DefaultUNCPath
        /// </summary>
        /// <param name="dialog">FolderBrowsewrDialog</param>
        /// <returns> DialogResult </returns>
        public DialogResult BrowseForUNCFolder(FolderBrowserDialog dialog)
        {
            string selectedUNCPath = string.Empty;
            
            // TargetUNCPath is used first if it passes UriVerifiers.IsUNCString, then
            // DefaultUNCPath. If neither passes, the dialog opens with an empty SelectedPath.
            if (UriVerifiers.IsUNCString(this.TargetUNCPath))
            {
                selectedUNCPath = this.TargetUNCPath;
            }
            else if (UriVerifiers.IsUNCString(this.DefaultUNCPath))
            {
                selectedUNCPath = this.DefaultUNCPath;
            }

            dialog.SelectedPath = selectedUNCPath;
            DialogResult result = dialog.ShowDialog();
            // Cancelling leaves TargetUNCPath unchanged. On OK it takes the chosen path, even if
            // that path is not UNC.
            if (result == DialogResult.OK)
            {
                this.TargetUNCPath = dialog.SelectedPath;
            }
            return result;
        }
    }
}
