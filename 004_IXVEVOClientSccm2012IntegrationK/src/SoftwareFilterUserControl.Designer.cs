namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    partial class SoftwareFilterUserControl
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
            this.tableLayoutSoftwareFilter = new System.Windows.Forms.TableLayoutPanel();
            this.buttonSearch = new System.Windows.Forms.Button();
            this.checkBoxSelectDeselect = new System.Windows.Forms.CheckBox();
            this.checkBoxBiosFw = new System.Windows.Forms.CheckBox();
            this.checkBoxRequiredSoftware = new System.Windows.Forms.CheckBox();
            this.tableLayoutSoftwareFilter.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutSoftwareFilter
            // 
            this.tableLayoutSoftwareFilter.ColumnCount = 4;
            this.tableLayoutSoftwareFilter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutSoftwareFilter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutSoftwareFilter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutSoftwareFilter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutSoftwareFilter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutSoftwareFilter.Controls.Add(this.buttonSearch, 3, 0);
            this.tableLayoutSoftwareFilter.Controls.Add(this.checkBoxSelectDeselect, 2, 0);
            this.tableLayoutSoftwareFilter.Controls.Add(this.checkBoxBiosFw, 1, 0);
            this.tableLayoutSoftwareFilter.Controls.Add(this.checkBoxRequiredSoftware, 0, 0);
            this.tableLayoutSoftwareFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutSoftwareFilter.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutSoftwareFilter.Name = "tableLayoutSoftwareFilter";
            this.tableLayoutSoftwareFilter.RowCount = 1;
            this.tableLayoutSoftwareFilter.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutSoftwareFilter.Size = new System.Drawing.Size(798, 68);
            this.tableLayoutSoftwareFilter.TabIndex = 0;
            // 
            // buttonSearch
            // 
            this.buttonSearch.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.buttonSearch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonSearch.Image = global::IXVEVO.Client.Sccm2012.IntegrationKit.Properties.Resources.Search;
            this.buttonSearch.Location = new System.Drawing.Point(597, 18);
            this.buttonSearch.Margin = new System.Windows.Forms.Padding(0);
            this.buttonSearch.Name = "buttonSearch";
            this.buttonSearch.Size = new System.Drawing.Size(49, 31);
            this.buttonSearch.TabIndex = 15;
            this.buttonSearch.UseVisualStyleBackColor = true;
            // 
            // checkBoxSelectDeselect
            // 
            this.checkBoxSelectDeselect.AutoSize = true;
            this.checkBoxSelectDeselect.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBoxSelectDeselect.Location = new System.Drawing.Point(401, 3);
            this.checkBoxSelectDeselect.Name = "checkBoxSelectDeselect";
            this.checkBoxSelectDeselect.Size = new System.Drawing.Size(193, 62);
            this.checkBoxSelectDeselect.TabIndex = 3;
            this.checkBoxSelectDeselect.Text = "Select/Deselect all";
            this.checkBoxSelectDeselect.UseVisualStyleBackColor = true;
            // 
            // checkBoxBiosFw
            // 
            this.checkBoxBiosFw.AutoSize = true;
            this.checkBoxBiosFw.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBoxBiosFw.Location = new System.Drawing.Point(202, 3);
            this.checkBoxBiosFw.Name = "checkBoxBiosFw";
            this.checkBoxBiosFw.Size = new System.Drawing.Size(193, 62);
            this.checkBoxBiosFw.TabIndex = 1;
            this.checkBoxBiosFw.Text = "Bios/Fw";
            this.checkBoxBiosFw.UseVisualStyleBackColor = true;
            // 
            // checkBoxRequiredSoftware
            // 
            this.checkBoxRequiredSoftware.AutoSize = true;
            this.checkBoxRequiredSoftware.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBoxRequiredSoftware.Location = new System.Drawing.Point(3, 3);
            this.checkBoxRequiredSoftware.Name = "checkBoxRequiredSoftware";
            this.checkBoxRequiredSoftware.Size = new System.Drawing.Size(193, 62);
            this.checkBoxRequiredSoftware.TabIndex = 0;
            this.checkBoxRequiredSoftware.Text = "Required Software";
            this.checkBoxRequiredSoftware.UseVisualStyleBackColor = true;
            // 
            // SoftwareFilterUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutSoftwareFilter);
            this.Name = "SoftwareFilterUserControl";
            this.Size = new System.Drawing.Size(798, 68);
            this.Load += new System.EventHandler(this.SoftwareFilterUserControl_Load);
            this.tableLayoutSoftwareFilter.ResumeLayout(false);
            this.tableLayoutSoftwareFilter.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutSoftwareFilter;
        private System.Windows.Forms.CheckBox checkBoxSelectDeselect;
        private System.Windows.Forms.CheckBox checkBoxBiosFw;
        private System.Windows.Forms.CheckBox checkBoxRequiredSoftware;
        private System.Windows.Forms.Button buttonSearch;
    }
}
