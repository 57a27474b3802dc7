/*
 * Supplies fixed package ids, folder and package names, template file names, and the paths under a
 * site server's SMS_ share where the kit keeps drivers, driver packages, software packages and
 * boot images. Each FullUNC method prefixes a relative OSD\Lib path with two separators, the
 * server name, and SMS_ plus the site code. GetUserSavedPath picks one of these areas by
 * ConfigMgrPathType and prefers a path saved through KitRegistryInfo if that folder exists.
 * Otherwise it falls back to the fixed share path and creates that path when it is absent.
 */
namespace IXVEVO.Client.SccmCommon
{
    using IXVEVO.Client.Common;
    using System.IO;
    /// <summary>
    /// Fixed names and server share paths used by the kit; the full paths follow the form
    /// \\server\SMS_site\OSD\Lib\&lt;kind&gt;\IXVEVO\Client.
    /// </summary>
    public class KitSccmData
    {
        /// <summary>
        /// Fixed placeholder package ids, each made of XXX followed by five digits.
        /// </summary>
        public const string DUMMY_HPCLIENT_SUPPORT_TOOLS_PACKAGE_ID = "XXX00001";
        public const string DUMMY_OS_INSTALL_PACKAGE_ID = "XXX00003";
        public const string DUMMY_SMSCLIENT_PACKAGE_ID = "XXX00004";
        public const string DUMMY_UNATTEND_PACKAGE_ID = "XXX00005";
        public const string DUMMY_OS_IMAGE_PACKAGE_ID = "XXX00006";
        public const string DUMMY_SYSPREP_PACKAGE_ID = "XXX00007";
        public const string DUMMY_STORAGE_DRIVER_PACKAGE_ID = "XXX00008";
        public const string DUMMY_DRIVER_PACKAGE_ID = "XXX00009";

        /// <summary>
        /// Values start at 1, so default(ConfigMgrPathType), which is 0, matches no case in
        /// GetUserSavedPath and yields an empty string, as does any other undefined value cast to
        /// this type.
        /// </summary>
        public enum ConfigMgrPathType
        {
            DriverSource = 1,
            DriverPackageSource = 2,
            BootImage = 3,
            SoftwarePackageSource = 4
        }

        /// <summary>
        /// No explicit values are given, so WindowsXP is 0 and Windows7 is 1.
        /// </summary>
        public enum SupportedWindowsTemplate
        {
            WindowsXP,
            Windows7
        }


        /// <summary>
        /// File name of the task sequence template list; FullTemplateFile joins it under
        /// TaskSequenceTemplateFolder, giving templates\WELTETRATaskSequenceTemplates.xml on
        /// Windows.
        /// </summary>
        public static string TaskSequenceTemplateList { get { return "WELTETRATaskSequenceTemplates.xml"; } }

        public static string TaskSequenceTemplateFolder { get { return "templates"; } }

        public static string SupportToolsPackageName { get { return "IXVEVO Client Support Tools"; } }
        public static string ClientRebootTaskClassName { get { return "HPClientRebootTask"; } }

        public static string FolderNameDriverPackages { get { return "IXVEVO Client Driver Packages"; } }
        public static string FolderNameHPBootImages { get { return "IXVEVO Client Boot Images"; } }
        public static string FolderNameSupportPackages { get { return "IXVEVO Client Support Packages"; } }

        /// <summary>
        /// MOF file name for the custom reboot action; it is ClientRebootTaskClassName with a .mof
        /// extension added.
        /// </summary>
        public static string CustomRebootActionMOF { get { return "HPClientRebootTask.mof"; } }

