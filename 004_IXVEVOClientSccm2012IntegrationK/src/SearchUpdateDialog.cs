/*
 * Lets the user filter a CheckedListBox supplied by the caller by keyword and change the check
 * marks on the matching items. SetUpdateList stores the caller's list and fills
 * checkedListBoxResult with its matching items and their check states, and each applied filter
 * rebuilds that view the same way. On OK, the view's check states are written back into the
 * caller's list by matching items, so GetUpdatedList returns the same list, changed in place. The
 * select-all box and the per-item handler keep each other in step through the inCheckAll flag.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    public partial class SearchUpdateDialog : Form
    {
        private CheckedListBox updateList;
        /// <summary>
        /// Set while select-all checks every item, so the ItemCheck handler does not recompute the
        /// select-all state once for each item.
        /// </summary>
        private bool inCheckAll = false;
        public SearchUpdateDialog()
        {
            InitializeComponent();
            PoplateStrings();
            stringFilterKeyword.FilterApplied += this.stringFilterKeyword_FilterApplied;
        }

        private void PoplateStrings()
        {
            buttonOK.Text = Properties.Resources.okButtonText;
            buttonCancel.Text = Properties.Resources.cancelButtonText;
            checkBoxSelectAll.Text = Properties.Resources.selectDeselectAllLabel;

            Text = Properties.CreateDriverPackStrings.searchUpdateDialogTitle;
            labelKeyword.Text = Properties.CreateDriverPackStrings.keywordLabel;
            stringFilterKeyword.PromptText = Properties.CreateDriverPackStrings.searchUpdatePrompt;

        }

        private void stringFilterKeyword_FilterApplied(object sender, EventArgs e)
        {
            string text = stringFilterKeyword.Text;

            // Use Items.Add to populate results
            checkedListBoxResult.Items.Clear();
            foreach (object o in updateList.Items)
            {
                // This is a case-insensitive substring match, and an empty filter text matches
                // every item, so the first fill shows the whole list.
                if (o.ToString().ToLower().Contains(text.ToLower()))
                {
                    checkedListBoxResult.Items.Add(o, updateList.GetItemChecked(updateList.Items.IndexOf(o)));
                }
            }

        }

        public void SetUpdateList(CheckedListBox updateList)
        {
            this.updateList = updateList;
            stringFilterKeyword_FilterApplied(new object(), new EventArgs());

        }

        public CheckedListBox GetUpdatedList()
        {
            return updateList;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (updateList == null) return;

            foreach (object o in checkedListBoxResult.Items)
            {
                bool checkState = checkedListBoxResult.GetItemChecked(checkedListBoxResult.Items.IndexOf(o));
                // Items hidden by the current filter are not visited, so their states in
                // updateList stay as they were.
                int index = updateList.Items.IndexOf(o);
                if (index >= 0)
                {
                    updateList.SetItemChecked(index, checkState);
                }
            }
            // Ends the modal dialog without disposing it (it is hidden), so the caller can still read
            // the list; Hide() left the owner disabled under Mono. Cancel closes without copying anything back.
            DialogResult = DialogResult.OK;
        }



        private void checkedListBoxResult_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (inCheckAll) return;

            // ItemCheck fires before the item's state changes, so CheckedItems still holds the old
            // count and is adjusted by one. For example, with 3 items and 2 checked, checking the
            // third gives 3, which equals Items.Count, so the box becomes Checked.
            if (e.NewValue == CheckState.Checked)
            {
                UpdateSelectAllCheckState(checkedListBoxResult.CheckedItems.Count + 1);
            }
            else
            {
                UpdateSelectAllCheckState(checkedListBoxResult.CheckedItems.Count - 1);
            }

        }


        /// <summary>
        /// A count of 0 gives Unchecked, a count equal to all items gives Checked, and anything
        /// between gives Indeterminate.
        /// </summary>
        private void UpdateSelectAllCheckState(int numCheckedItems)
        {
            if (0 == numCheckedItems)
            {
                checkBoxSelectAll.CheckState = CheckState.Unchecked;
            }
            else if (numCheckedItems == checkedListBoxResult.Items.Count)
            {
                checkBoxSelectAll.CheckState = CheckState.Checked;
            }
            else
            {
                checkBoxSelectAll.CheckState = CheckState.Indeterminate;
            }
        }

        private void checkBoxSelectAll_Click(object sender, EventArgs e)
        {
            inCheckAll = true;
            for (int i = 0; i < checkedListBoxResult.Items.Count; ++i)
            {
                checkedListBoxResult.SetItemChecked(i, checkBoxSelectAll.Checked);
            }
            inCheckAll = false;
        }
    }
}
