/*
 * Supplies an Options page for a custom reboot task sequence step by passing console page data to
 * the base option control and titling the page.
 */
using IXVEVO.Client.Sccm2012.IntegrationKit;
using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.AdminConsole.TaskSequenceEditor;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using System.ComponentModel;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// Hides the control from the designer toolbox.
    /// </summary>
    [ToolboxItem(false)]
    public class HPClientCustomRebootTaskOptions : TaskSequenceOptionControl
    {
        #region Constructor

        public HPClientCustomRebootTaskOptions()
            : base()
        {

        }

        /// <summary>
        /// Only this overload sets the title; the parameterless constructor leaves the base
        /// default.
        /// </summary>
        public HPClientCustomRebootTaskOptions(SmsPageData PageData)
           : base(PageData)
        {
            base.Title = "Options";
        }

        #endregion

    }
}
