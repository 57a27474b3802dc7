namespace IXVEVO.Client.SccmIntegrationKit
{
    using System.Windows.Forms;

    partial class DebugPackageInstall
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxDebugOutput = new System.Windows.Forms.TextBox();
            this.buttonLocal = new System.Windows.Forms.Button();
            this.buttonExpectedName = new System.Windows.Forms.Button();
            this.textBoxSourceDir = new System.Windows.Forms.TextBox();
            this.buttonIsInstalled = new System.Windows.Forms.Button();
            this.buttonLatestVersion = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonExpectedFilesPresent = new System.Windows.Forms.Button();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.buttonInstallPackage = new System.Windows.Forms.Button();
            this.buttonLoadCVAData = new System.Windows.Forms.Button();
            this.buttonPkgList = new System.Windows.Forms.Button();
            this.buttonDownload = new System.Windows.Forms.Button();
            this.textBoxSoftpaqId = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textBoxDebugOutput
            // 
            this.textBoxDebugOutput.Location = new System.Drawing.Point(38, 153);
            this.textBoxDebugOutput.Multiline = true;
            this.textBoxDebugOutput.Name = "textBoxDebugOutput";
            this.textBoxDebugOutput.ReadOnly = true;
            this.textBoxDebugOutput.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxDebugOutput.Size = new System.Drawing.Size(576, 155);
            this.textBoxDebugOutput.TabIndex = 0;
            // 
            // buttonLocal
            // 
            this.buttonLocal.Location = new System.Drawing.Point(326, 13);
            this.buttonLocal.Name = "buttonLocal";
            this.buttonLocal.Size = new System.Drawing.Size(143, 23);
            this.buttonLocal.TabIndex = 1;
            this.buttonLocal.Text = "Use local source files";
            this.buttonLocal.UseVisualStyleBackColor = true;
            this.buttonLocal.Click += new System.EventHandler(this.buttonLocal_Click);
            // 
            // buttonExpectedName
            // 
            this.buttonExpectedName.Location = new System.Drawing.Point(301, 54);
            this.buttonExpectedName.Name = "buttonExpectedName";
            this.buttonExpectedName.Size = new System.Drawing.Size(168, 23);
            this.buttonExpectedName.TabIndex = 2;
            this.buttonExpectedName.Text = "Use expected package name";
            this.buttonExpectedName.UseVisualStyleBackColor = true;
            this.buttonExpectedName.Click += new System.EventHandler(this.buttonExpectedName_Click);
            // 
            // textBoxSourceDir
            // 
            this.textBoxSourceDir.Location = new System.Drawing.Point(201, 83);
            this.textBoxSourceDir.Name = "textBoxSourceDir";
            this.textBoxSourceDir.Size = new System.Drawing.Size(268, 23);
            this.textBoxSourceDir.TabIndex = 3;
            // 
            // buttonIsInstalled
            // 
            this.buttonIsInstalled.Location = new System.Drawing.Point(494, 12);
            this.buttonIsInstalled.Name = "buttonIsInstalled";
            this.buttonIsInstalled.Size = new System.Drawing.Size(75, 23);
            this.buttonIsInstalled.TabIndex = 4;
            this.buttonIsInstalled.Text = "Is installed?";
            this.buttonIsInstalled.UseVisualStyleBackColor = true;
            this.buttonIsInstalled.Click += new System.EventHandler(this.buttonIsInstalled_Click);
            // 
            // buttonLatestVersion
            // 
            this.buttonLatestVersion.Location = new System.Drawing.Point(494, 54);
            this.buttonLatestVersion.Name = "buttonLatestVersion";
            this.buttonLatestVersion.Size = new System.Drawing.Size(164, 23);
            this.buttonLatestVersion.TabIndex = 5;
            this.buttonLatestVersion.Text = "Is installed latest version?";
            this.buttonLatestVersion.UseVisualStyleBackColor = true;
            this.buttonLatestVersion.Click += new System.EventHandler(this.buttonLatestVersion_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(38, 83);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(112, 15);
            this.label1.TabIndex = 6;
            this.label1.Text = "Local source file dir:";
            // 
            // buttonExpectedFilesPresent
            // 
            this.buttonExpectedFilesPresent.Location = new System.Drawing.Point(301, 124);
            this.buttonExpectedFilesPresent.Name = "buttonExpectedFilesPresent";
            this.buttonExpectedFilesPresent.Size = new System.Drawing.Size(158, 23);
            this.buttonExpectedFilesPresent.TabIndex = 7;
            this.buttonExpectedFilesPresent.Text = "Expected Files Present";
            this.buttonExpectedFilesPresent.UseVisualStyleBackColor = true;
            this.buttonExpectedFilesPresent.Click += new System.EventHandler(this.buttonExpectedFiles_Click);
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.ItemHeight = 15;
            this.listBox1.Items.AddRange(new object[] {
            "Local Source Copy",
            "Latest version on server"});
            this.listBox1.Location = new System.Drawing.Point(485, 97);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(173, 49);
            this.listBox1.TabIndex = 8;
            // 
            // buttonInstallPackage
            // 
            this.buttonInstallPackage.Location = new System.Drawing.Point(51, 124);
            this.buttonInstallPackage.Name = "buttonInstallPackage";
            this.buttonInstallPackage.Size = new System.Drawing.Size(128, 23);
            this.buttonInstallPackage.TabIndex = 9;
            this.buttonInstallPackage.Text = "Install Package";
            this.buttonInstallPackage.UseVisualStyleBackColor = true;
            this.buttonInstallPackage.Click += new System.EventHandler(this.buttonInstallPackage_Click);
            // 
            // buttonLoadCVAData
            // 
            this.buttonLoadCVAData.Location = new System.Drawing.Point(41, 13);
            this.buttonLoadCVAData.Name = "buttonLoadCVAData";
            this.buttonLoadCVAData.Size = new System.Drawing.Size(126, 23);
            this.buttonLoadCVAData.TabIndex = 10;
            this.buttonLoadCVAData.Text = "LoadCVAData";
            this.buttonLoadCVAData.UseVisualStyleBackColor = true;
            this.buttonLoadCVAData.Click += new System.EventHandler(this.buttonLoadCVAData_Click);
            // 
            // buttonPkgList
            // 
            this.buttonPkgList.Location = new System.Drawing.Point(38, 54);
            this.buttonPkgList.Name = "buttonPkgList";
            this.buttonPkgList.Size = new System.Drawing.Size(112, 23);
            this.buttonPkgList.TabIndex = 11;
            this.buttonPkgList.Text = "SMS_Package List";
            this.buttonPkgList.UseVisualStyleBackColor = true;
            this.buttonPkgList.Click += new System.EventHandler(this.buttonPkgList_Click);
            // 
            // buttonDownload
            // 
            this.buttonDownload.Location = new System.Drawing.Point(371, 340);
            this.buttonDownload.Name = "buttonDownload";
            this.buttonDownload.Size = new System.Drawing.Size(111, 23);
            this.buttonDownload.TabIndex = 12;
            this.buttonDownload.Text = "Download CVA";
            this.buttonDownload.UseVisualStyleBackColor = true;
            this.buttonDownload.Click += new System.EventHandler(this.buttonDownload_Click);
            // 
            // textBoxSoftpaqId
            // 
            this.textBoxSoftpaqId.Location = new System.Drawing.Point(120, 340);
            this.textBoxSoftpaqId.Name = "textBoxSoftpaqId";
            this.textBoxSoftpaqId.Size = new System.Drawing.Size(235, 23);
            this.textBoxSoftpaqId.TabIndex = 13;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(38, 340);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(61, 15);
            this.label2.TabIndex = 14;
            this.label2.Text = "Softpaq Id";
            // 
            // DebugPackageInstall
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(670, 384);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxSoftpaqId);
            this.Controls.Add(this.buttonDownload);
            this.Controls.Add(this.buttonPkgList);
            this.Controls.Add(this.buttonLoadCVAData);
            this.Controls.Add(this.buttonInstallPackage);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.buttonExpectedFilesPresent);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonLatestVersion);
            this.Controls.Add(this.buttonIsInstalled);
            this.Controls.Add(this.textBoxSourceDir);
            this.Controls.Add(this.buttonExpectedName);
            this.Controls.Add(this.buttonLocal);
            this.Controls.Add(this.textBoxDebugOutput);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Name = "DebugPackageInstall";
            this.Text = "DebugPackageInstall";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private TextBox textBoxDebugOutput;
        private Button buttonLocal;
        private Button buttonExpectedName;
        private TextBox textBoxSourceDir;
        private Button buttonIsInstalled;
        private Button buttonLatestVersion;
        private Label label1;
        private Button buttonExpectedFilesPresent;
        private ListBox listBox1;
        private Button buttonInstallPackage;
        private Button buttonLoadCVAData;
        private Button buttonPkgList;
        private Button buttonDownload;
        private TextBox textBoxSoftpaqId;
        private Label label2;
    }
}
