/*
 * Loads a BIOS configuration file into a text box, or offers a default name for a new file, and
 * writes the edited text into the configuration folder. After the dialog closes, the caller reads
 * FileName. It holds the saved file's bare name, or stays empty after Close, Escape or a failed
 * save.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using IXVEVO.Client.Common;
using IXVEVO.Client.SccmCommon;

namespace IXVEVO.Client.SccmIntegrationKit
{
    /// <summary>
    /// Views and edits a BIOS configuration file of the configuration folder, or creates a new
    /// one when no file is given. FileName is the bare name of the file saved, empty when
    /// nothing was saved.
    /// </summary>
    public class HPClientHWConfigViewDialog : Form
    {
        private string configFolderPath;
        private SimpleLog log;
        private TextBox fileNameBox = new TextBox();
        private TextBox contentBox = new TextBox();
        private Button saveButton = new Button();
        private Button closeButton = new Button();

        public HPClientHWConfigViewDialog(string configFileFullPath, string configFolderPath, SimpleLog log)
        {
            this.configFolderPath = configFolderPath;
            this.log = log;
            // Empty until a save succeeds, which tells the caller that nothing was written.
            FileName = string.Empty;

            fileNameBox.SetBounds(12, 12, 560, 23);
            contentBox.SetBounds(12, 45, 560, 360);
            contentBox.Multiline = true;
            contentBox.ScrollBars = ScrollBars.Both;
            contentBox.WordWrap = false;
            saveButton.SetBounds(416, 415, 75, 25);
            saveButton.Text = "Save";
            saveButton.Click += new EventHandler(saveButton_Click);
            closeButton.SetBounds(497, 415, 75, 25);
            closeButton.Text = "Close";
            // Closing the modal dialog this way leaves FileName empty.
            closeButton.DialogResult = DialogResult.Cancel;
            this.Controls.AddRange(new Control[] { fileNameBox, contentBox, saveButton, closeButton });
            this.CancelButton = closeButton;
            this.ClientSize = new Size(584, 452);
            this.StartPosition = FormStartPosition.CenterParent;

            if (String.IsNullOrEmpty(configFileFullPath))
            {
                // Builds a default name from the resource title and the filter without its leading
                // '*'. For example, a filter "*.ext" gives the title followed by ".ext".
                fileNameBox.Text = Properties.Resources.configFileViewerDefaultTitle + KitCommon.ConfigFileFilter.TrimStart('*');
            }
            else
            {
                fileNameBox.Text = Path.GetFileName(configFileFullPath);
                // The whole file is read here, so a missing or unreadable file throws from the
                // constructor to the caller.
                contentBox.Text = File.ReadAllText(configFileFullPath);
            }
            this.Text = fileNameBox.Text;
        }

        public string FileName { get; private set; }

        private void saveButton_Click(object sender, EventArgs e)
        {
            // GetFileName drops any folder part the user typed, so "C:\tmp\a.cfg" is saved as
            // "a.cfg" inside configFolderPath.
            string name = Path.GetFileName(fileNameBox.Text.Trim());
            try
            {
                File.WriteAllText(Path.Combine(configFolderPath, name), contentBox.Text);
                FileName = name;
                // Close on a modal form leaves DialogResult as Cancel, so a save is recognised by
                // a non-empty FileName.
                this.Close();
            }
            catch (Exception ex)
            {
                // On failure, the error is logged and shown, and the dialog stays open with
                // FileName unchanged, so the user can retry.
                SimpleLog.WriteLog(FormatLogString.FormatErrorLine("HPClientHWConfigViewDialog", ex.Message), log);
                KitUtilities.ShowErrorMessageBox(this, ex.Message);
            }
        }
    }
}
