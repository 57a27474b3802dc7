namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    partial class SearchUpdateDialog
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

        private void InitializeComponent()
        {
            this.labelKeyword = new System.Windows.Forms.Label();
            this.checkedListBoxResult = new System.Windows.Forms.CheckedListBox();
            this.labelStatus = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.checkBoxSelectAll = new System.Windows.Forms.CheckBox();
            this.stringFilterKeyword = new IXVEVO.Client.CommonControls.StringFilter();
            this.SuspendLayout();
            // 
            // labelKeyword
            // 
            this.labelKeyword.AutoSize = true;
            this.labelKeyword.Location = new System.Drawing.Point(18, 34);
            this.labelKeyword.Name = "labelKeyword";
            this.labelKeyword.Size = new System.Drawing.Size(60, 17);
            this.labelKeyword.TabIndex = 0;
            this.labelKeyword.Text = "keyword";
            // 
            // checkedListBoxResult
            // 
            this.checkedListBoxResult.CheckOnClick = true;
            this.checkedListBoxResult.FormattingEnabled = true;
            this.checkedListBoxResult.HorizontalScrollbar = true;
            this.checkedListBoxResult.Location = new System.Drawing.Point(21, 82);
            this.checkedListBoxResult.Name = "checkedListBoxResult";
            this.checkedListBoxResult.Size = new System.Drawing.Size(740, 208);
            this.checkedListBoxResult.TabIndex = 2;
            this.checkedListBoxResult.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxResult_ItemCheck);
            // 
            // labelStatus
            // 
            this.labelStatus.AutoSize = true;
            this.labelStatus.Location = new System.Drawing.Point(21, 350);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(0, 17);
            this.labelStatus.TabIndex = 3;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(576, 341);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(89, 34);
            this.buttonOK.TabIndex = 4;
            this.buttonOK.Text = "ok";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(672, 341);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(89, 34);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // checkBoxSelectAll
            // 
            this.checkBoxSelectAll.AutoSize = true;
            this.checkBoxSelectAll.Location = new System.Drawing.Point(21, 297);
            this.checkBoxSelectAll.Name = "checkBoxSelectAll";
            this.checkBoxSelectAll.Size = new System.Drawing.Size(85, 21);
            this.checkBoxSelectAll.TabIndex = 3;
            this.checkBoxSelectAll.Text = "select all";
            this.checkBoxSelectAll.UseVisualStyleBackColor = true;
            this.checkBoxSelectAll.Click += new System.EventHandler(this.checkBoxSelectAll_Click);
            // 
            // stringFilterKeyword
            // 
            this.stringFilterKeyword.Location = new System.Drawing.Point(90, 27);
            this.stringFilterKeyword.Margin = new System.Windows.Forms.Padding(4);
            this.stringFilterKeyword.Name = "stringFilterKeyword";
            this.stringFilterKeyword.PromptText = "";
            this.stringFilterKeyword.Size = new System.Drawing.Size(671, 30);
            this.stringFilterKeyword.TabIndex = 1;
            // 
            // SearchUpdateDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(782, 392);
            this.Controls.Add(this.checkBoxSelectAll);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.checkedListBoxResult);
            this.Controls.Add(this.stringFilterKeyword);
            this.Controls.Add(this.labelKeyword);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SearchUpdateDialog";
            this.Text = "find drivers";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelKeyword;
        private IXVEVO.Client.CommonControls.StringFilter stringFilterKeyword;
        private System.Windows.Forms.CheckedListBox checkedListBoxResult;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.CheckBox checkBoxSelectAll;
    }
}
