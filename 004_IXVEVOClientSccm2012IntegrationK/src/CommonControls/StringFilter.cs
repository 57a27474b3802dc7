/*
 * Keeps a prompt string inside a text box while the box is empty and unfocused, and tells
 * listeners when the real filter text changes. One flag, showingPrompt, separates the prompt from
 * user text: TextChanged raises FilterApplied only while the flag is false, and the focus events
 * swap the prompt out and back in. Auto-complete suggestions come from a custom list that the
 * owner fills and clears.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IXVEVO.Client.CommonControls
{
    /// <summary>
    /// A filter text box: shows PromptText while empty and raises FilterApplied whenever the
    /// filter text changes. Text is the filter text (empty while the prompt shows).
    /// </summary>
    public class StringFilter : UserControl
    {
        private readonly TextBox textBox = new TextBox();
        private string promptText = string.Empty;
        private bool showingPrompt;

        public event EventHandler FilterApplied;

        public StringFilter()
        {
            textBox.Dock = DockStyle.Fill;
            textBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            textBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
            // ShowPrompt sets the flag before it writes the prompt, and HidePrompt clears the text
            // before it resets the flag, so neither swap raises FilterApplied.
            textBox.TextChanged += (s, e) => { if (!showingPrompt) FilterApplied?.Invoke(this, EventArgs.Empty); };
            textBox.GotFocus += (s, e) => HidePrompt();
            textBox.LostFocus += (s, e) => ShowPrompt();
            Controls.Add(textBox);
        }

        public string PromptText
        {
            get { return promptText; }
            set
            {
                promptText = value ?? string.Empty;
                if (showingPrompt || textBox.Text.Length == 0)
                {
                    showingPrompt = false;
                    ShowPrompt();
                }
            }
        }

        [Browsable(true)]
        public override string Text
        {
            // While the prompt shows, the box holds the prompt string, so the getter reports an
            // empty filter instead.
            get { return showingPrompt ? string.Empty : textBox.Text; }
            set
            {
                // The prompt is removed first so that the new value counts as user text and raises
                // FilterApplied when it differs.
                HidePrompt();
                textBox.Text = value;
            }
        }

        public void ClearAutoCompleteCustomSource()
        {
            textBox.AutoCompleteCustomSource.Clear();
        }

        public void AddAutoCompleteCustomSourceEntry(string entry)
        {
            textBox.AutoCompleteCustomSource.Add(entry);
        }

        private void ShowPrompt()
        {
            if (!showingPrompt && textBox.Text.Length == 0 && !textBox.Focused)
            {
                showingPrompt = true;
                textBox.ForeColor = SystemColors.GrayText;
                textBox.Text = promptText;
            }
        }

        private void HidePrompt()
        {
            if (showingPrompt)
            {
                textBox.Text = string.Empty;
                textBox.ForeColor = SystemColors.WindowText;
                showingPrompt = false;
            }
        }
    }
}
