/*
 * Builds the window shown after an import, with one row per platform giving its driver and
 * software package status, followed by links that open the summary and log files. Rows come from
 * settings.DriverConfigs, and row i takes its software status from SoftwareConfigs[i], so the two
 * lists must be paired by index. Each status is turned into text by StatusText. Each link checks
 * at click time that its file exists before starting it, and reports either failure in a message
 * box instead of throwing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using IXVEVO.Client.Catalog;
using IXVEVO.Client.Common;
using IXVEVO.Client.Sccm2012.IntegrationKit.Properties;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// The result window of an import: the driver and software package status of each platform,
    /// and links that open the summary and log files.
    /// </summary>
    public class ImportDriverPackStatus : Form
    {
        public ImportDriverPackStatus(ImportSettings settings, string summaryFileSpec, string logFileSpec)
        {
            // Any workflow other than download-and-import gets the create-driver-pack title.
            bool downloadImport = GlobalSettingsHelper.Workflow == OSDWorkflow.DownloadAndImportDriverPack;
            Text = downloadImport ? DownloadImportDriverPackStrings.importDriverPackStatusTitleHeader : CreateDriverPackStrings.importDriverPackStatusTitleHeader;
            Width = 700;
            Height = 420;
            StartPosition = FormStartPosition.CenterParent;

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, Padding = new Padding(8) };
            layout.Controls.Add(new Label { Text = DownloadImportDriverPackStrings.importDriverPackStatusHeader, AutoSize = true, Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold) });

            var list = new ListView { View = View.Details, FullRowSelect = true, Dock = DockStyle.Fill, Height = 220 };
            list.Columns.Add("Platform", 300);
            list.Columns.Add("Driver package", 170);
            list.Columns.Add("Software package", 170);
            // The driver list sets the row count, so a software config whose index has no matching
            // driver config is never shown.
            for (int i = 0; i < settings.DriverConfigs.Count; i++)
            {
                var item = new ListViewItem(settings.DriverConfigs[i].platform.Name);
                item.SubItems.Add(StatusText(settings.DriverConfigs[i].DriverImportStatus));
                // When SoftwareConfigs is shorter than DriverConfigs, the software cell is left
                // blank rather than indexing past the end of the list.
                item.SubItems.Add(i < settings.SoftwareConfigs.Count ? StatusText(settings.SoftwareConfigs[i].SoftwareImportStatus) : string.Empty);
                list.Items.Add(item);
            }
            layout.Controls.Add(new Label { Text = DownloadImportDriverPackStrings.importDriverPackStatusDetailsLabel, AutoSize = true });
            layout.Controls.Add(list);

            layout.Controls.Add(new Label { Text = DownloadImportDriverPackStrings.importDriverPackStatusNotesLabel + " " + DownloadImportDriverPackStrings.importDriverPackStatusNotesContentLabel, AutoSize = true });
            layout.Controls.Add(FileLink(DownloadImportDriverPackStrings.importDriverPackStatusSummaryLabel, summaryFileSpec));
            layout.Controls.Add(FileLink("Log:", logFileSpec));
            var close = new Button { Text = Resources.closeButtonText, Anchor = AnchorStyles.Right };
            close.Click += (s, e) => Close();
            layout.Controls.Add(close);
            Controls.Add(layout);
        }

        private static string StatusText(DownloadImportStatus status)
        {
            switch (status)
            {
                case DownloadImportStatus.Success: return Resources.genericSuccess;
                case DownloadImportStatus.Skip: return DownloadImportDriverPackStrings.importDriverPackStatusSkipped;
                case DownloadImportStatus.Pending: return DownloadImportDriverPackStrings.importDriverPackStatusUnprocessed;
                // Every value not listed above, such as DOWNLOAD_FAILED or
                // DOWNLOAD_PARTIAL_SUCCESS, is shown as a generic error.
                default: return Resources.genericError;
            }
        }

        private LinkLabel FileLink(string label, string fileSpec)
        {
            var link = new LinkLabel { Text = label + " " + fileSpec, AutoSize = true };
            // Only the path is clickable; it starts after the label and the space. For example,
            // "Log:" has length 4, so the link starts at 5. A null path gives a zero-length link.
            link.LinkArea = new LinkArea(label.Length + 1, (fileSpec ?? string.Empty).Length);
            link.LinkClicked += (s, e) =>
            {
                // Checked on every click, because the file may not exist yet or may have been
                // removed after the window opened.
                if (!File.Exists(fileSpec))
                {
                    MessageBox.Show(this, DownloadImportDriverPackStrings.importDriverPackStatusErrorFileNotExist + "\n" + fileSpec, Text);
                    return;
                }
                try
                {
                    // Any failure to start the file is caught and shown, so a click never brings
                    // the window down.
                    Process.Start(new ProcessStartInfo(fileSpec));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, DownloadImportDriverPackStrings.importDriverPackStatusErrorOpeningFile + "\n" + ex.Message, Text);
                }
            };
            return link;
        }
    }
}
