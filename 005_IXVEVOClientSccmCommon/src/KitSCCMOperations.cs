using IXVEVO.Client.Common;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using static IXVEVO.Client.Common.EnvironmentHelper;
using static IXVEVO.Client.Common.FormatLogString;
using Log = Serilog.Log;

namespace IXVEVO.Client.SccmCommon
{
    public class KitSccmOperations
    {
        // We use this private section to store constants that are primarily internal to this file and
        // mostly used to category installed versions of ADK into areas of known support ranges.
        #region Private constants

        // Minimum (Microsoft supported versions of ADK). Used to determine/estimate when unknown.
        private const string Windows7MinimumSupportedVersion = "6.1.7600";
        private const string Windows8MinimumSupportedVersion = "6.2.9200";
        private const string Windows8_1MinimumSupportedVersion = "6.3.9600";
        private const string Windows10MinimumSupportedVersion = "10.0.10240";

        // Maximum (Estimated as they may be unsupported by Microsoft but compatible range). Used to determine when above known ranges of support (Unknown)
        private const string Windows7MaximumSupportedVersion = "6.1.9999";
        private const string Windows8MaximumSupportedVersion = "6.2.9999";
        private const string Windows8_1MaximumSupportedVersion = "6.3.9999";
        private const string Windows10MaximumSupportedVersion = "10.0.99999";

        // These will be the Ibsa_Target_Operating_System strings for specific OS values below.
        private const string Windows7BootImageVersionSuffix = "3";
        private const string Windows8BootImageVersionSuffix = "4";
        private const string Windows8_1BootImageVersionSuffix = "5";
        private const string Windows10BootImageVersionSuffix = "10";
        #endregion

        // Some constant to indicate the maximum configMgr version which has certain features/requirements.
        public const String CM2012R2RTM = "5.00.7900.0000";
        public const String CM2012R2SP1 = "5.00.8239.1000";

        /// <summary>
        /// Return the PackageID based on provided Name and Class info
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="Class"></param>
        /// <returns>PackageID</returns>
        public static string GetPackageId(
            string Name,
            string Class,
            ConnectionManagerBase connectionManager)
        {
            try
            {
                Log.Information(FormatMethodStart(MethodBase.GetCurrentMethod().Name));

                // The name is WQL-escaped, but Class is inserted as given, so callers must pass a
                // valid class name.
                string query = "SELECT * FROM " + Class +
                               " WHERE Name='" + KitUtilities.WqlEscapeString(Name) + "'";

                IResultObject results = connectionManager.QueryProcessor.ExecuteQuery(query);

                if (results == null)
                {
                    Log.Information(FormatMethodEnd(MethodBase.GetCurrentMethod().Name));
                    return null;
                }

                foreach (IResultObject instance in results)
                {
                    string PackageId = instance[propertyName: "PackageID"].StringValue;
                    string itemName = instance[propertyName: "Name"].StringValue;
                    Log.Information($"GetPackageId - found {PackageId}, {itemName}");
                    // The name is checked again with exact, case-sensitive equality, and the first
                    // row with a non-empty PackageID wins. Rows whose name differs only in case
                    // are skipped.
                    if (!string.IsNullOrEmpty(PackageId) &&
                        itemName == Name)
                    {
                        Log.Information(FormatMethodEnd(MethodBase.GetCurrentMethod().Name));
                        return PackageId;
                    }
                }

                Log.Information(FormatMethodEnd(MethodBase.GetCurrentMethod().Name));
                return null;
            }
            catch (SmsQueryException e)
            {
                Log.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}, {e.ErrorCode}, {e.ExtendStatusErrorCode}, {e.Details}");
                return null;
            }
            catch (Exception e)
            {
                Log.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
                return null;
            }
        }

