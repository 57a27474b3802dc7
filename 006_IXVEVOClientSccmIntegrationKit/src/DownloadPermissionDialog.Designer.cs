namespace IXVEVO.Client.SccmIntegrationKit
{
    partial class DownloadPermissionDialog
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DownloadPermissionDialog));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.labelPermission = new System.Windows.Forms.Label();
            this.checkBoxRememberSelection = new System.Windows.Forms.CheckBox();
            this.buttonYes = new System.Windows.Forms.Button();
            this.buttonNo = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.labelPermission, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxRememberSelection, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.buttonYes, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.buttonNo, 1, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // labelPermission
            // 
            resources.ApplyResources(this.labelPermission, "labelPermission");
            this.tableLayoutPanel1.SetColumnSpan(this.labelPermission, 2);
            this.labelPermission.Name = "labelPermission";
            // 
            // checkBoxRememberSelection
            // 
            resources.ApplyResources(this.checkBoxRememberSelection, "checkBoxRememberSelection");
            this.checkBoxRememberSelection.Name = "checkBoxRememberSelection";
            this.checkBoxRememberSelection.UseVisualStyleBackColor = true;
            // 
            // buttonYes
            // 
            resources.ApplyResources(this.buttonYes, "buttonYes");
            this.buttonYes.Name = "buttonYes";
            this.buttonYes.UseVisualStyleBackColor = true;
            this.buttonYes.Click += new System.EventHandler(this.buttonYes_Click);
            // 
            // buttonNo
            // 
            resources.ApplyResources(this.buttonNo, "buttonNo");
            this.buttonNo.Name = "buttonNo";
            this.buttonNo.UseVisualStyleBackColor = true;
            this.buttonNo.Click += new System.EventHandler(this.buttonNo_Click);
            // 
            // DownloadPermissionDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "DownloadPermissionDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label labelPermission;
        private System.Windows.Forms.CheckBox checkBoxRememberSelection;
        private System.Windows.Forms.Button buttonYes;
        private System.Windows.Forms.Button buttonNo;
    }
}
