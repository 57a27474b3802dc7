using System;
using System.Linq;
using System.Text.RegularExpressions;
using IXVEVO.Client.SccmCommon;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Serilog;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// Look-ups shared by the wizard pages and the import.
    /// </summary>
    public static class ImportDriverPackCommon
    {
        /// <summary>
        /// The site's software package (SMS_Package) with this name and version, or null.
        /// </summary>
        public static IResultObject GetExistingSoftwarePack(string name, string version, ConnectionManagerBase connection)
        {
            // The site operations look SMS_Package up under the SoftwareUpdate type.
            return GetExistingPackage(name, version, connection, SccmOperations.ContainerItemType.SoftwareUpdate);
        }

        /// <summary>
        /// The site's driver package (SMS_DriverPackage) with this name and version, or null.
        /// </summary>
        public static IResultObject GetExistingDriverPack(string name, string version, ConnectionManagerBase connection)
        {
            return GetExistingPackage(name, version, connection, SccmOperations.ContainerItemType.DriverPackage);
        }

        private static IResultObject GetExistingPackage(string name, string version, ConnectionManagerBase connection, SccmOperations.ContainerItemType type)
        {
            string error;
            var packages = SccmOperations.SearchSccmPackageByNameAndVersion(connection as WqlConnectionManager, name, version, type, out error);
            if (!string.IsNullOrEmpty(error))
            {
                Log.Error($"Looking up package {name} {version}: {error}");
            }
            return packages?.FirstOrDefault();
        }

        /// <summary>
        /// A product filter is valid when the product lists can match with it: its words are
        /// matched as a regular expression.
        /// </summary>
        public static bool IsFilterStringValid(string filter)
        {
            try
            {
                new Regex(filter);
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