        /// <summary>
        /// Gets an IXVEVO client package by package name.
        /// </summary>
        /// <param name="connection">WMI Connection to site.</param>
        /// <param name="packageName">Name field to collect.</param>
        /// <returns></returns>
        public static IResultObject GetHPClientPackageOfName(WqlConnectionManager connection, string packageName, out string error)
        {
            error = string.Empty;

            Log.Information(FormatMethodStart("GetHPClientPackageOfName"));

            // Check to make sure we have valid input.
            if ((packageName == null) || (packageName.Length == 0))
            {
                Log.Information(FormatLine("GetHPClientPackageOfName", "Invalid input: package name is undefined."));
                return null;
            }

            // The error from the search is passed straight out. An empty package name returns null
            // with the error left empty.
            List<IResultObject> packages = SccmOperations.SearchSccmPackageByName(connection, packageName, SccmOperations.ContainerItemType.SoftwareUpdate, out error);

            // We should have one package, if none then abort.
            if (packages == null || packages.Count == 0)
            {
                Log.Information(FormatLine("GetHPClientPackageOfName", "No package(s) is found."));
                return null;
            }

            Log.Information(FormatMethodEnd("GetHPClientPackageOfName"));

            // Returns a clone of the first match. Any further matches are ignored.
            return (IResultObject)((ICloneable)packages[0]).Clone();
        }

        /// <summary>
        /// Gets an IXVEVO client package id for rebooting purposes.
        /// </summary>
        /// <param name="connection">WMI Connection to site.</param>
        /// <param name="error">Any error that might have popped up in collection.</param>
        /// <returns></returns>
        public static string GetRebootPackageId(WqlConnectionManager connection, out string error)
        {
            // A missing package passes null to GetPackageIdFromPackageInstance.
            return SccmOperations.GetPackageIdFromPackageInstance(GetHPClientPackageOfName(connection, KitSccmData.SupportToolsPackageName, out error));
        }

        /// <summary>
        /// Gets an IXVEVO client package for rebooting purposes.
        /// </summary>
        /// <param name="connection">WMI Connection to site.</param>
        /// <param name="error">Any error that might have popped up in collection.</param>
        /// <returns></returns>
        public static IResultObject GetRebootPackage(WqlConnectionManager connection, out string error)
        {
            return GetHPClientPackageOfName(connection, KitSccmData.SupportToolsPackageName, out error);
        }

        // Forms the older console's kit calls, with its log.
        public static IResultObject GetRebootPackage(WqlConnectionManager connection, SimpleLog log, out string error)
        {
            return GetRebootPackage(connection, out error);
        }

        /// <summary>
        /// Gets the IXVEVO client BIOS configuration (BCU) package.
        /// </summary>
        public static IResultObject GetHWConfigPackage(WqlConnectionManager connection, SimpleLog log, out string error)
        {
            return GetHPClientPackageOfName(connection, KitSccmData.BIOSConfigPackageName, out error);
        }

        /// <summary>
        /// A list entry for the package: its name shown, its PackageID hidden.
        /// </summary>
        public static CustomComboBoxItem GetPackageKeyInfo(IResultObject package, SimpleLog log)
        {
            return new CustomComboBoxItem(package[propertyName: "Name"].StringValue, package[propertyName: "PackageID"].StringValue);
        }

        /// <summary>
        /// Parses important content from the SccmPackage object
        /// </summary>
        /// <param name="package"></param>
        /// <param name="packageInfo"></param>
        public static void GetPackageInfo(IResultObject package, SccmPackageInfo packageInfo)
        {
            // Any failure resets all three fields, so a half-filled packageInfo is never left
            // behind.
            try
            {
                packageInfo.Id = package[propertyName: "PackageID"].StringValue;
                packageInfo.Name = package[propertyName: "Name"].StringValue;
                packageInfo.Flags = package[propertyName: "PkgFlags"].IntegerValue;
            }
            catch (Exception)
            {
                packageInfo.Id = string.Empty;
                packageInfo.Name = string.Empty;
                packageInfo.Flags = 0;
            }
        }

