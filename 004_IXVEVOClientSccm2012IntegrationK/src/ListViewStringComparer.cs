using System;
using System.Windows.Forms;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// Sorts list-view rows by the text of one column, in the list view's sort direction.
    /// </summary>
    public class ListViewStringComparer : ListViewItemComparer
    {
        public ListViewStringComparer(int column) : base(column) { }

        public override int Compare(object x, object y)
        {
            int result = string.Compare(((ListViewItem)x).SubItems[col].Text, ((ListViewItem)y).SubItems[col].Text, StringComparison.CurrentCultureIgnoreCase);
            if (((ListViewItem)x).ListView.Sorting == SortOrder.Ascending) { return result; }
            return -result;
        }
    }
}
