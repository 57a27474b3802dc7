namespace IXVEVO.Client.SccmIntegrationKit
{
    partial class HPClientHWConfigActionControl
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
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.nameLabel = new System.Windows.Forms.Label();
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.descriptionTextbox = new System.Windows.Forms.TextBox();
            this.nameTextbox = new System.Windows.Forms.TextBox();
            this.editButton = new System.Windows.Forms.Button();
            this.configFileDropdown = new System.Windows.Forms.ComboBox();
            this.configFileLabel = new System.Windows.Forms.Label();
            this.configType = new System.Windows.Forms.ComboBox();
            this.configTypeLabel = new System.Windows.Forms.Label();
            this.typeLabel = new System.Windows.Forms.Label();
            this.typeTextbox = new System.Windows.Forms.TextBox();
            this.line = new System.Windows.Forms.GroupBox();
            this.errorConfigFile = new System.Windows.Forms.ErrorProvider(this.components);
            this.createButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.package = new System.Windows.Forms.ComboBox();
            this.packageLabel = new System.Windows.Forms.Label();
            this.errorPackage = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorConfigFile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorPackage)).BeginInit();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.nameLabel.Location = new System.Drawing.Point(13, 41);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(33, 13);
            this.nameLabel.TabIndex = 0;
            this.nameLabel.Text = "name";
            // 
            // descriptionLabel
            // 
            this.descriptionLabel.AutoSize = true;
            this.descriptionLabel.Location = new System.Drawing.Point(13, 69);
            this.descriptionLabel.Name = "descriptionLabel";
            this.descriptionLabel.Size = new System.Drawing.Size(58, 13);
            this.descriptionLabel.TabIndex = 1;
            this.descriptionLabel.Text = "description";
            // 
            // descriptionTextbox
            // 
            this.descriptionTextbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.descriptionTextbox.Location = new System.Drawing.Point(133, 67);
            this.descriptionTextbox.Multiline = true;
            this.descriptionTextbox.Name = "descriptionTextbox";
            this.descriptionTextbox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.descriptionTextbox.Size = new System.Drawing.Size(288, 51);
            this.descriptionTextbox.TabIndex = 2;
            this.descriptionTextbox.TextChanged += new System.EventHandler(this.descriptionTextbox_TextChanged);
            // 
            // nameTextbox
            // 
            this.nameTextbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nameTextbox.Location = new System.Drawing.Point(132, 39);
            this.nameTextbox.Name = "nameTextbox";
            this.nameTextbox.Size = new System.Drawing.Size(289, 20);
            this.nameTextbox.TabIndex = 1;
            this.nameTextbox.TextChanged += new System.EventHandler(this.nameTextbox_TextChanged);
            // 
            // editButton
            // 
            this.editButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.editButton.AutoSize = true;
            this.editButton.Location = new System.Drawing.Point(351, 248);
            this.editButton.Name = "editButton";
            this.editButton.Size = new System.Drawing.Size(70, 24);
            this.editButton.TabIndex = 17;
            this.editButton.Text = "open";
            this.editButton.UseVisualStyleBackColor = true;
            this.editButton.Click += new System.EventHandler(this.editButton_Click);
            // 
            // configFileDropdown
            // 
            this.configFileDropdown.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.configFileDropdown.FormattingEnabled = true;
            this.configFileDropdown.Location = new System.Drawing.Point(132, 251);
            this.configFileDropdown.MaxDropDownItems = 99;
            this.configFileDropdown.Name = "configFileDropdown";
            this.configFileDropdown.Size = new System.Drawing.Size(186, 21);
            this.configFileDropdown.TabIndex = 16;
            this.configFileDropdown.Visible = false;
            this.configFileDropdown.SelectedIndexChanged += new System.EventHandler(this.configFileDropdown_SelectedIndexChanged);
            // 
            // configFileLabel
            // 
            this.configFileLabel.AutoSize = true;
            this.configFileLabel.Location = new System.Drawing.Point(13, 224);
            this.configFileLabel.Name = "configFileLabel";
            this.configFileLabel.Size = new System.Drawing.Size(167, 13);
            this.configFileLabel.TabIndex = 15;
            this.configFileLabel.Text = "with the following file / parameters";
            // 
            // configType
            // 
            this.configType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.configType.FormattingEnabled = true;
            this.configType.Location = new System.Drawing.Point(132, 185);
            this.configType.MaxDropDownItems = 99;
            this.configType.Name = "configType";
            this.configType.Size = new System.Drawing.Size(257, 21);
            this.configType.TabIndex = 1;
            this.configType.SelectedIndexChanged += new System.EventHandler(this.configType_SelectedIndexChanged);
            // 
            // configTypeLabel
            // 
            this.configTypeLabel.AutoSize = true;
            this.configTypeLabel.Location = new System.Drawing.Point(13, 169);
            this.configTypeLabel.Name = "configTypeLabel";
            this.configTypeLabel.Size = new System.Drawing.Size(51, 13);
            this.configTypeLabel.TabIndex = 0;
            this.configTypeLabel.Text = "configure";
            // 
            // typeLabel
            // 
            this.typeLabel.AutoSize = true;
            this.typeLabel.Location = new System.Drawing.Point(13, 13);
            this.typeLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.typeLabel.Name = "typeLabel";
            this.typeLabel.Size = new System.Drawing.Size(27, 13);
            this.typeLabel.TabIndex = 10;
            this.typeLabel.Text = "type";
            // 
            // typeTextbox
            // 
            this.typeTextbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.typeTextbox.Location = new System.Drawing.Point(132, 13);
            this.typeTextbox.Margin = new System.Windows.Forms.Padding(2);
            this.typeTextbox.Name = "typeTextbox";
            this.typeTextbox.ReadOnly = true;
            this.typeTextbox.Size = new System.Drawing.Size(289, 20);
            this.typeTextbox.TabIndex = 0;
            // 
            // line
            // 
            this.line.Location = new System.Drawing.Point(13, 145);
            this.line.Margin = new System.Windows.Forms.Padding(2);
            this.line.Name = "line";
            this.line.Padding = new System.Windows.Forms.Padding(2);
            this.line.Size = new System.Drawing.Size(408, 3);
            this.line.TabIndex = 0;
            this.line.TabStop = false;
            // 
            // errorConfigFile
            // 
            this.errorConfigFile.ContainerControl = this;
            // 
            // createButton
            // 
            this.createButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.createButton.AutoSize = true;
            this.createButton.Location = new System.Drawing.Point(351, 278);
            this.createButton.Margin = new System.Windows.Forms.Padding(2);
            this.createButton.Name = "createButton";
            this.createButton.Size = new System.Drawing.Size(70, 24);
            this.createButton.TabIndex = 18;
            this.createButton.Text = "create";
            this.createButton.UseVisualStyleBackColor = true;
            this.createButton.Click += new System.EventHandler(this.createButton_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Location = new System.Drawing.Point(13, 326);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox1.Size = new System.Drawing.Size(408, 3);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            // 
            // package
            // 
            this.package.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.package.BackColor = System.Drawing.SystemColors.Control;
            this.package.FormattingEnabled = true;
            this.package.Location = new System.Drawing.Point(132, 353);
            this.package.Name = "package";
            this.package.Size = new System.Drawing.Size(257, 21);
            this.package.TabIndex = 24;
            this.package.SelectedIndexChanged += new System.EventHandler(this.package_SelectedIndexChanged);
            // 
            // packageLabel
            // 
            this.packageLabel.AutoSize = true;
            this.packageLabel.Location = new System.Drawing.Point(13, 357);
            this.packageLabel.Name = "packageLabel";
            this.packageLabel.Size = new System.Drawing.Size(49, 13);
            this.packageLabel.TabIndex = 23;
            this.packageLabel.Text = "package";
            // 
            // errorPackage
            // 
            this.errorPackage.ContainerControl = this;
            // 
            // HPClientHWConfigActionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.package);
            this.Controls.Add(this.packageLabel);
            this.Controls.Add(this.createButton);
            this.Controls.Add(this.line);
            this.Controls.Add(this.typeTextbox);
            this.Controls.Add(this.typeLabel);
            this.Controls.Add(this.descriptionTextbox);
            this.Controls.Add(this.editButton);
            this.Controls.Add(this.configFileLabel);
            this.Controls.Add(this.configFileDropdown);
            this.Controls.Add(this.nameTextbox);
            this.Controls.Add(this.descriptionLabel);
            this.Controls.Add(this.configTypeLabel);
            this.Controls.Add(this.configType);
            this.Controls.Add(this.nameLabel);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MinimumSize = new System.Drawing.Size(284, 288);
            this.Name = "HPClientHWConfigActionControl";
            this.Size = new System.Drawing.Size(434, 418);
            this.Load += new System.EventHandler(this.HPClientHWConfigActionControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.errorConfigFile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorPackage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.Label descriptionLabel;
        private System.Windows.Forms.TextBox descriptionTextbox;
        private System.Windows.Forms.TextBox nameTextbox;
        private System.Windows.Forms.Button editButton;
        private System.Windows.Forms.ComboBox configFileDropdown;
        private System.Windows.Forms.Label configFileLabel;
        private System.Windows.Forms.ComboBox configType;
        private System.Windows.Forms.Label configTypeLabel;
        private System.Windows.Forms.Label typeLabel;
        private System.Windows.Forms.TextBox typeTextbox;
        private System.Windows.Forms.GroupBox line;
        private System.Windows.Forms.ErrorProvider errorConfigFile;
        private System.Windows.Forms.Button createButton;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox package;
        private System.Windows.Forms.Label packageLabel;
        private System.Windows.Forms.ErrorProvider errorPackage;


    }
}
