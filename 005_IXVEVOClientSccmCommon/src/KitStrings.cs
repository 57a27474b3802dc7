/*
 * Supplies fixed text values as static read-only properties: the BCU script name and its options,
 * the config file extension and filter, setup log names, driver pack category labels, the default
 * boot image name and a WinPE title match string.
 */
using System.Windows.Forms;

namespace IXVEVO.Client.SccmCommon
{
	public class KitStrings
	{

        public static string RunBCUScript { get { return "RunBCU.cmd"; } }
		/// <summary>
		/// Built from ConfigFileExtension on each read, so "*" plus ".repset" gives "*.repset" and
		/// tracks any change to the extension.
		/// </summary>
		public static string ConfigFileFilter { get { return string.Format("*{0}", ConfigFileExtension); } }
		public static string ConfigFileExtension { get { return ".repset"; } }
		public static string BCUOption_SetConfig { get { return "/SetConfig"; } }
		public static string BCUOption_GetConfig { get { return "/GetConfig"; } }
		public static string BCUOption_SetSystemDefaults { get { return "/SetDefaults"; } }

		public static string LogFilePrefix { get { return "hpclient_"; } }
		public static string InstallLogFileName { get { return "HPClientSCCM2007Kit-setup.log"; } }
		public static string InstallLogFileName2012 { get { return "HPClientSCCM2012Kit-setup.log"; } }
		public static string UninstallLogFileName { get { return "HPClientSCCM2007Kit-setup.log"; } } // yes tthey're the same
		public static string UninstallLogFileName2012 { get { return "HPClientSCCM2012Kit-setup.log"; } } // yes tthey're the same

		/// <summary>
		/// Matches the main and sub categories below joined by " - ", but the three are separate
		/// literals, so editing one does not update the others.
		/// </summary>
		public static string PlatformDriverPackCVACategory { get { return "Manageability - Driver Pack"; } }
		public static string PlatformDriverPackMainCategory { get { return "Manageability"; } }
		public static string PlatformDriverPackSubCategory { get { return "Driver Pack"; } }


		public static string DefaultImageNameNoExt { get { return "hp_client_boot"; } }

		public static string WinPETitleMustContain { get { return "winpe"; } }

	}
}
