/*
 * Gives a task sequence step in the Configuration Manager console an options page titled
 * "Options", with all other behaviour inherited from TaskSequenceOptionControl.
 */
using System.ComponentModel;
using Microsoft.ConfigurationManagement.AdminConsole.TaskSequenceEditor;
using Microsoft.ConfigurationManagement.AdminConsole;

namespace IXVEVO.Client.SccmIntegrationKit
{
    [ToolboxItem(false)]
    public class HPClientHWConfigActionOptions : TaskSequenceOptionControl
    {
        public HPClientHWConfigActionOptions()
        {
        }

        /// <summary>
        /// The page data goes to the base control; the parameterless constructor leaves Title
        /// unset.
        /// </summary>
        public HPClientHWConfigActionOptions(SmsPageData data) : base(data)
        {
            this.Title = "Options";
        }
    }
}