        /// <summary>
        /// Helper function to extract the id from SmsQueryException description. 
        /// 
        /// In the case where we try to add a driver to a driver package that was already in the package, the 
        /// exception we get contains description similar to this.
        /// 
        /// "MP replied : Failed to add the driver. DriverAdder.AddDriverPackage failed (Code 0x87d02019).   The OS image has an INF file in it that uses the same file name as [c:\Windows\SoftwareDistribution\Download\c6b264fc1df438d80a0e545eac7e5c46\temp\HP_84DE_A16\x64\Windows10\g_ccsm.inf] (id=HP_84DE_A16)."
        /// 
        /// The part we are interested in is between the characters '(id=' and ')'.
        /// 
        /// At this moment (17May2022) we are using this as workaround for tracking down if a driver is already added to a package.  A better approach
        /// could be an API call similar to SelectedINFFilesInRootFolder however the work needed to develop, test, and integrate that change makes this
        /// approach more preferred to fix the problem
        /// 
        /// </summary>
        /// <param name="exceptionString">The description from a SmsQueryException.</param>
        /// <returns>An id from the description, or null if none was found.</returns>
        public static string GetIdFromExistingDriverExceptionDescription(string exceptionString)
        {
            // These must match what is in the exception description.
            string startString = "(id=";
            string endString = ")";

            // The id is the text after the first "(id=" up to the next ")". For "...
            // (id=HP_84DE_A16)." this gives "HP_84DE_A16". A null description throws rather than
            // returning null.
            int start = exceptionString.IndexOf(startString);
            if (start == -1)
            {
                return null;
            }
            start += startString.Length;
            // Returns null when "(id=" ends the string, because there is nothing left to search.
            if (start >= exceptionString.Length)
            {
                return null;
            }

            int end = exceptionString.IndexOf(endString, start);
            if (end == -1)
            {
                return null;
            }

            // For "(id=)" the length is zero and an empty string is returned, not null.
            int len = end - start;
            string id = exceptionString.Substring(start, len);
            
            return id;
        }

        /// <summary>
        /// This function will detect the version of PE.
        /// </summary>
        public static void GetBootImageVersionForCustomization(
            WqlConnectionManager connection,
            out string minWinPEOSVersion,
            out string maxWinPEOSVersion)
        {
            // Start from the Windows 8 range so every early return still leaves callers a usable
            // range. A site server version below CM2012R2RTM matches neither branch below and
            // keeps this range.
            minWinPEOSVersion = Windows8MinimumSupportedVersion;
            maxWinPEOSVersion = Windows8MaximumSupportedVersion;

            string siteServerVersion = SccmOperations.GetSiteServerVersion(connection);
            string localOSVersion = GetOSVersion();
            string siteServerADKVersion = SccmOperations.GetADKVersion();

            // Minimum ranges depend on the Site version and the max ranges depend on the OS and if the site is remote or not.
            if (siteServerVersion.Length == 0)
            {
                Serilog.Log.Error("Failed to get the site server version information to determine the boot image customization support. Default to WinPE 4.");
                return;
            }

            string siteServerName = connection.NamedValueDictionary["ServerName"].ToString();
            string localHostName = NetHelper.GetLocalHostName();
            bool isRemoteSite = false;
            // The site counts as local when the server name starts with the local host name,
            // ignoring case. For example, "HOST01.example.local" with local host "HOST01" is
            // local. This is a prefix test, not an equality test.
            if (!siteServerName.ToUpper().StartsWith(localHostName.ToUpper()))
            {
                isRemoteSite = true;
            }

            // The range is RTM up to, but not including, SP1. For example, 5.00.8000.0000 gets the
            // Windows 8.1 range whatever ADK is installed.
            if (VersionInfoHelper.CompareVersion(siteServerVersion, CM2012R2RTM) >= 0 &&
                VersionInfoHelper.CompareVersion(siteServerVersion, CM2012R2SP1) < 0)
            {
                // Earlier site version like 2012R2 RTM does not support specific site server ADK version.
                minWinPEOSVersion = Windows8_1MinimumSupportedVersion;
                maxWinPEOSVersion = Windows8_1MaximumSupportedVersion;
            }
            else if (VersionInfoHelper.CompareVersion(siteServerVersion, CM2012R2SP1) >= 0)
            {
                // A remote site gets the widest range, from Windows 8.1 through Windows 10,
                // without looking at the ADK version.
                if (isRemoteSite)
                {
                    minWinPEOSVersion = Windows8_1MinimumSupportedVersion;
                    maxWinPEOSVersion = Windows10MaximumSupportedVersion;
                }
                // HPIA DP package is ranged per ADK. We need our minimum to be accurate to the ADK installed.
                else if (VersionInfoHelper.CompareVersion(siteServerADKVersion, Windows10MinimumSupportedVersion) >= 0)
                {
                    minWinPEOSVersion = Windows10MinimumSupportedVersion;
                    maxWinPEOSVersion = Windows10MaximumSupportedVersion;
                }
                else
                {
                    minWinPEOSVersion = Windows8_1MinimumSupportedVersion;
                    maxWinPEOSVersion = Windows8_1MaximumSupportedVersion;
                }
            }

            LogAllVersionInfo(siteServerVersion, siteServerADKVersion, minWinPEOSVersion, maxWinPEOSVersion);
        }

