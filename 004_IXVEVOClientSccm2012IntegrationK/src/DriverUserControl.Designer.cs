namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    partial class DriverUserControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanelDriver = new System.Windows.Forms.TableLayoutPanel();
            this.progressLabelDriver = new IXVEVO.Client.CommonControls.ProgressLabel();
            this.labelPlatformName = new System.Windows.Forms.Label();
            this.checkBoxCreateDriverPack = new System.Windows.Forms.CheckBox();
            this.listViewDriver = new System.Windows.Forms.ListView();
            this.checkBoxSelectAll = new System.Windows.Forms.CheckBox();
            this.labelNumSelectedDrivers = new System.Windows.Forms.Label();
            this.labelSelectedDriverCount = new System.Windows.Forms.Label();
            this.groupBoxDriverPackage = new System.Windows.Forms.GroupBox();
            this.labelDriverPackageName = new System.Windows.Forms.Label();
            this.textBoxDriverPackageName = new System.Windows.Forms.TextBox();
            this.labelDriverPackageVersion = new System.Windows.Forms.Label();
            this.textBoxDriverPackageVersion = new System.Windows.Forms.TextBox();
            this.labelDriverPackageComment = new System.Windows.Forms.Label();
            this.textBoxDriverPackageComment = new System.Windows.Forms.TextBox();
            this.groupBoxCategory = new System.Windows.Forms.GroupBox();
            this.checkBoxUseSPNumAsCategory = new System.Windows.Forms.CheckBox();
            this.checkBoxUseDriverCat = new System.Windows.Forms.CheckBox();
            this.errorProviderDriver = new System.Windows.Forms.ErrorProvider(this.components);
            this.BackgroundWorkerDriverList = new System.ComponentModel.BackgroundWorker();
            this.tableLayoutPanelDriver.SuspendLayout();
            this.groupBoxDriverPackage.SuspendLayout();
            this.groupBoxCategory.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderDriver)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanelDriver
            // 
            this.tableLayoutPanelDriver.ColumnCount = 3;
            this.tableLayoutPanelDriver.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelDriver.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelDriver.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelDriver.Controls.Add(this.progressLabelDriver, 0, 0);
            this.tableLayoutPanelDriver.Controls.Add(this.labelPlatformName, 0, 1);
            this.tableLayoutPanelDriver.Controls.Add(this.checkBoxCreateDriverPack, 0, 2);
            this.tableLayoutPanelDriver.Controls.Add(this.listViewDriver, 0, 3);
            this.tableLayoutPanelDriver.Controls.Add(this.checkBoxSelectAll, 0, 4);
            this.tableLayoutPanelDriver.Controls.Add(this.labelNumSelectedDrivers, 1, 4);
            this.tableLayoutPanelDriver.Controls.Add(this.labelSelectedDriverCount, 2, 4);
            this.tableLayoutPanelDriver.Controls.Add(this.groupBoxDriverPackage, 0, 5);
            this.tableLayoutPanelDriver.Controls.Add(this.groupBoxCategory, 0, 6);
            this.tableLayoutPanelDriver.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelDriver.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelDriver.Name = "tableLayoutPanelDriver";
            this.tableLayoutPanelDriver.RowCount = 7;
            this.tableLayoutPanelDriver.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanelDriver.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDriver.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDriver.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelDriver.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDriver.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDriver.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDriver.Size = new System.Drawing.Size(764, 545);
            this.tableLayoutPanelDriver.TabIndex = 0;
            // 
            // progressLabelDriver
            // 
            this.tableLayoutPanelDriver.SetColumnSpan(this.progressLabelDriver, 3);
            this.progressLabelDriver.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressLabelDriver.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.progressLabelDriver.ForeColor = System.Drawing.SystemColors.Highlight;
            this.progressLabelDriver.Margin = new System.Windows.Forms.Padding(0);
            this.progressLabelDriver.Name = "progressLabelDriver";
            this.progressLabelDriver.ShowSpinner = false;
            this.progressLabelDriver.TabIndex = 0;
            // 
            // labelPlatformName
            // 
            this.labelPlatformName.AutoSize = true;
            this.tableLayoutPanelDriver.SetColumnSpan(this.labelPlatformName, 3);
            this.labelPlatformName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPlatformName.Name = "labelPlatformName";
            this.labelPlatformName.TabIndex = 1;
            // 
            // checkBoxCreateDriverPack
            // 
            this.checkBoxCreateDriverPack.AutoSize = true;
            this.tableLayoutPanelDriver.SetColumnSpan(this.checkBoxCreateDriverPack, 3);
            this.checkBoxCreateDriverPack.Name = "checkBoxCreateDriverPack";
            this.checkBoxCreateDriverPack.TabIndex = 2;
            this.checkBoxCreateDriverPack.UseVisualStyleBackColor = true;
            // 
            // listViewDriver
            // 
            this.listViewDriver.CheckBoxes = true;
            this.tableLayoutPanelDriver.SetColumnSpan(this.listViewDriver, 3);
            this.listViewDriver.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewDriver.FullRowSelect = true;
            this.listViewDriver.HideSelection = false;
            this.listViewDriver.Name = "listViewDriver";
            this.listViewDriver.TabIndex = 3;
            this.listViewDriver.UseCompatibleStateImageBehavior = false;
            this.listViewDriver.View = System.Windows.Forms.View.Details;
            // 
            // checkBoxSelectAll
            // 
            this.checkBoxSelectAll.AutoSize = true;
            this.checkBoxSelectAll.Name = "checkBoxSelectAll";
            this.checkBoxSelectAll.TabIndex = 4;
            this.checkBoxSelectAll.ThreeState = false;
            this.checkBoxSelectAll.UseVisualStyleBackColor = true;
            // 
            // labelNumSelectedDrivers
            // 
            this.labelNumSelectedDrivers.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelNumSelectedDrivers.AutoSize = true;
            this.labelNumSelectedDrivers.Name = "labelNumSelectedDrivers";
            this.labelNumSelectedDrivers.TabIndex = 5;
            // 
            // labelSelectedDriverCount
            // 
            this.labelSelectedDriverCount.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelSelectedDriverCount.AutoSize = true;
            this.labelSelectedDriverCount.Name = "labelSelectedDriverCount";
            this.labelSelectedDriverCount.TabIndex = 6;
            this.labelSelectedDriverCount.Text = "0";
            // 
            // groupBoxDriverPackage
            // 
            this.tableLayoutPanelDriver.SetColumnSpan(this.groupBoxDriverPackage, 3);
            this.groupBoxDriverPackage.Controls.Add(this.labelDriverPackageName);
            this.groupBoxDriverPackage.Controls.Add(this.textBoxDriverPackageName);
            this.groupBoxDriverPackage.Controls.Add(this.labelDriverPackageVersion);
            this.groupBoxDriverPackage.Controls.Add(this.textBoxDriverPackageVersion);
            this.groupBoxDriverPackage.Controls.Add(this.labelDriverPackageComment);
            this.groupBoxDriverPackage.Controls.Add(this.textBoxDriverPackageComment);
            this.groupBoxDriverPackage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxDriverPackage.Name = "groupBoxDriverPackage";
            this.groupBoxDriverPackage.Size = new System.Drawing.Size(744, 80);
            this.groupBoxDriverPackage.TabIndex = 7;
            this.groupBoxDriverPackage.TabStop = false;
            // 
            // labelDriverPackageName
            // 
            this.labelDriverPackageName.AutoSize = true;
            this.labelDriverPackageName.Location = new System.Drawing.Point(10, 22);
            this.labelDriverPackageName.Name = "labelDriverPackageName";
            // 
            // textBoxDriverPackageName
            // 
            this.textBoxDriverPackageName.Location = new System.Drawing.Point(90, 19);
            this.textBoxDriverPackageName.Name = "textBoxDriverPackageName";
            this.textBoxDriverPackageName.Size = new System.Drawing.Size(260, 20);
            this.textBoxDriverPackageName.TabIndex = 8;
            // 
            // labelDriverPackageVersion
            // 
            this.labelDriverPackageVersion.AutoSize = true;
            this.labelDriverPackageVersion.Location = new System.Drawing.Point(380, 22);
            this.labelDriverPackageVersion.Name = "labelDriverPackageVersion";
            // 
            // textBoxDriverPackageVersion
            // 
            this.textBoxDriverPackageVersion.Location = new System.Drawing.Point(460, 19);
            this.textBoxDriverPackageVersion.Name = "textBoxDriverPackageVersion";
            this.textBoxDriverPackageVersion.Size = new System.Drawing.Size(120, 20);
            this.textBoxDriverPackageVersion.TabIndex = 9;
            // 
            // labelDriverPackageComment
            // 
            this.labelDriverPackageComment.AutoSize = true;
            this.labelDriverPackageComment.Location = new System.Drawing.Point(10, 50);
            this.labelDriverPackageComment.Name = "labelDriverPackageComment";
            // 
            // textBoxDriverPackageComment
            // 
            this.textBoxDriverPackageComment.Location = new System.Drawing.Point(90, 47);
            this.textBoxDriverPackageComment.Name = "textBoxDriverPackageComment";
            this.textBoxDriverPackageComment.Size = new System.Drawing.Size(490, 20);
            this.textBoxDriverPackageComment.TabIndex = 10;
            // 
            // groupBoxCategory
            // 
            this.tableLayoutPanelDriver.SetColumnSpan(this.groupBoxCategory, 3);
            this.groupBoxCategory.Controls.Add(this.checkBoxUseSPNumAsCategory);
            this.groupBoxCategory.Controls.Add(this.checkBoxUseDriverCat);
            this.groupBoxCategory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxCategory.Name = "groupBoxCategory";
            this.groupBoxCategory.Size = new System.Drawing.Size(744, 70);
            this.groupBoxCategory.TabIndex = 11;
            this.groupBoxCategory.TabStop = false;
            // 
            // checkBoxUseSPNumAsCategory
            // 
            this.checkBoxUseSPNumAsCategory.AutoSize = true;
            this.checkBoxUseSPNumAsCategory.Location = new System.Drawing.Point(10, 20);
            this.checkBoxUseSPNumAsCategory.Name = "checkBoxUseSPNumAsCategory";
            this.checkBoxUseSPNumAsCategory.TabIndex = 12;
            this.checkBoxUseSPNumAsCategory.UseVisualStyleBackColor = true;
            // 
            // checkBoxUseDriverCat
            // 
            this.checkBoxUseDriverCat.AutoSize = true;
            this.checkBoxUseDriverCat.Location = new System.Drawing.Point(10, 44);
            this.checkBoxUseDriverCat.Name = "checkBoxUseDriverCat";
            this.checkBoxUseDriverCat.TabIndex = 13;
            this.checkBoxUseDriverCat.UseVisualStyleBackColor = true;
            // 
            // errorProviderDriver
            // 
            this.errorProviderDriver.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProviderDriver.ContainerControl = this;
            // 
            // BackgroundWorkerDriverList
            // 
            this.BackgroundWorkerDriverList.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackgroundWorkerDriverList_DoWork);
            this.BackgroundWorkerDriverList.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BackgroundWorkerDriverList_WorkCompleted);
            // 
            // DriverUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanelDriver);
            this.Name = "DriverUserControl";
            this.Size = new System.Drawing.Size(764, 545);
            this.tableLayoutPanelDriver.ResumeLayout(false);
            this.tableLayoutPanelDriver.PerformLayout();
            this.groupBoxDriverPackage.ResumeLayout(false);
            this.groupBoxDriverPackage.PerformLayout();
            this.groupBoxCategory.ResumeLayout(false);
            this.groupBoxCategory.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderDriver)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelDriver;
        private IXVEVO.Client.CommonControls.ProgressLabel progressLabelDriver;
        private System.Windows.Forms.Label labelPlatformName;
        private System.Windows.Forms.CheckBox checkBoxCreateDriverPack;
        private System.Windows.Forms.ListView listViewDriver;
        private System.Windows.Forms.CheckBox checkBoxSelectAll;
        private System.Windows.Forms.Label labelNumSelectedDrivers;
        private System.Windows.Forms.Label labelSelectedDriverCount;
        private System.Windows.Forms.GroupBox groupBoxDriverPackage;
        private System.Windows.Forms.Label labelDriverPackageName;
        private System.Windows.Forms.TextBox textBoxDriverPackageName;
        private System.Windows.Forms.Label labelDriverPackageVersion;
        private System.Windows.Forms.TextBox textBoxDriverPackageVersion;
        private System.Windows.Forms.Label labelDriverPackageComment;
        private System.Windows.Forms.TextBox textBoxDriverPackageComment;
        private System.Windows.Forms.GroupBox groupBoxCategory;
        private System.Windows.Forms.CheckBox checkBoxUseSPNumAsCategory;
        private System.Windows.Forms.CheckBox checkBoxUseDriverCat;
        private System.Windows.Forms.ErrorProvider errorProviderDriver;
        private System.ComponentModel.BackgroundWorker BackgroundWorkerDriverList;
    }
}
