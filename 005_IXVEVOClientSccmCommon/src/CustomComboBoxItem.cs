namespace IXVEVO.Client.SccmCommon
{
    /// <summary>
    /// A list or combo box entry that shows a text and carries a hidden value (a package or
    /// platform id) and an optional object.
    /// </summary>
    public class CustomComboBoxItem
    {
        private string text;

        public CustomComboBoxItem(string text, string hiddenValue) : this(text, hiddenValue, null)
        {
        }

        public CustomComboBoxItem(string text, string hiddenValue, object tag)
        {
            this.text = text;
            HiddenValue = hiddenValue;
            Tag = tag;
        }

        public string HiddenValue { get; private set; }

        public object Tag { get; set; }

        public override string ToString()
        {
            return text;
        }
    }
}
