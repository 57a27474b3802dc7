namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    partial class ProductUserControl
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
            this.tableLayoutPanelProduct = new System.Windows.Forms.TableLayoutPanel();
            this.pictureBoxPlatform = new System.Windows.Forms.PictureBox();
            this.labelOS = new System.Windows.Forms.Label();
            this.comboBoxOS = new System.Windows.Forms.ComboBox();
            this.labelProductName = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanelDriverPack = new System.Windows.Forms.TableLayoutPanel();
            this.listViewDriverPack = new System.Windows.Forms.ListView();
            this.labelSelectedDriverPacks = new System.Windows.Forms.Label();
            this.checkBoxCreateDPasSP = new System.Windows.Forms.CheckBox();
            this.labelImportOption = new System.Windows.Forms.Label();
            this.BackgroundWorkerOSlist = new System.ComponentModel.BackgroundWorker();
            this.BackgroundWorkerPlatformList = new System.ComponentModel.BackgroundWorker();
            this.errorProviderOS = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProviderProduct = new System.Windows.Forms.ErrorProvider(this.components);
            this.progressLabelProduct = new IXVEVO.Client.CommonControls.ProgressLabel();
            this.stringFilterProductName = new IXVEVO.Client.CommonControls.StringFilter();
            this.doubleListBoxProduct = new IXVEVO.Client.CommonControls.DoubleListBox();
            this.tableLayoutPanelProduct.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPlatform)).BeginInit();
            this.tableLayoutPanelDriverPack.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderOS)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderProduct)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanelProduct
            // 
            this.tableLayoutPanelProduct.ColumnCount = 3;
            this.tableLayoutPanelProduct.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelProduct.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelProduct.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelProduct.Controls.Add(this.progressLabelProduct, 0, 0);
            this.tableLayoutPanelProduct.Controls.Add(this.pictureBoxPlatform, 2, 0);
            this.tableLayoutPanelProduct.Controls.Add(this.labelOS, 0, 2);
            this.tableLayoutPanelProduct.Controls.Add(this.comboBoxOS, 1, 2);
            this.tableLayoutPanelProduct.Controls.Add(this.labelProductName, 0, 3);
            this.tableLayoutPanelProduct.Controls.Add(this.stringFilterProductName, 1, 3);
            this.tableLayoutPanelProduct.Controls.Add(this.groupBox1, 0, 4);
            this.tableLayoutPanelProduct.Controls.Add(this.doubleListBoxProduct, 0, 5);
            this.tableLayoutPanelProduct.Controls.Add(this.tableLayoutPanelDriverPack, 0, 6);
            this.tableLayoutPanelProduct.Controls.Add(this.checkBoxCreateDPasSP, 1, 7);
            this.tableLayoutPanelProduct.Controls.Add(this.labelImportOption, 0, 7);
            this.tableLayoutPanelProduct.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelProduct.Name = "tableLayoutPanelProduct";
            this.tableLayoutPanelProduct.RowCount = 8;
            this.tableLayoutPanelProduct.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelProduct.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelProduct.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelProduct.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelProduct.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.tableLayoutPanelProduct.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelProduct.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelProduct.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelProduct.Size = new System.Drawing.Size(764, 545);
            this.tableLayoutPanelProduct.TabIndex = 2;
            // 
            // pictureBoxPlatform
            // 
            this.pictureBoxPlatform.ErrorImage = global::IXVEVO.Client.Sccm2012.IntegrationKit.Properties.Resources.Platforms;
            this.pictureBoxPlatform.Image = global::IXVEVO.Client.Sccm2012.IntegrationKit.Properties.Resources.Platforms;
            this.pictureBoxPlatform.Location = new System.Drawing.Point(573, 3);
            this.pictureBoxPlatform.Name = "pictureBoxPlatform";
            this.pictureBoxPlatform.Size = new System.Drawing.Size(150, 57);
            this.pictureBoxPlatform.TabIndex = 8;
            this.pictureBoxPlatform.TabStop = false;
            // 
            // labelOS
            // 
            this.labelOS.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelOS.AutoSize = true;
            this.labelOS.Location = new System.Drawing.Point(3, 70);
            this.labelOS.Name = "labelOS";
            this.labelOS.Size = new System.Drawing.Size(89, 13);
            this.labelOS.TabIndex = 0;
            this.labelOS.Text = "operating system:";
            // 
            // comboBoxOS
            // 
            this.comboBoxOS.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.comboBoxOS.FormattingEnabled = true;
            this.comboBoxOS.Location = new System.Drawing.Point(98, 66);
            this.comboBoxOS.Name = "comboBoxOS";
            this.comboBoxOS.Size = new System.Drawing.Size(338, 21);
            this.comboBoxOS.TabIndex = 0;
            this.comboBoxOS.SelectedIndexChanged += new System.EventHandler(this.ComboBoxOS_SelectedIndexChanged);
            // 
            // labelProductName
            // 
            this.labelProductName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelProductName.AutoSize = true;
            this.labelProductName.Location = new System.Drawing.Point(3, 100);
            this.labelProductName.Name = "labelProductName";
            this.labelProductName.Size = new System.Drawing.Size(75, 13);
            this.labelProductName.TabIndex = 2;
            this.labelProductName.Text = "product name:";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanelProduct.SetColumnSpan(this.groupBox1, 3);
            this.groupBox1.Location = new System.Drawing.Point(2, 126);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.groupBox1.Size = new System.Drawing.Size(787, 1);
            this.groupBox1.TabIndex = 13;
            this.groupBox1.TabStop = false;
            // 
            // tableLayoutPanelDriverPack
            // 
            this.tableLayoutPanelDriverPack.ColumnCount = 2;
            this.tableLayoutPanelProduct.SetColumnSpan(this.tableLayoutPanelDriverPack, 3);
            this.tableLayoutPanelDriverPack.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelDriverPack.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelDriverPack.Controls.Add(this.listViewDriverPack, 0, 1);
            this.tableLayoutPanelDriverPack.Controls.Add(this.labelSelectedDriverPacks, 0, 0);
            this.tableLayoutPanelDriverPack.Location = new System.Drawing.Point(3, 432);
            this.tableLayoutPanelDriverPack.Name = "tableLayoutPanelDriverPack";
            this.tableLayoutPanelDriverPack.RowCount = 2;
            this.tableLayoutPanelDriverPack.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDriverPack.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelDriverPack.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelDriverPack.Size = new System.Drawing.Size(758, 80);
            this.tableLayoutPanelDriverPack.TabIndex = 14;
            this.tableLayoutPanelDriverPack.Visible = false;
            // 
            // listViewDriverPack
            // 
            this.listViewDriverPack.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.tableLayoutPanelDriverPack.SetColumnSpan(this.listViewDriverPack, 2);
            this.listViewDriverPack.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewDriverPack.Enabled = false;
            this.listViewDriverPack.HotTracking = true;
            this.listViewDriverPack.HoverSelection = true;
            this.listViewDriverPack.Location = new System.Drawing.Point(2, 19);
            this.listViewDriverPack.Margin = new System.Windows.Forms.Padding(2);
            this.listViewDriverPack.Name = "listViewDriverPack";
            this.listViewDriverPack.Size = new System.Drawing.Size(754, 59);
            this.listViewDriverPack.TabIndex = 37;
            this.listViewDriverPack.UseCompatibleStateImageBehavior = false;
            this.listViewDriverPack.View = System.Windows.Forms.View.Details;
            // 
            // labelSelectedDriverPacks
            // 
            this.labelSelectedDriverPacks.AutoSize = true;
            this.labelSelectedDriverPacks.Location = new System.Drawing.Point(2, 2);
            this.labelSelectedDriverPacks.Margin = new System.Windows.Forms.Padding(2);
            this.labelSelectedDriverPacks.Name = "labelSelectedDriverPacks";
            this.labelSelectedDriverPacks.Size = new System.Drawing.Size(111, 13);
            this.labelSelectedDriverPacks.TabIndex = 36;
            this.labelSelectedDriverPacks.Text = "Available driver packs";
            // 
            // checkBoxCreateDPasSP
            // 
            this.checkBoxCreateDPasSP.Location = new System.Drawing.Point(98, 520);
            this.checkBoxCreateDPasSP.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
            this.checkBoxCreateDPasSP.Name = "checkBoxCreateDPasSP";
            this.checkBoxCreateDPasSP.Size = new System.Drawing.Size(240, 21);
            this.checkBoxCreateDPasSP.TabIndex = 16;
            this.checkBoxCreateDPasSP.Text = "Create Driver Paq as Soft Paq";
            // 
            // labelImportOption
            // 
            this.labelImportOption.AutoSize = true;
            this.labelImportOption.Location = new System.Drawing.Point(3, 520);
            this.labelImportOption.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
            this.labelImportOption.Name = "labelImportOption";
            this.labelImportOption.Size = new System.Drawing.Size(76, 13);
            this.labelImportOption.TabIndex = 15;
            this.labelImportOption.Text = "Import options:";
            // 
            // BackgroundWorkerOSlist
            // 
            this.BackgroundWorkerOSlist.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackgroundWorkerOSlist_DoWork);
            this.BackgroundWorkerOSlist.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BackgroundWorkerOSlist_WorkCompleted);
            // 
            // BackgroundWorkerPlatformList
            // 
            this.BackgroundWorkerPlatformList.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackgroundWorkerPlatformList_DoWork);
            this.BackgroundWorkerPlatformList.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BackgroundWorkerPlatformList_WorkCompleted);
            // 
            // errorProviderOS
            // 
            this.errorProviderOS.ContainerControl = this;
            // 
            // errorProviderProduct
            // 
            this.errorProviderProduct.ContainerControl = this;
            // 
            // progressLabelProduct
            // 
            this.tableLayoutPanelProduct.SetColumnSpan(this.progressLabelProduct, 2);
            this.progressLabelProduct.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.progressLabelProduct.ForeColor = System.Drawing.SystemColors.Highlight;
            this.progressLabelProduct.Location = new System.Drawing.Point(0, 0);
            this.progressLabelProduct.Margin = new System.Windows.Forms.Padding(0);
            this.progressLabelProduct.Name = "progressLabelProduct";
            this.progressLabelProduct.ShowSpinner = false;
            this.progressLabelProduct.Size = new System.Drawing.Size(570, 51);
            this.progressLabelProduct.TabIndex = 10;
            // 
            // stringFilterProductName
            // 
            this.stringFilterProductName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tableLayoutPanelProduct.SetColumnSpan(this.stringFilterProductName, 2);
            this.stringFilterProductName.Location = new System.Drawing.Point(99, 94);
            this.stringFilterProductName.Margin = new System.Windows.Forms.Padding(4);
            this.stringFilterProductName.Name = "stringFilterProductName";
            this.stringFilterProductName.PromptText = "";
            this.stringFilterProductName.Size = new System.Drawing.Size(415, 25);
            this.stringFilterProductName.TabIndex = 1;
            // 
            // doubleListBoxProduct
            // 
            this.doubleListBoxProduct.ButtonAddAllVisibility = false;
            this.doubleListBoxProduct.ButtonAddVisibility = false;
            this.doubleListBoxProduct.ButtonRemoveAllVisibility = false;
            this.doubleListBoxProduct.ButtonRemoveVisibility = false;
            this.tableLayoutPanelProduct.SetColumnSpan(this.doubleListBoxProduct, 3);
            this.doubleListBoxProduct.LeftBoxDescription = "available products:";
            this.doubleListBoxProduct.LeftFilter = "";
            this.doubleListBoxProduct.Location = new System.Drawing.Point(4, 143);
            this.doubleListBoxProduct.Margin = new System.Windows.Forms.Padding(4);
            this.doubleListBoxProduct.Name = "doubleListBoxProduct";
            this.doubleListBoxProduct.PromptValue = null;
            this.doubleListBoxProduct.RightBoxDescription = "selected products:";
            this.doubleListBoxProduct.Size = new System.Drawing.Size(713, 282);
            this.doubleListBoxProduct.TabIndex = 2;
            // 
            // ProductUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanelProduct);
            this.Name = "ProductUserControl";
            this.Size = new System.Drawing.Size(764, 545);
            this.Load += new System.EventHandler(this.OnLoad);
            this.tableLayoutPanelProduct.ResumeLayout(false);
            this.tableLayoutPanelProduct.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPlatform)).EndInit();
            this.tableLayoutPanelDriverPack.ResumeLayout(false);
            this.tableLayoutPanelDriverPack.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderOS)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderProduct)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelProduct;
        private System.Windows.Forms.Label labelOS;
        private System.Windows.Forms.ComboBox comboBoxOS;
        private System.Windows.Forms.Label labelProductName;
        private IXVEVO.Client.CommonControls.ProgressLabel progressLabelProduct;
        private IXVEVO.Client.CommonControls.StringFilter stringFilterProductName;
        private IXVEVO.Client.CommonControls.DoubleListBox doubleListBoxProduct;
        private System.Windows.Forms.PictureBox pictureBoxPlatform;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.ComponentModel.BackgroundWorker BackgroundWorkerOSlist;
        private System.ComponentModel.BackgroundWorker BackgroundWorkerPlatformList;
        private System.Windows.Forms.ErrorProvider errorProviderOS;
        private System.Windows.Forms.ErrorProvider errorProviderProduct;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelDriverPack;
        private System.Windows.Forms.ListView listViewDriverPack;
        private System.Windows.Forms.Label labelSelectedDriverPacks;
        private System.Windows.Forms.Label labelImportOption;
        private System.Windows.Forms.CheckBox checkBoxCreateDPasSP;
    }
}
