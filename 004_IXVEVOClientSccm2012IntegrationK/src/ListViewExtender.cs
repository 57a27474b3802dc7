using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// Adds button columns to a details list view: a click on a cell of such a column raises that
    /// column's Click with the clicked row and cell.
    /// </summary>
    public class ListViewExtender
    {
        private readonly ListView listView;
        private readonly List<ListViewButtonColumn> columns = new List<ListViewButtonColumn>();

        public ListViewExtender(ListView listView)
        {
            this.listView = listView;
            listView.MouseClick += OnMouseClick;
            listView.ColumnWidthChanging += OnColumnWidthChanging;
        }

        public void AddColumn(ListViewButtonColumn column)
        {
            columns.Add(column);
        }

        private void OnMouseClick(object sender, MouseEventArgs e)
        {
            ListViewHitTestInfo hit = listView.HitTest(e.Location);
            if (hit.Item == null || hit.SubItem == null)
            {
                return;
            }
            int columnIndex = hit.Item.SubItems.IndexOf(hit.SubItem);
            foreach (ListViewButtonColumn column in columns)
            {
                if (column.ColumnIndex == columnIndex)
                {
                    listView.FocusedItem = hit.Item;
                    column.OnClick(new ListViewColumnMouseEventArgs(e, hit.Item, hit.SubItem));
                }
            }
        }

        private void OnColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            foreach (ListViewButtonColumn column in columns)
            {
                if (column.ColumnIndex == e.ColumnIndex && column.FixedWidth)
                {
                    e.Cancel = true;
                    e.NewWidth = listView.Columns[e.ColumnIndex].Width;
                }
            }
        }
    }

    /// <summary>
    /// A list-view column whose cells act as buttons of the given type.
    /// </summary>
    public class ListViewButtonColumn
    {
        public ListViewButtonColumn(int columnIndex, ListViewButtonType buttonType)
        {
            ColumnIndex = columnIndex;
            ButtonType = buttonType;
        }

        public event EventHandler<ListViewColumnMouseEventArgs> Click;

        public int ColumnIndex { get; }

        public ListViewButtonType ButtonType { get; }

        /// <summary>
        /// The user cannot resize the column.
        /// </summary>
        public bool FixedWidth { get; set; }

        internal void OnClick(ListViewColumnMouseEventArgs e)
        {
            Click?.Invoke(this, e);
        }
    }

    /// <summary>
    /// A mouse click on a list-view cell.
    /// </summary>
    public class ListViewColumnMouseEventArgs : MouseEventArgs
    {
        public ListViewColumnMouseEventArgs(MouseEventArgs e, ListViewItem item, ListViewItem.ListViewSubItem subItem)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            Item = item;
            SubItem = subItem;
        }

        public ListViewItem Item { get; }

        public ListViewItem.ListViewSubItem SubItem { get; }
    }
}
