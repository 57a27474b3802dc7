/*
 * Creates a fresh WinForms ToolTip with preset delays for each caller to use.
 */
using System.Windows.Forms;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    public class CommonUIFunctions
    {
        public static ToolTip GetTooltip()
        {
            ToolTip currentToolTip = new ToolTip();
            // Milliseconds: shown after one second, hidden after five.
            currentToolTip.AutoPopDelay = 5000;
            currentToolTip.InitialDelay = 1000;
            currentToolTip.ReshowDelay = 500;
            currentToolTip.ShowAlways = true;
            return currentToolTip;
        }
    }
}
