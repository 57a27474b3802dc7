using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace IXVEVO.Client.CommonControls
{
    /// <summary>
    ///  Double ListBox Control.
    /// </summary>
    public partial class DoubleListBox : UserControl
    {
        /// <summary>
        /// A custom BeforeItemMoved event
        /// </summary>
        public event EventHandler BeforeItemMoved;

        /// <summary>
        /// A custom ItemMoved event
        /// </summary>
        public event EventHandler ItemMoved;

        /// <summary>
        /// Constructor
        /// </summary>
        public DoubleListBox()
        {
            this.InitializeComponent();

            // LeftFilter must never be null, because DoesItemMatchFilter reads its Length. An
            // empty filter lets every item into the left list.
            this.LeftFilter = string.Empty;
        }

        /// <summary>
        /// Gets or sets the Filter used to limit the contents of the left ListBox
        /// </summary>
        public string LeftFilter { get; set; }

        /// <summary>
        /// Gets or sets a prompt value. A filter equal to it lets every item into the left ListBox
        /// </summary>
        public string PromptValue { get; set; }

        #region Public Properties

        /// <summary>
        /// Gets or sets the description for the left ListBox
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Bindable(true)]
        public string LeftBoxDescription
        {
            get
            {
                return this.labelLeftList.Text;
            }

            set
            {
                this.labelLeftList.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the description for the right ListBox
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Bindable(true)]
        public string RightBoxDescription
        {
            get
            {
                return this.labelRightList.Text;
            }

            set
            {
                this.labelRightList.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Add button is visible/enabled
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Bindable(true)]
        [DefaultValue(true)]
        public bool ButtonAddVisibility
        {
            get
            {
                return this.buttonAdd.Visible;
            }

            set
            {
                this.buttonAdd.Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the AddAll button is visible/enabled
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Bindable(true)]
        [DefaultValue(true)]
        public bool ButtonAddAllVisibility
        {
            get
            {
                return this.buttonAddAll.Visible;
            }

            set
            {
                this.buttonAddAll.Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Remove button is visible/enabled
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Bindable(true)]
        [DefaultValue(true)]
        public bool ButtonRemoveVisibility
        {
            get
            {
                return this.buttonRemove.Visible;
            }

            set
            {
                this.buttonRemove.Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the RemoveAll button is visible/enabled
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Bindable(true)]
        [DefaultValue(true)]
        public bool ButtonRemoveAllVisibility
        {
            get
            {
                return this.buttonRemoveAll.Visible;
            }

            set
            {
                this.buttonRemoveAll.Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets the collection of items in the left ListBox
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Bindable(true)]
        public ListBox.ObjectCollection LeftBoxItems
        {
            get
            {
                return this.listBoxLeft.Items;
            }

            set
            {
                // This appends to the existing items rather than replacing them. It also skips the
                // filter and the right-list duplicate check that AddItem applies.
                this.listBoxLeft.Items.AddRange(value);
            }
        }

        /// <summary>
        /// Gets or sets the collection of items in the right ListBox
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Bindable(true)]
        public ListBox.ObjectCollection RightBoxItems
        {
            get
            {
                return this.listBoxRight.Items;
            }

            set
            {
                // This appends to the existing items; nothing stops an item from appearing in both
                // lists.
                this.listBoxRight.Items.AddRange(value);
            }
        }

        /// <summary>
        /// Gets the "Add" button on the control
        /// </summary>
        public Button ButtonAdd { get { return this.buttonAdd; } }

        /// <summary>
        /// Gets the "AddAll" button on the control
        /// </summary>
        public Button ButtonAddAll { get { return this.buttonAddAll; } }

        /// <summary>
        /// Gets the "Remove" button on the control
        /// </summary>
        public Button ButtonRemove { get { return this.buttonRemove; } }

        /// <summary>
        /// Gets the "RemoveAll" button on the control
        /// </summary>
        public Button ButtonRemoveAll { get { return this.buttonRemoveAll; } }
        #endregion

        #region Public Functions

        /// <summary>
        /// Add an item to the left ListBox if it does not match any item in the right ListBox
        /// </summary>
        /// <param name="item">Item for add into left listbox</param>
        public void AddItemToLeftBox(object item)
        {
            // No BeforeItemMoved or ItemMoved event is raised for this call.
            this.AddItem(this.listBoxLeft, item);
        }

        public Boolean LeftBoxContains(String displayValue)
        {
            return this.Contains(this.listBoxLeft, displayValue);
        }

        public Boolean RightBoxContains(String displayValue)
        {
            return this.Contains(this.listBoxRight, displayValue);
        }
        #endregion

        #region DoubleListBox control event handlers

        /// <summary>
        /// buttonAdd Clicked event handler
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event option</param>
        private void buttonAdd_Click(object sender, EventArgs e)
        {
            // Moves from left to right raise only ItemMoved. BeforeItemMoved fires only ahead of
            // moves back to the left list.
            this.MoveItems(this.listBoxLeft, this.listBoxRight);
            this.GenerateItemMovedEvent();
        }

        /// <summary>
        /// buttonAddAll Clicked event handler
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event option</param>
        private void buttonAddAll_Click(object sender, EventArgs e)
        {
            this.MoveAllItems(this.listBoxLeft, this.listBoxRight);
            this.GenerateItemMovedEvent();
        }

        /// <summary>
        /// buttonRemove Clicked event handler
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event option</param>
        private void buttonRemove_Click(object sender, EventArgs e)
        {
            // Listeners get BeforeItemMoved while the right list still holds the items about to
            // leave it. Both events fire even when nothing is selected.
            this.GenerateBeforeItemMovedEvent();
            this.MoveItems(this.listBoxRight, this.listBoxLeft);
            this.GenerateItemMovedEvent();
        }

        /// <summary>
        /// buttonRemoveAll Clicked event handler
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event option</param>
        private void buttonRemoveAll_Click(object sender, EventArgs e)
        {
            this.GenerateBeforeItemMovedEvent();
            this.MoveAllItems(this.listBoxRight, this.listBoxLeft);
            this.GenerateItemMovedEvent();
        }

        /// <summary>
        /// Raise a ItemMoved event if need
        /// </summary>
        private void GenerateItemMovedEvent()
        {
            if (this.ItemMoved != null)
            {
                // The sender is a new object, not this control, so handlers cannot use it to find
                // the DoubleListBox.
                this.ItemMoved.Invoke(new object(), new EventArgs());
            }
        }

        /// <summary>
        /// Raise a BeforeItemMoved event if need
        /// </summary>
        private void GenerateBeforeItemMovedEvent()
        {
            if (this.BeforeItemMoved != null)
            {
                this.BeforeItemMoved.Invoke(new object(), new EventArgs());
            }
        }

        /// <summary>
        /// Move the items from one ListBox to another
        /// </summary>
        /// <param name="srcListBox">the source listbox. This is the listbox from which we move items</param>
        /// <param name="destListBox">The destination listbox. This is the target listbox to which we move items</param>
        private void MoveItems(ListBox srcListBox, ListBox destListBox)
        {
            // -1 means nothing is selected. The caller still raises its events afterwards.
            if (srcListBox.SelectedIndex == -1)
            {
                return;
            }

            ListBox.SelectedObjectCollection selectedItems = new ListBox.SelectedObjectCollection(srcListBox);
            // The collection tracks the live selection, which shrinks as each item is removed.
            // Walking from the end keeps the lower indices valid.
            for (int i = selectedItems.Count - 1; i >= 0; --i)
            {
                object item = selectedItems[i];
                this.MoveItem(srcListBox, destListBox, item);
            }
        }

        /// <summary>
        /// Move the named platform from the right ListBox back to the left ListBox
        /// </summary>
        /// <param name="platformName">target platform name</param>
        public void DeleteAvailablePlatform(string platformName)
        {
            // Both events fire even if no item matches platformName.
            this.GenerateBeforeItemMovedEvent();

            foreach (object item in this.listBoxRight.Items)
            {
                // Only the first match is moved, using a case-insensitive comparison of the
                // display text.
                if (String.Compare(platformName, item.ToString(), true) == 0)
                {
                    this.listBoxRight.Items.Remove(item);
                    this.AddItem(this.listBoxLeft, item);
                    // Leaving the loop right after Remove is required, because the enumeration
                    // would throw if it continued over the changed collection.
                    break;
                }
            }

            this.GenerateItemMovedEvent();
        }

        /// <summary>
        /// Move all the items from one ListBox to another
        /// </summary>
        /// <param name="srcListBox">the source listbox. This is the listbox from which we move items</param>
        /// <param name="destListBox">The destination listbox. This is the target listbox to which we move items</param>
        private void MoveAllItems(ListBox srcListBox, ListBox destListBox)
        {
            // Removing from the end keeps the indices of the items not yet visited valid.
            for (int i = srcListBox.Items.Count - 1; i >= 0; --i)
            {
                object item = srcListBox.Items[i];
                this.MoveItem(srcListBox, destListBox, item);
            }
        }

        /// <summary>
        /// Move an item from one ListBox to another
        /// The item is removed from the source and added to the destination, subject to the rules of AddItem
        /// </summary>
        /// <param name="srcListBox">The source listbox</param>
        /// <param name="destListBox">The destination ListBox</param>
        /// <param name="item">The item to move</param>
        private void MoveItem(ListBox srcListBox, ListBox destListBox, object item)
        {
            // The item must leave the source before AddItem runs. When moving right to left,
            // AddItem would otherwise find the item still in the right list and refuse it. An item
            // that fails LeftFilter therefore ends up in neither list.
            srcListBox.Items.Remove(item);
            this.AddItem(destListBox, item);
        }

        /// <summary>
        /// Handle double click event on the items in left ListBox
        /// Move the item from the left ListBox to the right ListBox on a double click
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event option</param>
        private void listBoxLeft_DoubleClick(object sender, EventArgs e)
        {
            this.MoveItems(this.listBoxLeft, this.listBoxRight);
            this.GenerateItemMovedEvent();
        }

        /// <summary>
        /// Handle double click event on the items in right ListBox
        /// Move the clicked item from the right ListBox to the left ListBox on a double click
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event option</param>
        private void listBoxRight_DoubleClick(object sender, EventArgs e)
        {
            this.GenerateBeforeItemMovedEvent();
            this.MoveItems(this.listBoxRight, this.listBoxLeft);
            this.GenerateItemMovedEvent();
        }

        /// <summary>
        /// Add an item to the listbox.
        /// If the item is added to the left ListBox, it must match the filter and must not match any item in the right ListBox.
        /// Otherwise, add the item to the target ListBox
        /// </summary>
        /// <remarks>
        /// Note that since we allow this to be called by other controls, this doesn't remove it from the source ListBox
        /// </remarks>
        /// <param name="destListbox">Destination ListBox</param>
        /// <param name="item">Item add into Destination ListBox</param>
        private void AddItem(ListBox destListbox, object item)
        {
            //if it's being added to the left (any other ListBox would be right), check it versus the filter and omit if not match
            if (destListbox.Equals(this.listBoxLeft))
            {
                // Only the left list is filtered. Items moved to the right list are always added.
                if (!this.DoesItemMatchFilter(item.ToString(), this.LeftFilter))
                {
                    return;
                }

                //if it's being added to the left and it matches anything in the right ListBox, omit it as well
                if (this.RightBoxContains(item.ToString()))
                {
                    return;
                }
            }

            // Both lists are Sorted in the designer, so the item is placed by its text, not at the
            // end.
            destListbox.Items.Add(item);
        }

        /// <summary>
        /// If the item exists, return true
        /// </summary>
        /// <param name="targetListBox">ListBox object access add operation</param>
        /// <param name="displayValue">Item display value</param>
        /// <returns>Whether the item exists</returns>
        private Boolean Contains(ListBox targetListBox, String displayValue)
        {
            // An empty list returns false. Items are compared by ToString() with case ignored.
            foreach (object oneItem in targetListBox.Items)
            {
                if (String.Compare(displayValue, oneItem.ToString(), true) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Given an item to compare to and a filter, return true if the item matches or the filter is empty
        /// </summary>
        /// <remarks>
        /// We do this by splitting the filter by spaces and then building a Regex to match each of the parts separated by
        /// any number of spaces or tabs
        /// </remarks>
        /// <param name="item">Item string</param>
        /// <param name="filter">Filter string</param>
        /// <returns>True if match, else false</returns>
        private bool DoesItemMatchFilter(string item, string filter)
        {
            // A null filter throws here. A null PromptValue never equals a filter, so only an
            // empty filter then matches everything.
            if (filter.Length == 0 || filter.Equals(this.PromptValue))
            {
                return true;
            }

            char[] sep = { ' ', '\t' };
            // Runs of spaces or tabs produce empty parts, which the loop skips.
            string[] parts = filter.Split(sep);

            //Build a Regex that is case-insensitive and allows parts of the filter to match the parts of the item regardless of how many spaces or tabs between words
            string rfilter = "(?i)";
            for (int i = 0; i < parts.Length; ++i)
            {
                string part = parts[i].Trim();
                if (0 == part.Length)
                {
                    continue;
                }

                if (i > 0)
                {
                    // \s+ accepts any whitespace run between words. For example, "web  server"
                    // gives "(?i)web\s+server\s*", which matches "Linux WEB   Server".
                    rfilter += "\\s+";
                }

                // Escaping makes characters such as '.' or '(' in the filter match literally.
                rfilter += Regex.Escape(part);
            }

            rfilter += "\\s*";
            Regex r = new Regex(rfilter);
            // The pattern is not anchored, so the words may appear anywhere in the item text.
            return r.IsMatch(item);
        }
        #endregion
    }
}