        // Members the older console's kit names.
        public static string FullTemplateFile { get { return TaskSequenceTemplateFolder + Path.DirectorySeparatorChar + TaskSequenceTemplateList; } }
        public static string BIOSConfigPackageName { get { return "IXVEVO Client BIOS Configuration"; } }
        public static string HWConfigFolder { get { return "HWConfig"; } }
        public static string BCUFolder { get { return "BCU"; } }
        public static string BCUConfigFolder { get { return "Config"; } }
        public static string HWConfigActionMOF { get { return "HPClientHWConfigAction.mof"; } }
        /// <summary>
        /// Format string: {0} takes the DISM return value and {1} the folder where the image is
        /// still mounted, so both arguments must be supplied to string.Format.
        /// </summary>
        public static string WarningUnmount { get { return "The boot image could not be unmounted (DISM returned {0}); it is still mounted at {1}."; } }

        /// <summary>
        /// Method form of SupportToolsPackageName, returning the same string.
        /// </summary>
        public static string GetSupportToolsPackageName()
        {
            return SupportToolsPackageName;
        }

        /// <summary>
        /// Builds two separators, the server, SMS_ plus the site code, then UNCDriverSourcePath.
        /// With server cm01 and site ABC on Windows this gives
        /// \\cm01\SMS_ABC\OSD\Lib\Drivers\IXVEVO\Client. Both arguments are inserted as given,
        /// without trimming or checks.
        /// </summary>
        public static string FullUNCDriverSourcePath(string serverName, string siteCode)
        {
            return new string(Path.DirectorySeparatorChar, 2) + serverName + Path.DirectorySeparatorChar + "SMS_" + siteCode + Path.DirectorySeparatorChar + UNCDriverSourcePath;
        }

        /// <summary>
        /// The path is relative to the SMS_ share and uses Path.DirectorySeparatorChar, which is a
        /// backslash on Windows.
        /// </summary>
        public static string UNCDriverSourcePath
        {
            get { return "OSD" + Path.DirectorySeparatorChar + "Lib" + Path.DirectorySeparatorChar + "Drivers" + Path.DirectorySeparatorChar + "IXVEVO" + Path.DirectorySeparatorChar + "Client"; }
        }

        public static string UNCDriverPackagePath
        {
            get { return "OSD" + Path.DirectorySeparatorChar + "Lib" + Path.DirectorySeparatorChar + "DriverPackages" + Path.DirectorySeparatorChar + "IXVEVO" + Path.DirectorySeparatorChar + "Client"; }
        }

        /// <summary>
        /// Same layout as FullUNCDriverSourcePath, but it ends in
        /// OSD\Lib\DriverPackages\IXVEVO\Client.
        /// </summary>
        public static string FullUNCDriverPackageBasePath(string serverName, string siteCode)
        {
            return new string(Path.DirectorySeparatorChar, 2) + serverName + Path.DirectorySeparatorChar + "SMS_" + siteCode + Path.DirectorySeparatorChar + UNCDriverPackagePath;
        }

        public static string UNCSoftwarePackagePath
        {
            get { return "OSD" + Path.DirectorySeparatorChar + "Lib" + Path.DirectorySeparatorChar + "SoftwarePackages" + Path.DirectorySeparatorChar + "IXVEVO" + Path.DirectorySeparatorChar + "Client"; }
        }

        /// <summary>
        /// Same layout as FullUNCDriverSourcePath, but it ends in
        /// OSD\Lib\SoftwarePackages\IXVEVO\Client.
        /// </summary>
        public static string FullUNCSoftwarePackageBasePath(string serverName, string siteCode)
        {
            return new string(Path.DirectorySeparatorChar, 2) + serverName + Path.DirectorySeparatorChar + "SMS_" + siteCode + Path.DirectorySeparatorChar + UNCSoftwarePackagePath;
        }

        public static string UNCBootImagePath
        {
            get { return "OSD" + Path.DirectorySeparatorChar + "Lib" + Path.DirectorySeparatorChar + "BootImages" + Path.DirectorySeparatorChar + "IXVEVO" + Path.DirectorySeparatorChar + "Client"; }
        }

