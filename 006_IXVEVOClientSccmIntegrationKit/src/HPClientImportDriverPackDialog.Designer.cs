namespace IXVEVO.Client.SccmIntegrationKit
{
    partial class HPClientImportDriverPackDialog
    {
        private System.ComponentModel.BackgroundWorker backgroundImport;
        private DriverPackImportProgressDialog driverPackImportProgressDialog;
        private System.Windows.Forms.OpenFileDialog openFileDialogSoftpaq;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HPClientImportDriverPackDialog));
            this.backgroundImport = new System.ComponentModel.BackgroundWorker();
            this.openFileDialogSoftpaq = new System.Windows.Forms.OpenFileDialog();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.textBoxPackagePath = new System.Windows.Forms.TextBox();
            this.buttonImport = new System.Windows.Forms.Button();
            this.labelInstructions = new System.Windows.Forms.Label();
            this.labelPathDescription = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // openFileDialogSoftpaq
            // 
            this.openFileDialogSoftpaq.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialogSoftpaq_FileOk);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.buttonBrowse, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.buttonClose, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.textBoxPackagePath, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.buttonImport, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.labelInstructions, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelPathDescription, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // buttonBrowse
            // 
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.button3_Click);
            // 
            // textBoxPackagePath
            // 
            resources.ApplyResources(this.textBoxPackagePath, "textBoxPackagePath");
            this.textBoxPackagePath.Name = "textBoxPackagePath";
            // 
            // buttonImport
            // 
            resources.ApplyResources(this.buttonImport, "buttonImport");
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.UseVisualStyleBackColor = true;
            this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
            // 
            // labelInstructions
            // 
            resources.ApplyResources(this.labelInstructions, "labelInstructions");
            this.tableLayoutPanel1.SetColumnSpan(this.labelInstructions, 2);
            this.labelInstructions.Name = "labelInstructions";
            // 
            // labelPathDescription
            // 
            resources.ApplyResources(this.labelPathDescription, "labelPathDescription");
            this.labelPathDescription.Name = "labelPathDescription";
            // 
            // HPClientImportDriverPackDialog
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "HPClientImportDriverPackDialog";
            this.ShowInTaskbar = true;
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.TextBox textBoxPackagePath;
        private System.Windows.Forms.Button buttonImport;
        private System.Windows.Forms.Label labelInstructions;
        private System.Windows.Forms.Label labelPathDescription;

    }
}
