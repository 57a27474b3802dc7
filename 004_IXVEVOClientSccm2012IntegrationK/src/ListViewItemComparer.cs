/*
 * Sorts ListView columns and holds a boot image record. Each comparer reads the sub-item text at
 * its stored column index from two ListViewItems, compares it either as a number or as a
 * space-separated version string, and then flips the sign unless the owning ListView sorts
 * Ascending. BootImage holds a name, a package ID and a support flag, and returns its name as its
 * text.
 */
using IXVEVO.Client.Common;
using System;
using System.Windows.Forms;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    public abstract class ListViewItemComparer : Object, System.Collections.IComparer
    {
        /// <summary>
        /// Subclasses index SubItems with this value, so it must be a valid sub-item index for
        /// every row compared.
        /// </summary>
        protected int col;

        public ListViewItemComparer() { col = 0; }

        public ListViewItemComparer(int column) { col = column; }

        public abstract int Compare(object x, object y);
    }

    public class ListViewNumericComparer : ListViewItemComparer
    {
        public ListViewNumericComparer(int column) : base(column) { }

        public override int Compare(object x, object y)
        {
            double _x = 0;
            double _y = 0;
            // A failed parse leaves zero, so text such as "abc" ties with "0".
            double.TryParse(((ListViewItem)x).SubItems[col].Text, out _x);
            double.TryParse(((ListViewItem)y).SubItems[col].Text, out _y);
            int result = _x.CompareTo(_y);

            // Both Descending and None reverse the result; only Ascending keeps it.
            if (((ListViewItem)x).ListView.Sorting == SortOrder.Ascending) { return result; }
            return -result;
        }
    }

    public class ListViewVersionComparer : ListViewItemComparer
    {
        public ListViewVersionComparer(int column) : base(column) { }

        public override int Compare(object x, object y)
        {
            string _version_x = string.Empty, _revision_x = string.Empty, _pass_x = string.Empty;
            string _version_y = string.Empty, _revision_y = string.Empty, _pass_y = string.Empty;

            GetVersionElements(((ListViewItem)x).SubItems[col].Text, out _version_x, out _revision_x, out _pass_x);
            GetVersionElements(((ListViewItem)y).SubItems[col].Text, out _version_y, out _revision_y, out _pass_y);

            // Ties fall back to revision, then to pass, compared as strings, so "5.0 10" sorts
            // before "5.0 9".
            int result = VersionInfoHelper.CompareVersion(_version_x, _version_y);
            if (result == 0)
            {
                result = string.Compare(_revision_x, _revision_y);
                if (result == 0)
                {
                    result = string.Compare(_pass_x, _pass_y);
                }
            }

            if (((ListViewItem)x).ListView.Sorting == SortOrder.Ascending) { return result; }
            return -result;
        }

        private void GetVersionElements(string versionRevPas, out string version, out string revision, out string pass)
        {
            version = revision = pass = string.Empty;
            if (versionRevPas == null || versionRevPas.Length == 0)
            {
                return;
            }

            char[] separators = { ' ' };
            // Doubled spaces yield empty items, so "1.0  A" gives an empty revision and pass "A";
            // items after the third are ignored.
            string[] items = versionRevPas.Split(separators);
            if (items.Length >= 1)
            {
                version = items[0];
            }
            if (items.Length >= 2)
            {
                revision = items[1];
            }
            if (items.Length >= 3)
            {
                pass = items[2];
            }
        }
    }

    public class BootImage
    {
        public BootImage(string name, string packageID, bool isSupported)
        {
            Name = name;
            PackageID = packageID;
            IsSupported = isSupported;
        }

        public string Name { get; set; }
        public string PackageID { get; set; }
        public bool IsSupported { get; set; }

        /// <summary>
        /// A list control that shows items as text will show the name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
