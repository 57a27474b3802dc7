using System.Windows.Forms;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    public partial class ProgressDialog : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private ProgressBar progressBarOverall;
        private TableLayoutPanel tableLayoutPanel2;
        private Label labelDetails;
        private Label labelDriverPackProgress;
        private PictureBox pictureBoxSpinner;
        private Label labelOverall;

        // Cleanup any resources in use.
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This function sets up the progressDialog that displays during the downloading of drivers.
        /// </summary>
        private void InitializeComponent()
        {
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            progressBarOverall = new System.Windows.Forms.ProgressBar();
            tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            labelOverall = new System.Windows.Forms.Label();
            labelDriverPackProgress = new System.Windows.Forms.Label();
            labelDetails = new System.Windows.Forms.Label();
            pictureBoxSpinner = new System.Windows.Forms.PictureBox();
            tableLayoutPanel1.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxSpinner).BeginInit();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            tableLayoutPanel1.Controls.Add(progressBarOverall, 0, 1);
            tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 0, 0);
            tableLayoutPanel1.Controls.Add(pictureBoxSpinner, 1, 0);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(12, 16, 12, 12);
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 37F));
            tableLayoutPanel1.Size = new System.Drawing.Size(529, 190);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // progressBarOverall
            // 
            progressBarOverall.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tableLayoutPanel1.SetColumnSpan(progressBarOverall, 2);
            progressBarOverall.Location = new System.Drawing.Point(15, 144);
            progressBarOverall.Maximum = 1000;
            progressBarOverall.Name = "progressBarOverall";
            progressBarOverall.Size = new System.Drawing.Size(499, 31);
            progressBarOverall.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            progressBarOverall.TabIndex = 2;
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.AutoSize = true;
            tableLayoutPanel2.ColumnCount = 1;
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel2.Controls.Add(labelOverall, 0, 2);
            tableLayoutPanel2.Controls.Add(labelDriverPackProgress, 0, 0);
            tableLayoutPanel2.Controls.Add(labelDetails, 0, 1);
            tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel2.Location = new System.Drawing.Point(15, 19);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 3;
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30.61225F));
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 34.69388F));
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 34.69388F));
            tableLayoutPanel2.Size = new System.Drawing.Size(439, 119);
            tableLayoutPanel2.TabIndex = 4;
            // 
            // labelOverall
            // 
            labelOverall.AutoSize = true;
            labelOverall.Location = new System.Drawing.Point(3, 80);
            labelOverall.Margin = new System.Windows.Forms.Padding(3);
            labelOverall.Name = "labelOverall";
            labelOverall.Size = new System.Drawing.Size(61, 13);
            labelOverall.TabIndex = 3;
            labelOverall.Text = "Initializing...";
            // 
            // labelDriverPackProgress
            // 
            labelDriverPackProgress.AutoSize = true;
            labelDriverPackProgress.Location = new System.Drawing.Point(2, 0);
            labelDriverPackProgress.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            labelDriverPackProgress.Name = "labelDriverPackProgress";
            labelDriverPackProgress.Size = new System.Drawing.Size(37, 13);
            labelDriverPackProgress.TabIndex = 2;
            labelDriverPackProgress.Text = "          ";
            // 
            // labelDetails
            // 
            labelDetails.AutoSize = true;
            labelDetails.Location = new System.Drawing.Point(3, 36);
            labelDetails.Name = "labelDetails";
            labelDetails.Size = new System.Drawing.Size(0, 13);
            labelDetails.TabIndex = 1;
            // 
            // pictureBoxSpinner
            // 
            pictureBoxSpinner.Anchor = System.Windows.Forms.AnchorStyles.Top;
            pictureBoxSpinner.Image = Properties.Resources.image_384149chimply48x48;
            pictureBoxSpinner.Location = new System.Drawing.Point(463, 18);
            pictureBoxSpinner.Margin = new System.Windows.Forms.Padding(2);
            pictureBoxSpinner.Name = "pictureBoxSpinner";
            pictureBoxSpinner.Size = new System.Drawing.Size(48, 62);
            pictureBoxSpinner.TabIndex = 5;
            pictureBoxSpinner.TabStop = false;
            // 
            // ProgressDialog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(529, 190);
            ControlBox = false;
            Controls.Add(tableLayoutPanel1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            Name = "ProgressDialog";
            Text = "Importing IXVEVO Client Driver Pack";
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(OnFormClosing);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxSpinner).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