        /// <summary>
        /// This function will log the richest sets of useful information for detection of the version.
        /// </summary>
        private static void LogAllVersionInfo(string siteServerVersion, string siteServerADKVersion, string minWinPEOSVersion, string maxWinPEOSVersion)
        {
            Log.Information(FormatLine(location: "Version detection", valueName: "Site server version", value: siteServerVersion));
            Log.Information(FormatLine(location: "Version detection", valueName: "Site server ADK version detected", value: siteServerADKVersion));
            Log.Information(FormatLine(location: "Version detection", valueName: "Minimum winPE version supported for customization", value: minWinPEOSVersion));
            Log.Information(FormatLine(location: "Version detection", valueName: "Maximum winPE version supported for customization", value: maxWinPEOSVersion));
        }

        /// <summary>
        /// Maps a boot image suffix to the minimum version of its range. For example, "5" gives
        /// "6.3.9600". An unknown suffix gives an empty string, and a null suffix throws.
        /// </summary>
        public static string GetWinPEVersion(string winPEVersionSuffix)
        {
            for (int i = 0; i < winPEVersions.GetLength(0); i++)
            {
                if (winPEVersionSuffix.Equals(winPEVersions[i, 0], StringComparison.CurrentCultureIgnoreCase))
                    return winPEVersions[i, 1];
            }

            return string.Empty;
        }

        /// <summary>
        /// Rows are checked in table order and there is no break, so when a title holds several
        /// "WinPE n" names, the last matching row wins. Table order therefore matters. With no
        /// match, both outputs stay empty. A null title throws.
        /// </summary>
        public static void GetTargetWinPEVersionRangeFromCVATitle(string title, out string minDPWinPEVersion, out string maxDPWinPEVersion)
        {
            minDPWinPEVersion = maxDPWinPEVersion = string.Empty;

            for (int i = 0; i < winPEVersions.GetLength(0); i++)
            {
                string winPEName = string.Format("WinPE {0}", winPEVersions[i, 0]);
                // The text match ignores case. For example, "Driver Pack winpe 10 x64" sets
                // 10.0.10240 to 10.0.99999.
                if (title.IndexOf(winPEName, StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    minDPWinPEVersion = winPEVersions[i, 1];
                    maxDPWinPEVersion = winPEVersions[i, 2];
                }
            }
        }

        // Check if current config manager site server version is equal to or later than the provided minimum version.
        public static bool IsConfigMgrVersionOrLater(string minimumConfigMgrVersion, WqlConnectionManager connection)
        {
            // An empty site server version is passed straight to CompareVersion, and what that
            // returns decides the result.
            return VersionInfoHelper.CompareVersion(SccmOperations.GetSiteServerVersion(connection), minimumConfigMgrVersion) >= 0;
        }

        // Check for any whitespace or unknown starting values.
        public static bool IsOSArchitectureSupported(string architecture)
        {
            for (int i = 0; i < osArchitectures.GetLength(0); i++)
            {
                // Input is trimmed and lowered before comparing against column 0, so " X64 " is
                // accepted. Column 1 is not used here. A null architecture throws.
                if (osArchitectures[i, 0].CompareTo(architecture.Trim().ToLower()) == 0)
                    return true;
            }

            return false;
        }

        // These are the formats for the OSArchitectures which are picked up via SCCM (Implicitly for WinPE).
        public static string[,] osArchitectures = new string[2, 2] { { "x86", "0" }, { "x64", "9" } };

        /// <summary>
        /// Each row holds suffix, minimum and maximum. GetTargetWinPEVersionRangeFromCVATitle
        /// depends on the row order.
        /// </summary>
        private static string[,] winPEVersions = new string[4, 3] {
            { Windows8_1BootImageVersionSuffix, Windows8_1MinimumSupportedVersion, Windows8_1MaximumSupportedVersion },
            { Windows10BootImageVersionSuffix, Windows10MinimumSupportedVersion, Windows10MaximumSupportedVersion },
            { Windows8BootImageVersionSuffix, Windows8MinimumSupportedVersion, Windows8MaximumSupportedVersion },
            { Windows7BootImageVersionSuffix, Windows7MinimumSupportedVersion, Windows7MaximumSupportedVersion } };
    }
}
