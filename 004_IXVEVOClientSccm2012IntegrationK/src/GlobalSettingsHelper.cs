using IXVEVO.Client.Catalog;
using Microsoft.ConfigurationManagement.ManagementProvider;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// Settings of the running wizard, set by the dialog when it loads and read by its pages and
    /// workers.
    /// </summary>
    public static class GlobalSettingsHelper
    {
        public static OSDWorkflow Workflow { get; set; }

        public static ConnectionManagerBase ConnectionManager { get; set; }

        /// <summary>
        /// User-Agent of the kit's downloads.
        /// </summary>
        public static string MikUserAgent { get; } = "IXVEVO Manageability Integration Kit";
    }
}
