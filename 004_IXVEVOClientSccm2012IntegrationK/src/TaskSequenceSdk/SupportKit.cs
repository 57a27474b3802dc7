using System;
using System.Collections.Generic;
using IXVEVO.Client.SccmCommon;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Serilog;

namespace IXVEVO.SCCM.SDK.TaskSequence
{
    /// <summary>
    /// Site look-ups and changes around task sequences. The methods without a connection use the
    /// console's (WMIConnection(null)).
    /// </summary>
    public static class SupportKit
    {
        /// <summary>
        /// The task sequence packages of the site: PackageID, Name.
        /// </summary>
        public static List<KeyValuePair<string, string>> GetAllTaskSequencePackage()
        {
            List<KeyValuePair<string, string>> packages = new List<KeyValuePair<string, string>>();
            string error;
            List<IResultObject> found = SccmOperations.GetSccmPackages(new WMIConnection(null).Connection as WqlConnectionManager, SccmOperations.ContainerItemType.TaskSequencePackage, out error);
            foreach (IResultObject package in found ?? new List<IResultObject>())
            {
                packages.Add(new KeyValuePair<string, string>(package["PackageID"].StringValue, package["Name"].StringValue));
            }
            return packages;
        }

        /// <summary>
        /// The distribution points of the console's site: NAL path, server name.
        /// </summary>
        public static Dictionary<string, string> GetAllDistributionPoint()
        {
            WMIConnection site = new WMIConnection(null);
            return SccmOperations.GetSiteDistributionPoint(site.Connection, site.ServerSiteName, site.ServerSiteCode);
        }

        /// <summary>
        /// Sends the package to the distribution point of the connected site with that server name
        /// (a new SMS_DistributionPoint). False when there is no such distribution point or the
        /// site refuses.
        /// </summary>
        public static bool DistributeTaskSequencePackage(ConnectionManagerBase connection, string distributionPoint, string packageId)
        {
            string siteCode = (string)connection.NamedValueDictionary["ConnectedSiteCode"];
            foreach (KeyValuePair<string, string> dp in SccmOperations.GetSiteDistributionPoint(connection, null, siteCode))
            {
                if (string.Equals(dp.Value, distributionPoint, StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        IResultObject distribution = connection.CreateInstance("SMS_DistributionPoint");
                        distribution["PackageID"].StringValue = packageId;
                        distribution["ServerNALPath"].StringValue = dp.Key;
                        distribution["SiteCode"].StringValue = siteCode;
                        distribution.Put();
                        return true;
                    }
                    catch (SmsException e)
                    {
                        Log.Error("Failed to distribute the task sequence " + packageId + " to " + distributionPoint + ": " + e.Message);
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Deletes the task sequence package from the console's site.
        /// </summary>
        public static void DeleteSingleTaskSequence(string packageId)
        {
            new WMIConnection(null).Connection.GetInstance("SMS_TaskSequencePackage.PackageID='" + packageId + "'").Delete();
        }
    }
}
