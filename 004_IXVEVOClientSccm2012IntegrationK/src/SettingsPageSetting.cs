using System.Collections.Generic;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// What the settings page keeps: the shares, the chosen distribution points (server names)
    /// and the download options.
    /// </summary>
    public class SettingsPageSetting : PageSetting
    {
        public string DriverPackageShare { get; set; }
        public string DriverShare { get; set; }
        public string SoftwarePackageShare { get; set; }
        public bool ContinueOnError { get; set; }
        public bool UseHttps { get; set; }
        public List<string> SelectedDP { get; set; } = new List<string>();
    }
}
