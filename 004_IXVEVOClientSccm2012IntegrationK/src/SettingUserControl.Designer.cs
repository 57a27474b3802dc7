namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    partial class SettingUserControl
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanelSettings = new System.Windows.Forms.TableLayoutPanel();
            this.labelPromptSettings = new System.Windows.Forms.Label();
            this.driverImportSettings = new IXVEVO.Client.CommonControls.DriverImportSettings();
            this.pictureBoxSetting = new System.Windows.Forms.PictureBox();
            this.taskSeqGroupBox = new System.Windows.Forms.GroupBox();
            this.comboBoxTaskSeq = new System.Windows.Forms.ComboBox();
            this.richTextBoxDescription = new System.Windows.Forms.RichTextBox();
            this.labelDescription = new System.Windows.Forms.Label();
            this.textBoxTaskName = new System.Windows.Forms.TextBox();
            this.labelTaskName = new System.Windows.Forms.Label();
            this.radioButtonAddExisting = new System.Windows.Forms.RadioButton();
            this.radioButtonAddNew = new System.Windows.Forms.RadioButton();
            this.radioButtonDonotAdd = new System.Windows.Forms.RadioButton();
            this.errorProviderSettingControl = new System.Windows.Forms.ErrorProvider(this.components);
            this.tableLayoutPanelSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSetting)).BeginInit();
            this.taskSeqGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderSettingControl)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanelSettings
            // 
            this.tableLayoutPanelSettings.ColumnCount = 3;
            this.tableLayoutPanelSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 292F));
            this.tableLayoutPanelSettings.Controls.Add(this.labelPromptSettings, 0, 1);
            this.tableLayoutPanelSettings.Controls.Add(this.driverImportSettings, 0, 2);
            this.tableLayoutPanelSettings.Controls.Add(this.pictureBoxSetting, 2, 1);
            this.tableLayoutPanelSettings.Controls.Add(this.taskSeqGroupBox, 0, 3);
            this.tableLayoutPanelSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelSettings.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelSettings.Name = "tableLayoutPanelSettings";
            this.tableLayoutPanelSettings.RowCount = 3;
            this.tableLayoutPanelSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this.tableLayoutPanelSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelSettings.Size = new System.Drawing.Size(806, 574);
            this.tableLayoutPanelSettings.TabIndex = 2;
            // 
            // labelPromptSettings
            // 
            this.labelPromptSettings.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelPromptSettings.AutoSize = true;
            this.tableLayoutPanelSettings.SetColumnSpan(this.labelPromptSettings, 2);
            this.labelPromptSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPromptSettings.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(150)))), ((int)(((byte)(214)))));
            this.labelPromptSettings.Location = new System.Drawing.Point(3, 43);
            this.labelPromptSettings.Name = "labelPromptSettings";
            this.labelPromptSettings.Size = new System.Drawing.Size(508, 20);
            this.labelPromptSettings.TabIndex = 0;
            this.labelPromptSettings.Text = "Select distribution point(s), network shares and other settings.";
            // 
            // driverImportSettings
            // 
            this.driverImportSettings.AvailDistributionPointList = null;
            this.tableLayoutPanelSettings.SetColumnSpan(this.driverImportSettings, 3);
            this.driverImportSettings.Location = new System.Drawing.Point(4, 105);
            this.driverImportSettings.Margin = new System.Windows.Forms.Padding(4);
            this.driverImportSettings.Name = "driverImportSettings";
            this.driverImportSettings.ServerName = "";
            this.driverImportSettings.ShowBootImageShare = false;
            this.driverImportSettings.ShowButtonSave = true;
            this.driverImportSettings.ShowContinueOnError = true;
            this.driverImportSettings.ShowDistributionPointList = true;
            this.driverImportSettings.ShowDriverPackageShare = true;
            this.driverImportSettings.ShowProtocolSetting = true;
            this.driverImportSettings.ShowSoftwarePackageShare = true;
            this.driverImportSettings.SiteCode = "";
            this.driverImportSettings.Size = new System.Drawing.Size(734, 263);
            this.driverImportSettings.TabIndex = 16;
            this.driverImportSettings.UseHttps = false;
            // 
            // pictureBoxSetting
            // 
            this.pictureBoxSetting.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBoxSetting.Image = global::IXVEVO.Client.Sccm2012.IntegrationKit.Properties.Resources.Configure_settings_60x60;
            this.pictureBoxSetting.Location = new System.Drawing.Point(517, 8);
            this.pictureBoxSetting.Name = "pictureBoxSetting";
            this.pictureBoxSetting.Size = new System.Drawing.Size(116, 90);
            this.pictureBoxSetting.TabIndex = 10;
            this.pictureBoxSetting.TabStop = false;
            // 
            // taskSeqGroupBox
            // 
            this.tableLayoutPanelSettings.SetColumnSpan(this.taskSeqGroupBox, 5);
            this.taskSeqGroupBox.Controls.Add(this.comboBoxTaskSeq);
            this.taskSeqGroupBox.Controls.Add(this.richTextBoxDescription);
            this.taskSeqGroupBox.Controls.Add(this.labelDescription);
            this.taskSeqGroupBox.Controls.Add(this.textBoxTaskName);
            this.taskSeqGroupBox.Controls.Add(this.labelTaskName);
            this.taskSeqGroupBox.Controls.Add(this.radioButtonAddExisting);
            this.taskSeqGroupBox.Controls.Add(this.radioButtonAddNew);
            this.taskSeqGroupBox.Controls.Add(this.radioButtonDonotAdd);
            this.taskSeqGroupBox.Location = new System.Drawing.Point(2, 375);
            this.taskSeqGroupBox.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.taskSeqGroupBox.Name = "taskSeqGroupBox";
            this.taskSeqGroupBox.Padding = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.taskSeqGroupBox.Size = new System.Drawing.Size(734, 166);
            this.taskSeqGroupBox.TabIndex = 15;
            this.taskSeqGroupBox.TabStop = false;
            this.taskSeqGroupBox.Text = "Task Sequence";
            // 
            // comboBoxTaskSeq
            // 
            this.comboBoxTaskSeq.FormattingEnabled = true;
            this.comboBoxTaskSeq.Location = new System.Drawing.Point(104, 72);
            this.comboBoxTaskSeq.Name = "comboBoxTaskSeq";
            this.comboBoxTaskSeq.Size = new System.Drawing.Size(456, 21);
            this.comboBoxTaskSeq.TabIndex = 7;
            // 
            // richTextBoxDescription
            // 
            this.richTextBoxDescription.Location = new System.Drawing.Point(104, 109);
            this.richTextBoxDescription.Name = "richTextBoxDescription";
            this.richTextBoxDescription.Size = new System.Drawing.Size(456, 43);
            this.richTextBoxDescription.TabIndex = 6;
            this.richTextBoxDescription.Text = "";
            // 
            // labelDescription
            // 
            this.labelDescription.AutoSize = true;
            this.labelDescription.Location = new System.Drawing.Point(5, 109);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(60, 13);
            this.labelDescription.TabIndex = 5;
            this.labelDescription.Text = "Description";
            // 
            // textBoxTaskName
            // 
            this.textBoxTaskName.Location = new System.Drawing.Point(104, 72);
            this.textBoxTaskName.Name = "textBoxTaskName";
            this.textBoxTaskName.Size = new System.Drawing.Size(456, 20);
            this.textBoxTaskName.TabIndex = 4;
            // 
            // labelTaskName
            // 
            this.labelTaskName.AutoSize = true;
            this.labelTaskName.Location = new System.Drawing.Point(5, 72);
            this.labelTaskName.Name = "labelTaskName";
            this.labelTaskName.Size = new System.Drawing.Size(62, 13);
            this.labelTaskName.TabIndex = 3;
            this.labelTaskName.Text = "Task Name";
            // 
            // radioButtonAddExisting
            // 
            this.radioButtonAddExisting.AutoSize = true;
            this.radioButtonAddExisting.Location = new System.Drawing.Point(583, 30);
            this.radioButtonAddExisting.Name = "radioButtonAddExisting";
            this.radioButtonAddExisting.Size = new System.Drawing.Size(94, 17);
            this.radioButtonAddExisting.TabIndex = 2;
            this.radioButtonAddExisting.TabStop = true;
            this.radioButtonAddExisting.Text = "Add to existing";
            this.radioButtonAddExisting.UseVisualStyleBackColor = true;
            this.radioButtonAddExisting.Click += new System.EventHandler(this.radioButtonAddExisting_Click);
            // 
            // radioButtonAddNew
            // 
            this.radioButtonAddNew.AutoSize = true;
            this.radioButtonAddNew.Location = new System.Drawing.Point(292, 30);
            this.radioButtonAddNew.Name = "radioButtonAddNew";
            this.radioButtonAddNew.Size = new System.Drawing.Size(79, 17);
            this.radioButtonAddNew.TabIndex = 1;
            this.radioButtonAddNew.TabStop = true;
            this.radioButtonAddNew.Text = "Add to new";
            this.radioButtonAddNew.UseVisualStyleBackColor = true;
            this.radioButtonAddNew.Click += new System.EventHandler(this.radioButtonAddNew_Click);
            // 
            // radioButtonDonotAdd
            // 
            this.radioButtonDonotAdd.AutoSize = true;
            this.radioButtonDonotAdd.Location = new System.Drawing.Point(18, 30);
            this.radioButtonDonotAdd.Name = "radioButtonDonotAdd";
            this.radioButtonDonotAdd.Size = new System.Drawing.Size(78, 17);
            this.radioButtonDonotAdd.TabIndex = 0;
            this.radioButtonDonotAdd.TabStop = true;
            this.radioButtonDonotAdd.Text = "Do not add";
            this.radioButtonDonotAdd.UseVisualStyleBackColor = true;
            this.radioButtonDonotAdd.Click += new System.EventHandler(this.radioButtonDonotAdd_Click);
            // 
            // errorProviderSettingControl
            // 
            this.errorProviderSettingControl.ContainerControl = this;
            // 
            // SettingUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanelSettings);
            this.Name = "SettingUserControl";
            this.Size = new System.Drawing.Size(806, 574);
            this.Load += new System.EventHandler(this.OnLoad);
            this.tableLayoutPanelSettings.ResumeLayout(false);
            this.tableLayoutPanelSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSetting)).EndInit();
            this.taskSeqGroupBox.ResumeLayout(false);
            this.taskSeqGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderSettingControl)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelSettings;
        private System.Windows.Forms.Label labelPromptSettings;
        private IXVEVO.Client.CommonControls.DriverImportSettings driverImportSettings;
        private System.Windows.Forms.PictureBox pictureBoxSetting;
        private System.Windows.Forms.GroupBox taskSeqGroupBox;
        private System.Windows.Forms.RadioButton radioButtonAddExisting;
        private System.Windows.Forms.RadioButton radioButtonAddNew;
        private System.Windows.Forms.RadioButton radioButtonDonotAdd;
        private System.Windows.Forms.Label labelTaskName;
        private System.Windows.Forms.TextBox textBoxTaskName;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.RichTextBox richTextBoxDescription;
        private System.Windows.Forms.ComboBox comboBoxTaskSeq;
        private System.Windows.Forms.ErrorProvider errorProviderSettingControl;
    }
}
