/*
 * Shared constant strings for the kit: the BCU script and its option switches, the configuration
 * file extension and filter, log file names and prefix, driver pack categories and the default
 * boot image name.
 */
namespace IXVEVO.Client.SccmCommon
{
    public class KitCommon
    {
        public static string RunBCUScript { get { return "RunBCU.cmd"; } }
        /// <summary>
        /// Built from ConfigFileExtension, giving *.repset.
        /// </summary>
        public static string ConfigFileFilter { get { return string.Format("*{0}", ConfigFileExtension); } }

        public static string ConfigFileExtension { get { return ".repset"; } }

        public static string BCUOption_SetConfig { get { return "/SetConfig"; } }

        public static string BCUOption_GetConfig { get { return "/GetConfig"; } }

        public static string BCUOption_SetSystemDefaults { get { return "/SetDefaults"; } }

        public static string LogFilePrefix { get { return "hpclient_"; } }

        public static string InstallLogFileName { get {return "HPClientSCCM2007Kit-setup.log"; }}
        public static string UninstallLogFileName { get { return "HPClientSCCM2007Kit-setup.log"; } }

        /// <summary>
        /// The CVA category is the main and sub categories below joined with " - ".
        /// </summary>
        public static string PlatformDriverPackCVACategory { get { return "Manageability - Driver Pack"; } }
        public static string PlatformDriverPackMainCategory { get { return "Manageability"; } }
        public static string PlatformDriverPackSubCategory { get { return "Driver Pack"; } }

        public static string DefaultImageNameNoExt { get { return "hp_client_boot"; } }
    }
}
