namespace IXVEVO.Client.CommonControls
{
    public partial class DoubleListBox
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
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanelForDoubleListBox = new System.Windows.Forms.TableLayoutPanel();
            this.labelLeftList = new System.Windows.Forms.Label();
            this.labelRightList = new System.Windows.Forms.Label();
            this.listBoxLeft = new System.Windows.Forms.ListBox();
            this.listBoxRight = new System.Windows.Forms.ListBox();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonRemoveAll = new System.Windows.Forms.Button();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.buttonAddAll = new System.Windows.Forms.Button();
            this.tableLayoutPanelForDoubleListBox.SuspendLayout();
            this.SuspendLayout();
            //
            // tableLayoutPanelForDoubleListBox
            //
            this.tableLayoutPanelForDoubleListBox.ColumnCount = 3;
            this.tableLayoutPanelForDoubleListBox.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelForDoubleListBox.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelForDoubleListBox.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelForDoubleListBox.Controls.Add(this.labelLeftList, 0, 1);
            this.tableLayoutPanelForDoubleListBox.Controls.Add(this.labelRightList, 2, 1);
            this.tableLayoutPanelForDoubleListBox.Controls.Add(this.listBoxLeft, 0, 2);
            this.tableLayoutPanelForDoubleListBox.Controls.Add(this.listBoxRight, 2, 2);
            this.tableLayoutPanelForDoubleListBox.Controls.Add(this.buttonAdd, 1, 2);
            this.tableLayoutPanelForDoubleListBox.Controls.Add(this.buttonRemoveAll, 1, 6);
            this.tableLayoutPanelForDoubleListBox.Controls.Add(this.buttonRemove, 1, 5);
            this.tableLayoutPanelForDoubleListBox.Controls.Add(this.buttonAddAll, 1, 3);
            this.tableLayoutPanelForDoubleListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelForDoubleListBox.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelForDoubleListBox.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanelForDoubleListBox.Name = "tableLayoutPanelForDoubleListBox";
            this.tableLayoutPanelForDoubleListBox.RowCount = 7;
            this.tableLayoutPanelForDoubleListBox.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelForDoubleListBox.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelForDoubleListBox.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanelForDoubleListBox.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanelForDoubleListBox.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanelForDoubleListBox.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanelForDoubleListBox.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanelForDoubleListBox.Size = new System.Drawing.Size(1004, 252);
            this.tableLayoutPanelForDoubleListBox.TabIndex = 4;
            //
            // labelLeftList
            //
            this.labelLeftList.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelLeftList.AutoSize = true;
            this.labelLeftList.Location = new System.Drawing.Point(3, 0);
            this.labelLeftList.Name = "labelLeftList";
            this.labelLeftList.Size = new System.Drawing.Size(0, 17);
            this.labelLeftList.TabIndex = 33;
            //
            // labelRightList
            //
            this.labelRightList.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelRightList.AutoSize = true;
            this.labelRightList.Location = new System.Drawing.Point(529, 0);
            this.labelRightList.Name = "labelRightList";
            this.labelRightList.Size = new System.Drawing.Size(0, 17);
            this.labelRightList.TabIndex = 34;
            //
            // listBoxLeft
            //
            this.listBoxLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxLeft.FormattingEnabled = true;
            this.listBoxLeft.ItemHeight = 16;
            this.listBoxLeft.Location = new System.Drawing.Point(3, 19);
            this.listBoxLeft.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.listBoxLeft.Name = "listBoxLeft";
            this.tableLayoutPanelForDoubleListBox.SetRowSpan(this.listBoxLeft, 5);
            this.listBoxLeft.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBoxLeft.Size = new System.Drawing.Size(471, 231);
            this.listBoxLeft.Sorted = true;
            this.listBoxLeft.TabIndex = 0;
            this.listBoxLeft.DoubleClick += new System.EventHandler(this.listBoxLeft_DoubleClick);
            //
            // listBoxRight
            //
            this.listBoxRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxRight.FormattingEnabled = true;
            this.listBoxRight.ItemHeight = 16;
            this.listBoxRight.Location = new System.Drawing.Point(529, 19);
            this.listBoxRight.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.listBoxRight.Name = "listBoxRight";
            this.tableLayoutPanelForDoubleListBox.SetRowSpan(this.listBoxRight, 5);
            this.listBoxRight.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBoxRight.Size = new System.Drawing.Size(472, 231);
            this.listBoxRight.Sorted = true;
            this.listBoxRight.TabIndex = 5;
            this.listBoxRight.DoubleClick += new System.EventHandler(this.listBoxRight_DoubleClick);
            //
            // buttonAdd
            //
            this.buttonAdd.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.buttonAdd.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonAdd.Image = global::IXVEVO.Client.CommonControls.Properties.Resources.right;
            this.buttonAdd.Location = new System.Drawing.Point(480, 19);
            this.buttonAdd.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(43, 43);
            this.buttonAdd.TabIndex = 1;
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            //
            // buttonRemoveAll
            //
            this.buttonRemoveAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonRemoveAll.Image = global::IXVEVO.Client.CommonControls.Properties.Resources.double_left;
            this.buttonRemoveAll.Location = new System.Drawing.Point(480, 200);
            this.buttonRemoveAll.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.buttonRemoveAll.Name = "buttonRemoveAll";
            this.buttonRemoveAll.Size = new System.Drawing.Size(43, 43);
            this.buttonRemoveAll.TabIndex = 4;
            this.buttonRemoveAll.UseVisualStyleBackColor = true;
            this.buttonRemoveAll.Click += new System.EventHandler(this.buttonRemoveAll_Click);
            //
            // buttonRemove
            //
            this.buttonRemove.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.buttonRemove.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonRemove.Image = global::IXVEVO.Client.CommonControls.Properties.Resources.left;
            this.buttonRemove.Location = new System.Drawing.Point(480, 150);
            this.buttonRemove.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new System.Drawing.Size(43, 43);
            this.buttonRemove.TabIndex = 3;
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            //
            // buttonAddAll
            //
            this.buttonAddAll.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.buttonAddAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonAddAll.Image = global::IXVEVO.Client.CommonControls.Properties.Resources.double_right;
            this.buttonAddAll.Location = new System.Drawing.Point(480, 73);
            this.buttonAddAll.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.buttonAddAll.Name = "buttonAddAll";
            this.buttonAddAll.Size = new System.Drawing.Size(43, 43);
            this.buttonAddAll.TabIndex = 2;
            this.buttonAddAll.UseVisualStyleBackColor = true;
            this.buttonAddAll.Click += new System.EventHandler(this.buttonAddAll_Click);
            //
            // DoubleListBox
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanelForDoubleListBox);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "DoubleListBox";
            this.Size = new System.Drawing.Size(1004, 252);
            this.tableLayoutPanelForDoubleListBox.ResumeLayout(false);
            this.tableLayoutPanelForDoubleListBox.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelForDoubleListBox;
        private System.Windows.Forms.Label labelLeftList;
        private System.Windows.Forms.Label labelRightList;
        private System.Windows.Forms.ListBox listBoxLeft;
        private System.Windows.Forms.ListBox listBoxRight;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonRemoveAll;
        private System.Windows.Forms.Button buttonRemove;
        private System.Windows.Forms.Button buttonAddAll;
    }
}
