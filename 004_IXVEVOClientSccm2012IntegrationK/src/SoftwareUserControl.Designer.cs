namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    partial class SoftwareUserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanelSoftware = new System.Windows.Forms.TableLayoutPanel();
            this.pictureBoxDownload = new System.Windows.Forms.PictureBox();
            this.labelPlatformName = new System.Windows.Forms.Label();
            this.labelImportOption = new System.Windows.Forms.Label();
            this.progressLabelSoftware = new IXVEVO.Client.CommonControls.ProgressLabel();
            this.listViewSoftware = new System.Windows.Forms.ListView();
            this.labelNumSelectedSoftware = new System.Windows.Forms.Label();
            this.labelSelectedSoftwareCount = new System.Windows.Forms.Label();
            this.groupBoxSoftwarePackage = new System.Windows.Forms.GroupBox();
            this.textBoxSoftwarePackageVersion = new System.Windows.Forms.TextBox();
            this.labelSoftwarePackageVersion = new System.Windows.Forms.Label();
            this.labelSoftwarePackageName = new System.Windows.Forms.Label();
            this.textBoxSoftwarePackageName = new System.Windows.Forms.TextBox();
            this.labelSoftwarePackageComment = new System.Windows.Forms.Label();
            this.textBoxSoftwarePackageComment = new System.Windows.Forms.TextBox();
            this.checkBoxCreateSoftPaq = new System.Windows.Forms.CheckBox();
            this.softwareFilterUserControl = new SoftwareFilterUserControl();
            this.BackgroundWorkerSoftwareList = new System.ComponentModel.BackgroundWorker();
            this.errorProviderSoftwareControl = new System.Windows.Forms.ErrorProvider(this.components);
            this.tableLayoutPanelSoftware.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDownload)).BeginInit();
            this.groupBoxSoftwarePackage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderSoftwareControl)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanelSoftware
            // 
            this.tableLayoutPanelSoftware.ColumnCount = 5;
            this.tableLayoutPanelSoftware.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanelSoftware.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanelSoftware.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanelSoftware.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanelSoftware.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanelSoftware.Controls.Add(this.pictureBoxDownload, 4, 1);
            this.tableLayoutPanelSoftware.Controls.Add(this.labelPlatformName, 1, 2);
            this.tableLayoutPanelSoftware.Controls.Add(this.labelImportOption, 0, 4);
            this.tableLayoutPanelSoftware.Controls.Add(this.progressLabelSoftware, 0, 1);
            this.tableLayoutPanelSoftware.Controls.Add(this.listViewSoftware, 0, 7);
            this.tableLayoutPanelSoftware.Controls.Add(this.labelNumSelectedSoftware, 0, 8);
            this.tableLayoutPanelSoftware.Controls.Add(this.labelSelectedSoftwareCount, 1, 8);
            this.tableLayoutPanelSoftware.Controls.Add(this.groupBoxSoftwarePackage, 0, 5);
            this.tableLayoutPanelSoftware.Controls.Add(this.checkBoxCreateSoftPaq, 1, 4);
            this.tableLayoutPanelSoftware.Controls.Add(this.softwareFilterUserControl, 0, 6);
            this.tableLayoutPanelSoftware.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelSoftware.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelSoftware.Name = "tableLayoutPanelSoftware";
            this.tableLayoutPanelSoftware.RowCount = 9;
            this.tableLayoutPanelSoftware.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanelSoftware.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelSoftware.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelSoftware.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelSoftware.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelSoftware.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelSoftware.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanelSoftware.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelSoftware.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelSoftware.Size = new System.Drawing.Size(810, 545);
            this.tableLayoutPanelSoftware.TabIndex = 4;
            // 
            // pictureBoxDownload
            // 
            this.pictureBoxDownload.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxDownload.Image = global::IXVEVO.Client.Sccm2012.IntegrationKit.Properties.Resources.download;
            this.pictureBoxDownload.Location = new System.Drawing.Point(651, 11);
            this.pictureBoxDownload.Name = "pictureBoxDownload";
            this.tableLayoutPanelSoftware.SetRowSpan(this.pictureBoxDownload, 2);
            this.pictureBoxDownload.Size = new System.Drawing.Size(156, 90);
            this.pictureBoxDownload.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxDownload.TabIndex = 13;
            this.pictureBoxDownload.TabStop = false;
            // 
            // labelPlatformName
            // 
            this.labelPlatformName.AutoSize = true;
            this.tableLayoutPanelSoftware.SetColumnSpan(this.labelPlatformName, 3);
            this.labelPlatformName.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelPlatformName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPlatformName.ForeColor = System.Drawing.SystemColors.Highlight;
            this.labelPlatformName.Location = new System.Drawing.Point(162, 53);
            this.labelPlatformName.Margin = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.labelPlatformName.Name = "labelPlatformName";
            this.labelPlatformName.Size = new System.Drawing.Size(196, 46);
            this.labelPlatformName.TabIndex = 18;
            this.labelPlatformName.Text = "labelPlatform";
            this.labelPlatformName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelImportOption
            // 
            this.labelImportOption.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelImportOption.AutoSize = true;
            this.labelImportOption.Location = new System.Drawing.Point(3, 110);
            this.labelImportOption.Name = "labelImportOption";
            this.labelImportOption.Size = new System.Drawing.Size(88, 15);
            this.labelImportOption.TabIndex = 8;
            this.labelImportOption.Text = "import options:";
            // 
            // progressLabelSoftware
            // 
            this.progressLabelSoftware.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelSoftware.SetColumnSpan(this.progressLabelSoftware, 4);
            this.progressLabelSoftware.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressLabelSoftware.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.progressLabelSoftware.ForeColor = System.Drawing.SystemColors.Highlight;
            this.progressLabelSoftware.Location = new System.Drawing.Point(0, 8);
            this.progressLabelSoftware.Margin = new System.Windows.Forms.Padding(0);
            this.progressLabelSoftware.Name = "progressLabelSoftware";
            this.progressLabelSoftware.ShowSpinner = false;
            this.progressLabelSoftware.Size = new System.Drawing.Size(648, 45);
            this.progressLabelSoftware.TabIndex = 11;
            // 
            // listViewSoftware
            // 
            this.tableLayoutPanelSoftware.SetColumnSpan(this.listViewSoftware, 5);
            this.listViewSoftware.Dock = System.Windows.Forms.DockStyle.Left;
            this.listViewSoftware.Location = new System.Drawing.Point(0, 271);
            this.listViewSoftware.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.listViewSoftware.Name = "listViewSoftware";
            this.listViewSoftware.Size = new System.Drawing.Size(723, 230);
            this.listViewSoftware.TabIndex = 15;
            this.listViewSoftware.UseCompatibleStateImageBehavior = false;
            // 
            // labelNumSelectedSoftware
            // 
            this.labelNumSelectedSoftware.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelNumSelectedSoftware.AutoSize = true;
            this.labelNumSelectedSoftware.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelNumSelectedSoftware.Location = new System.Drawing.Point(3, 504);
            this.labelNumSelectedSoftware.Name = "labelNumSelectedSoftware";
            this.labelNumSelectedSoftware.Size = new System.Drawing.Size(105, 75);
            this.labelNumSelectedSoftware.TabIndex = 9;
            this.labelNumSelectedSoftware.Text = "number of selected Software:";
            // 
            // labelSelectedSoftwareCount
            // 
            this.labelSelectedSoftwareCount.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelSelectedSoftwareCount.AutoSize = true;
            this.labelSelectedSoftwareCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSelectedSoftwareCount.ForeColor = System.Drawing.Color.MediumBlue;
            this.labelSelectedSoftwareCount.Location = new System.Drawing.Point(165, 529);
            this.labelSelectedSoftwareCount.Name = "labelSelectedSoftwareCount";
            this.labelSelectedSoftwareCount.Size = new System.Drawing.Size(0, 25);
            this.labelSelectedSoftwareCount.TabIndex = 10;
            // 
            // groupBoxSoftwarePackage
            // 
            this.tableLayoutPanelSoftware.SetColumnSpan(this.groupBoxSoftwarePackage, 5);
            this.groupBoxSoftwarePackage.Controls.Add(this.textBoxSoftwarePackageVersion);
            this.groupBoxSoftwarePackage.Controls.Add(this.labelSoftwarePackageVersion);
            this.groupBoxSoftwarePackage.Controls.Add(this.labelSoftwarePackageName);
            this.groupBoxSoftwarePackage.Controls.Add(this.textBoxSoftwarePackageName);
            this.groupBoxSoftwarePackage.Controls.Add(this.labelSoftwarePackageComment);
            this.groupBoxSoftwarePackage.Controls.Add(this.textBoxSoftwarePackageComment);
            this.groupBoxSoftwarePackage.Location = new System.Drawing.Point(2, 134);
            this.groupBoxSoftwarePackage.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.groupBoxSoftwarePackage.Name = "groupBoxSoftwarePackage";
            this.groupBoxSoftwarePackage.Padding = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.groupBoxSoftwarePackage.Size = new System.Drawing.Size(721, 91);
            this.groupBoxSoftwarePackage.TabIndex = 8;
            this.groupBoxSoftwarePackage.TabStop = false;
            this.groupBoxSoftwarePackage.Text = "Software package";
            // 
            // textBoxSoftwarePackageVersion
            // 
            this.textBoxSoftwarePackageVersion.Location = new System.Drawing.Point(594, 27);
            this.textBoxSoftwarePackageVersion.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.textBoxSoftwarePackageVersion.Name = "textBoxSoftwarePackageVersion";
            this.textBoxSoftwarePackageVersion.Size = new System.Drawing.Size(101, 20);
            this.textBoxSoftwarePackageVersion.TabIndex = 10;
            // 
            // labelSoftwarePackageVersion
            // 
            this.labelSoftwarePackageVersion.AutoSize = true;
            this.labelSoftwarePackageVersion.Location = new System.Drawing.Point(549, 30);
            this.labelSoftwarePackageVersion.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelSoftwarePackageVersion.Name = "labelSoftwarePackageVersion";
            this.labelSoftwarePackageVersion.Size = new System.Drawing.Size(49, 15);
            this.labelSoftwarePackageVersion.TabIndex = 17;
            this.labelSoftwarePackageVersion.Text = "version:";
            // 
            // labelSoftwarePackageName
            // 
            this.labelSoftwarePackageName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelSoftwarePackageName.AutoSize = true;
            this.labelSoftwarePackageName.Location = new System.Drawing.Point(13, 30);
            this.labelSoftwarePackageName.Name = "labelSoftwarePackageName";
            this.labelSoftwarePackageName.Size = new System.Drawing.Size(42, 15);
            this.labelSoftwarePackageName.TabIndex = 2;
            this.labelSoftwarePackageName.Text = "name:";
            // 
            // textBoxSoftwarePackageName
            // 
            this.textBoxSoftwarePackageName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.textBoxSoftwarePackageName.Location = new System.Drawing.Point(141, 27);
            this.textBoxSoftwarePackageName.MaxLength = 50;
            this.textBoxSoftwarePackageName.Name = "textBoxSoftwarePackageName";
            this.textBoxSoftwarePackageName.Size = new System.Drawing.Size(288, 20);
            this.textBoxSoftwarePackageName.TabIndex = 9;
            // 
            // labelSoftwarePackageComment
            // 
            this.labelSoftwarePackageComment.AutoSize = true;
            this.labelSoftwarePackageComment.Location = new System.Drawing.Point(13, 61);
            this.labelSoftwarePackageComment.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelSoftwarePackageComment.Name = "labelSoftwarePackageComment";
            this.labelSoftwarePackageComment.Size = new System.Drawing.Size(62, 15);
            this.labelSoftwarePackageComment.TabIndex = 15;
            this.labelSoftwarePackageComment.Text = "comment:";
            // 
            // textBoxSoftwarePackageComment
            // 
            this.textBoxSoftwarePackageComment.Location = new System.Drawing.Point(140, 55);
            this.textBoxSoftwarePackageComment.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.textBoxSoftwarePackageComment.Multiline = true;
            this.textBoxSoftwarePackageComment.Name = "textBoxSoftwarePackageComment";
            this.textBoxSoftwarePackageComment.Size = new System.Drawing.Size(289, 31);
            this.textBoxSoftwarePackageComment.TabIndex = 11;
            // 
            // checkBoxCreateSoftPaq
            // 
            this.checkBoxCreateSoftPaq.AutoSize = true;
            this.tableLayoutPanelSoftware.SetColumnSpan(this.checkBoxCreateSoftPaq, 4);
            this.checkBoxCreateSoftPaq.Location = new System.Drawing.Point(165, 107);
            this.checkBoxCreateSoftPaq.Name = "checkBoxCreateSoftPaq";
            this.checkBoxCreateSoftPaq.Size = new System.Drawing.Size(185, 21);
            this.checkBoxCreateSoftPaq.TabIndex = 16;
            this.checkBoxCreateSoftPaq.Text = "Create Software Package(s)";
            this.checkBoxCreateSoftPaq.UseVisualStyleBackColor = true;
            this.checkBoxCreateSoftPaq.CheckedChanged += new System.EventHandler(this.CheckBoxCreateSoftPaq_CheckedChanged);
            // 
            // softwareFilterUserControl
            // 
            this.tableLayoutPanelSoftware.SetColumnSpan(this.softwareFilterUserControl, 5);
            this.softwareFilterUserControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.softwareFilterUserControl.Location = new System.Drawing.Point(3, 231);
            this.softwareFilterUserControl.Name = "softwareFilterUserControl";
            this.softwareFilterUserControl.Size = new System.Drawing.Size(804, 34);
            this.softwareFilterUserControl.TabIndex = 19;
            // 
            // BackgroundWorkerSoftwareList
            // 
            this.BackgroundWorkerSoftwareList.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackgroundWorkerSoftwareList_DoWork);
            this.BackgroundWorkerSoftwareList.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BackgroundWorkerSoftwareList_WorkCompleted);
            // 
            // errorProviderSoftwareControl
            // 
            this.errorProviderSoftwareControl.ContainerControl = this;
            // 
            // SoftwareUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanelSoftware);
            this.Name = "SoftwareUserControl";
            this.Size = new System.Drawing.Size(810, 545);
            this.Load += new System.EventHandler(this.OnLoad);
            this.tableLayoutPanelSoftware.ResumeLayout(false);
            this.tableLayoutPanelSoftware.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDownload)).EndInit();
            this.groupBoxSoftwarePackage.ResumeLayout(false);
            this.groupBoxSoftwarePackage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderSoftwareControl)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelSoftware;
        private System.Windows.Forms.PictureBox pictureBoxDownload;
        private System.Windows.Forms.Label labelImportOption;
        private IXVEVO.Client.CommonControls.ProgressLabel progressLabelSoftware;
        private System.Windows.Forms.ListView listViewSoftware;
        private System.Windows.Forms.Label labelNumSelectedSoftware;
        private System.Windows.Forms.Label labelSelectedSoftwareCount;
        private System.Windows.Forms.GroupBox groupBoxSoftwarePackage;
        private System.Windows.Forms.TextBox textBoxSoftwarePackageVersion;
        private System.Windows.Forms.Label labelSoftwarePackageVersion;
        private System.Windows.Forms.Label labelSoftwarePackageName;
        private System.Windows.Forms.TextBox textBoxSoftwarePackageName;
        private System.Windows.Forms.Label labelSoftwarePackageComment;
        private System.Windows.Forms.TextBox textBoxSoftwarePackageComment;
        private System.Windows.Forms.CheckBox checkBoxCreateSoftPaq;
        private System.ComponentModel.BackgroundWorker BackgroundWorkerSoftwareList;
        private System.Windows.Forms.Label labelPlatformName;
        private SoftwareFilterUserControl softwareFilterUserControl;
        private System.Windows.Forms.ErrorProvider errorProviderSoftwareControl;
    }
}
