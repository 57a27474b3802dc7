namespace IXVEVO.Client.SccmCommon {
    /// <summary>
    /// Constant and static values
    /// </summary>
    public class Constants {
        /// <summary>
        /// Main log file name.
        /// </summary>
        public const string UninstallLogFileName2012 = "HPClientSCCM2012Kit-setup.log";

        /// <summary>
        /// New arrival: CVA Category - Driver Pack.
        /// </summary>
        public const string PlatformDriverPackCvaCategory = "Manageability - Driver Pack";
        /// <summary>
        /// New arrival: Main Catetory - Manageability.
        /// </summary>
        public const string PlatformDriverPackMainCategory = "Manageability";
        /// <summary>
        /// New arrival: Sub Category - Driver Pack.
        /// </summary>
        public const string PlatformDriverPackSubCategory = "Driver Pack";

        /// <summary>
        /// Matched against a title in lower case, so callers are expected to lower-case the title
        /// before checking that it contains this text.
        /// </summary>
        public const string WinPeTitleMustContain = "winpe";
        public const string InstallLogFileName = "HPClientSCCM2007Kit-setup.log";
        public const string InstallLogFileName2012 = "HPClientSCCM2012Kit-setup.log";

        /// <summary>
        /// File name stem of a vendor driver pack manifest, the format used when a description file
        /// is not a .cva file.
        /// </summary>
        public const string DriverPackManifest = "HPDriverPackManifest";
        public const string UncPrefix = @"\\";

        /// <summary>
        /// Extended-length prefix that lets Win32 path calls go past the normal path length limit;
        /// UNC paths take the UNC form below instead.
        /// </summary>
        public const string ExtendedPathPrefix = @"\\?\";
        /// <summary>
        /// Replaces the leading \\ of a UNC path, so \\server\share becomes \\?\UNC\server\share.
        /// </summary>
        public const string ExtendedPathPrefixUnc = @"\\?\UNC\";
    }
}
