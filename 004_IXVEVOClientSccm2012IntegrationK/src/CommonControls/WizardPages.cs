using System.Drawing;
using System.Windows.Forms;

namespace IXVEVO.Client.CommonControls
{
    /// <summary>
    /// A tab control whose tab strip is hidden at run time, so the pages are changed only by the
    /// wizard's own buttons.
    /// </summary>
    public class WizardPages : TabControl
    {
        protected override void OnCreateControl()
        {
            if (!DesignMode)
            {
                Appearance = TabAppearance.FlatButtons;
                SizeMode = TabSizeMode.Fixed;
                ItemSize = new Size(0, 1);
            }
            base.OnCreateControl();
        }

        /// <summary>
        /// The page at the index.
        /// </summary>
        public new Control GetControl(int index)
        {
            return TabPages[index];
        }
    }
}