        /// <summary>
        /// Same layout as FullUNCDriverSourcePath, but it ends in OSD\Lib\BootImages\IXVEVO\Client.
        /// </summary>
        public static string FullUNCBootImageBasePath(string serverName, string siteCode)
        {
            return new string(Path.DirectorySeparatorChar, 2) + serverName + Path.DirectorySeparatorChar + "SMS_" + siteCode + Path.DirectorySeparatorChar + UNCBootImagePath;
        }

        public static string PackagePath
        {
            get { return "OSD" + Path.DirectorySeparatorChar + "Lib" + Path.DirectorySeparatorChar + "Packages" + Path.DirectorySeparatorChar + "IXVEVO" + Path.DirectorySeparatorChar + "Client"; }
        }

        /// <summary>
        /// Unlike PackagePath, this nests a Deployment folder inside Packages:
        /// OSD\Lib\Packages\Deployment\IXVEVO\Client.
        /// </summary>
        public static string DeploymentPackagePath
        {
            get { return "OSD" + Path.DirectorySeparatorChar + "Lib" + Path.DirectorySeparatorChar + "Packages" + Path.DirectorySeparatorChar + "Deployment" + Path.DirectorySeparatorChar + "IXVEVO" + Path.DirectorySeparatorChar + "Client"; }
        }

        /// <summary>
        /// Get saved Driver repository path using selected server and site code.
        /// </summary>
        /// <param name="serverName">Server name.</param>
        /// <param name="siteCode">Site code.</param>
        /// <param name="pathType">Driver repository type selected from UI.</param>
        /// <returns>The selected path.</returns>
        public string GetUserSavedPath(string serverName, string siteCode, ConfigMgrPathType pathType)
        {
            // Every named case below sets both savedPath and fullFixedPath; the default case
            // returns before either is used.
            string savedPath = string.Empty;
            string fullFixedPath = string.Empty;
            // Source of the user-saved path for each area, read fresh on every call.
            KitRegistryInfo keyValue = new KitRegistryInfo();

            switch (pathType)
            {
                case ConfigMgrPathType.DriverSource:
                    savedPath = keyValue.GetDriverSharePath(string.Empty);
                    fullFixedPath = KitSccmData.FullUNCDriverSourcePath(serverName, siteCode);
                    break;
                case ConfigMgrPathType.DriverPackageSource:
                    savedPath = keyValue.GetDriverPackageSharePath(string.Empty);
                    fullFixedPath = KitSccmData.FullUNCDriverPackageBasePath(serverName, siteCode);
                    break;
                case ConfigMgrPathType.BootImage:
                    savedPath = keyValue.GetBootImageSharePath(string.Empty);
                    fullFixedPath = KitSccmData.FullUNCBootImageBasePath(serverName, siteCode);
                    break;
                case ConfigMgrPathType.SoftwarePackageSource:
                    savedPath = keyValue.GetSoftwarePackageSharePath(string.Empty);
                    fullFixedPath = KitSccmData.FullUNCSoftwarePackageBasePath(serverName, siteCode);
                    break;
                default:
                    return string.Empty;
            }

            // Here is try following: use the saved path first, then the default 
            if (savedPath.Length > 0 && Directory.Exists(savedPath))
            {
                // The saved path wins only if it is non-empty and exists at the moment of the
                // call; a saved folder that has since been removed falls through to the fixed
                // path.
                return savedPath;
            }

            // The fixed share path is returned as is when it already exists, so the creation step
            // below runs only on first use.
            if (Directory.Exists(fullFixedPath))
            {
                return fullFixedPath;
            }

            // create path on \\Server\SMS_XXX\OSD\Lib\ ...
            string message = string.Empty;
            // Success requires both that EnsurePathExist returns true and that the folder exists
            // afterwards; the helper's message is not passed on to the caller.
            if (IODirectoryHelper.EnsurePathExist(fullFixedPath, out message) && Directory.Exists(fullFixedPath))
            {
                return fullFixedPath;
            }
            else
            {
                // An empty string means neither the saved path nor the fixed share path could be
                // used or created.
                return string.Empty;
            }
        }
    }
}
