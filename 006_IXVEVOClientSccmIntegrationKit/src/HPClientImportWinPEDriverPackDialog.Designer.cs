namespace IXVEVO.Client.SccmIntegrationKit {
    partial class HPClientImportWinPEDriverPackDialog {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HPClientImportWinPEDriverPackDialog));
            this.labelAddDriverInstruction = new System.Windows.Forms.Label();
            this.labelSelectSoftpaq = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.checkedListBoxBootImage = new System.Windows.Forms.CheckedListBox();
            this.buttonCreate = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.textBoxPathWinPEDriver = new System.Windows.Forms.TextBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.openDriverSoftpaqDialog = new System.Windows.Forms.OpenFileDialog();
            this.backgroundWorkerAddPEDriver = new System.ComponentModel.BackgroundWorker();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelAddDriverInstruction
            // 
            resources.ApplyResources(this.labelAddDriverInstruction, "labelAddDriverInstruction");
            this.tableLayoutPanel1.SetColumnSpan(this.labelAddDriverInstruction, 2);
            this.labelAddDriverInstruction.Name = "labelAddDriverInstruction";
            // 
            // labelSelectSoftpaq
            // 
            resources.ApplyResources(this.labelSelectSoftpaq, "labelSelectSoftpaq");
            this.labelSelectSoftpaq.Name = "labelSelectSoftpaq";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.labelAddDriverInstruction, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.checkedListBoxBootImage, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.buttonCreate, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.buttonClose, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this.labelSelectSoftpaq, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.textBoxPathWinPEDriver, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.buttonBrowse, 2, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // checkedListBoxBootImage
            // 
            this.checkedListBoxBootImage.CheckOnClick = true;
            this.checkedListBoxBootImage.FormattingEnabled = true;
            resources.ApplyResources(this.checkedListBoxBootImage, "checkedListBoxBootImage");
            this.checkedListBoxBootImage.Name = "checkedListBoxBootImage";
            this.checkedListBoxBootImage.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnItemCheck_checkedListBoxBootImage);
            // 
            // buttonCreate
            // 
            resources.ApplyResources(this.buttonCreate, "buttonCreate");
            this.buttonCreate.Name = "buttonCreate";
            this.buttonCreate.UseVisualStyleBackColor = true;
            this.buttonCreate.Click += new System.EventHandler(this.OnClickButtonCreate);
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.OnClick_ButtonClose);
            // 
            // textBoxPathWinPEDriver
            // 
            resources.ApplyResources(this.textBoxPathWinPEDriver, "textBoxPathWinPEDriver");
            this.textBoxPathWinPEDriver.Name = "textBoxPathWinPEDriver";
            this.textBoxPathWinPEDriver.TextChanged += new System.EventHandler(this.OnTextChanged_textBoxPathWinPEDriver);
            // 
            // buttonBrowse
            // 
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.OnClickButtonBrowse);
            // 
            // openDriverSoftpaqDialog
            // 
            this.openDriverSoftpaqDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.OnFileOk_OpenDriverSoftpaqDialog);
            // 
            // backgroundWorkerAddPEDriver
            // 
            this.backgroundWorkerAddPEDriver.WorkerReportsProgress = true;
            this.backgroundWorkerAddPEDriver.DoWork += new System.ComponentModel.DoWorkEventHandler(this.OnDoWork_backgroundWorkerAddPEDriver);
            this.backgroundWorkerAddPEDriver.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.OnRunWorkerCompleted_backgroundWorkerAddPEDriver);
            // 
            // HPClientImportWinPEDriverPackDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "HPClientImportWinPEDriverPackDialog";
            this.ShowInTaskbar = true;
            this.Load += new System.EventHandler(this.OnLoadDialog);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Label labelAddDriverInstruction;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label labelSelectSoftpaq;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.TextBox textBoxPathWinPEDriver;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckedListBox checkedListBoxBootImage;
        private System.Windows.Forms.Button buttonCreate;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.OpenFileDialog openDriverSoftpaqDialog;
        private System.ComponentModel.BackgroundWorker backgroundWorkerAddPEDriver;
    }
}
