/*
 * Wraps a label and a left-docked picture box into one status control. Text reads and writes the
 * label and moves writes onto the label's UI thread. ShowSpinner shows or hides the picture box,
 * which starts hidden.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace IXVEVO.Client.CommonControls
{
    /// <summary>
    /// A status line with an optional busy spinner. Text may be set from any thread.
    /// </summary>
    public class ProgressLabel : UserControl
    {
        private readonly Label label = new Label();
        private readonly PictureBox spinner = new PictureBox();

        public ProgressLabel()
        {
            label.Dock = DockStyle.Fill;
            label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            spinner.Dock = DockStyle.Left;
            spinner.SizeMode = PictureBoxSizeMode.Zoom;
            spinner.Visible = false;
            // The fill label is added before the left-docked spinner, so docking gives the spinner
            // its strip first and the label fills the rest.
            Controls.Add(label);
            Controls.Add(spinner);
        }

        public bool ShowSpinner
        {
            get { return spinner.Visible; }
            set { spinner.Visible = value; }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return label.Text; }
            set
            {
                if (label.InvokeRequired)
                {
                    // Invoke makes the calling thread wait until the UI thread has set the text.
                    label.Invoke(new MethodInvoker(delegate { label.Text = value; }));
                }
                else
                {
                    label.Text = value;
                }
            }
        }
    }
}
