/*
 * Wraps Configuration Manager provider calls in static helpers that take the caller's connection
 * and keep no state between calls. Lookups (site version, distribution points, packages by type,
 * name or version, driver categories) build WQL queries, and quoted values pass through
 * EscapeWqlValue. Failures become empty strings, empty collections, null or false plus a logged
 * message, not exceptions. Writers create or change provider objects, save them with Put and often
 * call Get afterwards to reload what was stored. All package lookups go through one
 * GetSccmPackages overload, which maps a ContainerItemType to a class name via GetSMSWMIClassName,
 * while the folder, category and task sequence helpers chain queries, creation and saves in a
 * fixed order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Diagnostics;
using System.Reflection;
using IXVEVO.Client.Common;
using IXVEVO.Client.SccmCommon.Properties;
using IXVEVO.Common.Utilities;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Serilog;
using System.Runtime.InteropServices;

namespace IXVEVO.Client.SccmCommon
{
    /// <summary>
    /// Holds only constants, nested enums and static methods, and keeps no instance state, so each
    /// call works only from the connection and objects passed to it.
    /// </summary>
    public class SccmOperations
    {
        public const string TaskSequenceApplyOSActionType = "SMS_TaskSequence_ApplyOperatingSystemAction";
        public const string TaskSequenceCmdLineActionType = "SMS_TaskSequence_RunCommandLineAction";
        public const string TaskSequenceApplyDriverPackageType = "SMS_TaskSequence_ApplyDriverPackageAction";
        public const string TaskSequencePartitionDiskAction = "SMS_TaskSequence_PartitionDiskAction";
        public const string TaskSequenceGroupType = "SMS_TaskSequence_Group";
        public const int MAX_PACKAGE_NAME_LENGTH = 50;
        public const int MAX_TASK_SEQUENCE_NAME_BEFORE_APPENDING_TSPKGID = 41;
        #region SCCM Information
      

        /// <summary>
        /// Get the version of the SCCM Site Server.
        /// It is used to make sure SCCM is installed and site serve is up running.
        /// 
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        public static string GetSiteServerVersion(ConnectionManagerBase connection = null)
        {
            // Any exception from the query or from reading properties ends in the catch and gives
            // an empty string. That is the same value as a null or empty result, so callers cannot
            // tell a failure from a missing site.
            try
            {
                var queryString = "SELECT * FROM SMS_Site";
                Log.Information("Running query " + queryString);
                var response = connection.QueryProcessor.ExecuteQuery(queryString);

                if (response == null)
                {
                    Log.Information("Failed to get the site information.");
                    return string.Empty;
                }
                else
                {
                    // read first item only
                    foreach (IResultObject siteInfo in response)
                    {
                        // Get loads the full instance before Version is read. The return inside
                        // the loop ends it after the first row, so with several SMS_Site rows only
                        // the first one's version is reported.
                        siteInfo.Get();
                        string siteServerVersion = siteInfo["Version"].StringValue;
                        Log.Information(FormatLogString.FormatLine(MethodInfo.GetCurrentMethod().Name, "SiteServerVersion", siteServerVersion));

                        return siteServerVersion;
                    }

                    // Reached when the query returned a result set with no rows.
                    return string.Empty;
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        ///  This routine queries SCCM for the list of Distribution Points
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="serverName"></param>
        /// <param name="siteCode"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetSiteDistributionPoint(ConnectionManagerBase connection, string serverName, string siteCode = null)
        {
            // Created before the try so that the null-response branch and the catch both hand back
            // the same dictionary, either empty or holding whatever was added before a failure.
            var distributionPoints = new Dictionary<string, string>();
            try
            {
                // A null site code leaves out the site filter, so the query asks for the
                // distribution points of every site.
                var queryString = "SELECT * FROM SMS_SystemResourceList WHERE RoleName='SMS Distribution Point'" + (siteCode == null ? string.Empty : " AND SiteCode='" + EscapeWqlValue(siteCode) + "'");

                Log.Information("Running query to select distribution points." + queryString);
                var response = connection.QueryProcessor.ExecuteQuery(queryString);

                if (response == null)
                {
                    Log.Information("Failed to get the distribution points.");
                    return distributionPoints;
                }
                else
                {
                    // Each row becomes one entry, keyed by NALPath, with the server name as its
                    // value. Dictionary.Add throws on a repeated NALPath, and the catch then
                    // returns the entries added so far, so a duplicate shortens the result instead
                    // of failing the call.
                    foreach (IResultObject dp in response)
                    {
                        string dpNalPath = dp["NALPath"].StringValue;
                        string dpServerName = dp["ServerName"].StringValue;

                        Log.Information(FormatLogString.FormatLine("", "NALPath={0}, server name={1}", dpNalPath, dpServerName));
                        distributionPoints.Add(dpNalPath, dpServerName);
                    }

                    return distributionPoints;
                }
            }
            catch (Exception)
            {
                return distributionPoints;
            }
        }

        /// <summary>
        /// Returns the version of the ADK installed.
        /// </summary>
        /// <returns>The version of the ADK installed, will be empty string if not installed.</returns>
        public static string GetADKVersion()
        {
            // Order matters: the first version whose dism.exe exists wins, so when both the 10 and
            // 8.1 kits are present the result comes from the 10 kit.
            string[] kitsVersions = { "10", "8.1", "8.0" };   // list in order of most current to oldest

            string wKitsRootLocation = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
            KitRegistryInfo kriObj = new KitRegistryInfo();

            // check each version
            foreach (var vers in kitsVersions)
            {
                // Default location under Program Files (x86)\Windows Kits\<version>, used when the
                // registry lookup gives a blank root.
                string adkRootKit = Path.Combine(wKitsRootLocation, "Windows Kits", vers + "", @"Assessment and Deployment Kit\Deployment Tools\amd64\DISM\dism.exe");
                string kitsRootLocation = kriObj.GetADKKitsRootLocation(vers);
                // A root from KitRegistryInfo that is not blank after trimming replaces the
                // default path, so a kit installed in another folder is still found.
                if (kitsRootLocation.Trim().Length > 0)
                {
                    adkRootKit = Path.Combine(kitsRootLocation, @"Assessment and Deployment Kit\Deployment Tools\amd64\DISM\dism.exe");
                }

                if (File.Exists(adkRootKit))
                {
                    var dismFileInfo = FileVersionInfo.GetVersionInfo(adkRootKit);
                    // Builds major.minor.build from the product version of dism.exe and drops the
                    // revision part. For example, product parts 10, 1 and 200 give the string
                    // 10.1.200.
                    var dismVersion = $"{dismFileInfo.ProductMajorPart}.{dismFileInfo.ProductMinorPart}.{dismFileInfo.ProductBuildPart}";
                    return dismVersion;
                }
            }

            // No candidate path held dism.exe, so the kit counts as not installed.
            return string.Empty;
        }

        /// <summary>
        /// Assign a SCCM package to a distribution point.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="packageId"></param>
        /// <param name="distributionPointNALPath"></param>
        /// <param name="siteCode"></param>
        public static void AssignPackageToDistributionPoint(ConnectionManagerBase connection, string packageId, string distributionPointNALPath, string siteCode)
        {
            try
            {
                // Creates a new SMS_DistributionPoint link object in memory. Nothing is written to
                // the provider until Put succeeds.
                var distributionPoint = connection.CreateInstance("SMS_DistributionPoint");
                distributionPoint["PackageID"].StringValue = packageId;
                distributionPoint["ServerNALPath"].StringValue = distributionPointNALPath;
                distributionPoint["SiteCode"].StringValue = siteCode;
                distributionPoint.Put();
                
                Log.Information($"Successfully assign the package {packageId} to the distribution point {distributionPointNALPath}.");
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, and the method returns normally either way. A
                // caller that must know whether the assignment happened has to check the provider
                // itself.
                Log.Error($"Failed to assign the package {packageId} to the distribution point {distributionPointNALPath} of the site {siteCode}. Error={ex.Message}");
            }
        }

        /// <summary>
        /// Tests exception to see if it's caused by msi with differing version. Can this exception be safely ignored?
        /// </summary>
        public static bool IsObjectVersionMismatchException(Exception exception = null)
        {
            var isVersionMismatch = false;

            // Only an SmsQueryException can match; null or any other exception type leaves the
            // result false. The extended status code is logged for every query exception, whether
            // or not it equals the tested value.
            if (exception is SmsQueryException)
            {
                var queryException = (SmsQueryException)exception;
                Log.Information("queryException ExtendedStatusErrorCode:" + queryException.ExtendStatusErrorCode.ToString());
                if (queryException.ExtendStatusErrorCode == 0x80480B00)
                {
                    isVersionMismatch = true;
                }
            }

            return isVersionMismatch;
        }

        public static bool IsDriverSourceMissingException(Exception exception = null)
        {
            var isMissingSourceFile = false;

            // Same test as IsObjectVersionMismatchException with a different extended status code;
            // null and other exception types give false.
            if (exception is SmsQueryException)
            {
                var queryException = (SmsQueryException)exception;
                Log.Information("queryException ExtendedStatusErrorCode:" + queryException.ExtendStatusErrorCode.ToString());
                if (queryException.ExtendStatusErrorCode == 0x40480715)
                {
                    isMissingSourceFile = true;
                }
            }

            return isMissingSourceFile;
        }

        /// <summary>
        /// Only writes to the log: the extended status code of an SmsQueryException, or a note that
        /// the exception is of another kind. It changes nothing and returns nothing.
        /// </summary>
        public static void DebugLogSmsQueryException(Exception exception = null)
        {
            if (exception is SmsQueryException)
            {
                var queryException = (SmsQueryException)exception;
                Log.Information("queryException ExtendedStatusErrorCode:" + queryException.ExtendStatusErrorCode.ToString());
            }
            else
            {
                Log.Information("Not an SMS query exception.");
            }
        }


        /// <summary>
        /// Gets the instanceID of object of given type, e.g. AdvertisementID, ConfigurationItem etc.
        /// </summary>
        /// <param name="itemObject">The object to get instanceID from</param>
        /// <param name="objectType">The type of the object</param>
        /// <returns>Instance ID of object</returns>
        public static string GetObjectInstanceID(IResultObject itemObject, ContainerItemType objectType)
        {
            // These argument checks run before the try, so their exceptions reach the caller,
            // while later failures are turned into a null result.
            if (itemObject == null)
            {
                throw new System.ArgumentException("itemObject", Resources.errorInvalidParameter);
            }
            // ContainerItemType defines no negative value, so this check only rejects integers
            // cast to the enum.
            if (objectType < 0)
            {
                throw new System.ArgumentException("objectType", Resources.errorInvalidParameter);
            }
            try
            {
                try
                {
                    // Get reloads the full instance before the ID property is read. Objects that
                    // throw NotImplementedException from Get are read as they are.
                    itemObject.Get();
                }
                catch (NotImplementedException)
                {
                    // probably wmi
                }
                string itemID = string.Empty;
                // Alias names in ContainerItemType share their values with the names used here, so
                // an alias such as OSImagePackage lands on the ImagePackage case. Kinds without a
                // case, such as None or UpdateGroup, fall to default and give an empty string.
                switch (objectType)
                {
                    case ContainerItemType.Advertisement:
                        itemID = itemObject[@"AdvertisementID"].StringValue;
                        break;
                    case ContainerItemType.ConfigurationItem:
                    case ContainerItemType.Driver:
                    case ContainerItemType.SoftwareUpdate:
                    case ContainerItemType.ConfigurationBaseline:
                        itemID = itemObject[@"CI_UniqueID"].StringValue;
                        break;
                    case ContainerItemType.Package:
                    case ContainerItemType.OperatingSystemInstallPackage:
                    case ContainerItemType.ImagePackage:
                    case ContainerItemType.BootImagePackage:
                    case ContainerItemType.TaskSequencePackage:
                    case ContainerItemType.DeviceSettingPackage:
                    case ContainerItemType.DriverPackage:
                        itemID = itemObject["PackageID"].StringValue;
                        break;
                    case ContainerItemType.Query:
                        itemID = itemObject["QueryID"].StringValue;
                        break;
                    case ContainerItemType.Report:
                        itemID = itemObject["ReportID"].StringValue;
                        break;
                    case ContainerItemType.MeteredProductRule:
                        itemID = itemObject["RuleID"].StringValue;
                        break;
                    case ContainerItemType.StateMigration:
                        itemID = itemObject["MigrationID"].StringValue;
                        break;
                    default:
                        break;
                }

                // There are three outcomes: the ID for a known kind, an empty string for a kind
                // without a case, and null from the catch when reading the property fails.
                return itemID;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the String value of the read only property from the input object.
        /// This function returns the value if the property is of type string.
        /// If not it returns an empty string.
        /// </summary>
        /// <param name="objectName"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public static string GetROStringProperty(IResultObject objectName, string propertyName)
        {
            // Every failure path returns an empty string, so an empty result cannot be told apart
            // from a property that exists and holds an empty value.
            Log.Information(FormatLogString.FormatMethodStart("GetROStringProperty"));

            if (objectName == null)
            {
                Log.Information(FormatLogString.FormatLine("GetROStringProperty", "objectName is null."));
                return string.Empty;
            }

            if (string.IsNullOrEmpty(propertyName))
            {
                Log.Information(FormatLogString.FormatLine("GetROStringProperty", "propertyName is not defined."));
                return string.Empty;
            }

            Log.Information(FormatLogString.FormatLine("GetROStringProperty", "propertyName", propertyName));

            try
            {
                try
                {
                    // Get loads the full instance so that the property list is complete. A
                    // NotImplementedException is ignored and the object is read as it is.
                    objectName.Get();
                }
                catch (NotImplementedException)
                {
                    // probably an old WMI object
                }

                string propertyValue = string.Empty;
                // A missing property, or one whose DataType name is not String (compared ignoring
                // case), leaves the value empty; no conversion from other types is tried.
                if (objectName.PropertyList.ContainsKey(propertyName) == true)
                {
                    Log.Information(FormatLogString.FormatLine("GetROStringProperty", "The property exists."));
                    if (String.Compare(objectName.Properties[propertyName].DataType.ToString(), "String", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // get the String value
                        Log.Information(FormatLogString.FormatLine("GetROStringProperty", "Get the value of the property."));
                        propertyValue = objectName.Properties[propertyName].StringValue;
                    }
                }
                
                Log.Information(FormatLogString.FormatLine("GetROStringProperty", propertyName, propertyValue));
                Log.Information(FormatLogString.FormatMethodEnd("GetROStringProperty"));

                return propertyValue;
            }
            catch (SmsQueryException qex)
            {
                // Provider errors log their extended status, details, inner exception, message and
                // stack trace, while other exceptions log only their message. Both return an empty
                // string.
                Log.Information($"Exception occurred in {MethodInfo.GetCurrentMethod().Name}()-qex: { qex.ExtendStatusErrorCode}\n{ qex.Details}\n{ qex.InnerException }\n{ qex.Message }\n{ qex.StackTrace }");
                return string.Empty;
            }
            catch (Exception ex)
            {
                Log.Information($"->GetROStringProperty:\tERROR:\tException catch statement reached in GetROStringProperty. Error message follows:Exception occurred in {MethodInfo.GetCurrentMethod().Name}()ex: { ex.Message }");
                return string.Empty;
            }
        }

        /// <summary>
        /// This routine "injects" the Task Sequence into the package.  Returns the package object.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="taskSequencePackage">package object</param>
        /// <param name="taskSequence"></param>
        /// <param name="error"></param>
        /// <param name="debugLogMessage"></param>
        /// <returns></returns>
        public static IResultObject AddTaskSequenceToPackage(WqlConnectionManager connection, IResultObject taskSequencePackage, IResultObject taskSequence, out string error, out string debugLogMessage)
        {
            // Both out values start empty. error is filled only by the catch, while
            // debugLogMessage collects the reason for the failures that throw no exception, so the
            // caller can log it.
            error = string.Empty;
            debugLogMessage = string.Empty;
            try
            {
                // SetSequence is called by class name on SMS_TaskSequencePackage, with the
                // sequence and the package as named input parameters.
                Dictionary<String, Object> inParams = new Dictionary<String, Object>();
                inParams.Add(@"TaskSequence", taskSequence);
                inParams.Add(@"TaskSequencePackage", taskSequencePackage);
                var methodRet = connection.ExecuteMethod(@"SMS_TaskSequencePackage", @"SetSequence", inParams);
                // The task sequence is disposed right after the call, so the caller must not use
                // that object again. If ExecuteMethod throws, this line is skipped and the object
                // is not disposed here.
                taskSequence.Dispose();

                // A null result or a nonzero ReturnValue counts as failure.
                if (methodRet == null || methodRet["ReturnValue"].IntegerValue != 0)
                {
                    debugLogMessage += FormatLogString.FormatLine("AddTaskSequenceToPackage", "Setting the sequence in the package returned null.");
                    return null;
                }

                string savedTaskSequence = string.Empty;
                // The path is read only when its ObjectValue is not null. A missing or empty path
                // fails the call with a debug message.
                if (methodRet["SavedTaskSequencePackagePath"].ObjectValue != null)
                    savedTaskSequence = methodRet["SavedTaskSequencePackagePath"].StringValue;
                if (String.IsNullOrEmpty(savedTaskSequence))
                {
                    debugLogMessage += FormatLogString.FormatLine("AddTaskSequenceToPackage", "The saved task sequence package path returned null.");
                    return null;
                }

                // The returned path points to the saved package. GetInstance loads it, and this
                // reloaded object, not the package passed in, is what the caller receives.
                IResultObject newTaskSequencePackage = connection.GetInstance(savedTaskSequence);
                
                // A missing object, or one whose class is not SMS_TaskSequencePackage, returns
                // null without adding anything to debugLogMessage.
                if (newTaskSequencePackage == null || String.Compare(newTaskSequencePackage.ObjectClass, @"SMS_TaskSequencePackage", StringComparison.OrdinalIgnoreCase) != 0)
                    return null;

                return newTaskSequencePackage;
            }
            catch (Exception ex)
            {
                debugLogMessage += FormatLogString.FormatLine("AddTaskSequenceToPackage", Resources.errorUnexpectedError);
                error = ex.ToString();
                return null;
            }
        }
      

        /// <summary>
        /// Gets a list of SCCM packages 
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="packageType">SMS package type to retrieve</param>
        /// <param name="error">error message returned</param>
        /// <returns>List of SCCM packages</returns>
        public static List<IResultObject> GetSccmPackages(WqlConnectionManager connection, ContainerItemType packageType, out string error)
        {
            // An empty filter gives the plain query Select * from <class>.
            return GetSccmPackages(connection, packageType, string.Empty, out error);
        }

        /// <summary>
        /// Gets a list of SCCM packages with the constraint.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="packageType">SMS package type to retrieve</param>
        /// <param name="filter">filter criteria</param>
        /// <param name="error">error message returned</param>
        /// <returns>List of SCCM packages</returns>
        public static List<IResultObject> GetSccmPackages(WqlConnectionManager connection, ContainerItemType packageType, string filter, out string error)
        {
            error = string.Empty;
            try
            {
                Log.Information(FormatLogString.FormatMethodStart("GetSccmPackages"));

                // A null return always means failure with error set; an empty list means the query
                // ran and found nothing.
                if (connection == null)
                {
                    Log.Information(FormatLogString.FormatLine("GetSccmPackages", "SMS connection is null. Display error to the user and exit the operation."));
                    error = Resources.errorNullConnection;
                    return null;
                }

                // Only DriverPackage, ImagePackage, OperatingSystemInstallPackage, SoftwareUpdate
                // and TaskSequencePackage (or their alias names) map to a class. Any other kind
                // stops here with a program error.
                string className = GetSMSWMIClassName(packageType);     // packageType is driver, OS image, bootimage, TS, state migration, WIM
                if (className.Length == 0)
                {
                    Log.Information(FormatLogString.FormatLine("GetSccmPackages", "The specified package type does not have the corresponding class name defined."));
                    // For a value shared by several enum names, .NET does not guarantee which name
                    // ToString returns, so the logged name may be an alias.
                    Log.Information(FormatLogString.FormatLine("GetSccmPackages", "packageType=", packageType.ToString()));
                    error = Resources.errorProgramError;
                    return null;
                }

                var queryString = string.Format("Select * from {0}", className);
                // The filter is appended after one space and must start with its own clause. For
                // example, SearchSccmPackageByName for X on an image package gives Select * from
                // SMS_ImagePackage  where NAME = 'X'. A null filter throws on Trim, and the catch
                // turns that into a null result with error set.
                if (filter.Trim().Length > 0)
                {
                    queryString = queryString + " " + filter;
                }

                Log.Information(FormatLogString.FormatLine("GetSccmPackages", "query", queryString));

                IResultObject queryResult = connection.QueryProcessor.ExecuteQuery(queryString);
                if (queryResult == null)
                {
                    Log.Information(FormatLogString.FormatLine("GetSccmPackages", "The query to get packages returned null."));
                    error = Resources.errorOSImagePackageListNull;
                    return null;
                }

                Log.Information(FormatLogString.FormatLine("GetSccmPackages", "queryResult is not null."));

                var packages = new List<IResultObject>();
                // The result rows are copied into a list so callers can count and index them. The
                // rows are not reloaded with Get.
                foreach (IResultObject package in queryResult)
                {
                    packages.Add(package);
                }

                Log.Information(FormatLogString.FormatLine("GetSccmPackages", "End"));

                return packages;
            }
            catch (Exception ex)
            {
                // The exception message becomes the error text and the method returns null, the
                // same shape as the checked failures above.
                Log.Error(FormatLogString.FormatLine("GetSccmPackages", Resources.errorUnexpectedError));
                Log.Error(FormatLogString.FormatErrorLine(ex.Message));

                error = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Checks if the SCCM package with the name exists.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="packageName">OS Image Package Name</param>
        /// <param name="packageType">SMS package type to retrieve</param>
        /// <param name="error">error message returned</param>
        /// <returns>bool representing whether the SCCM package exists or not</returns>
        public static bool DoesSccmPackageExist(WqlConnectionManager connection, string packageName, ContainerItemType packageType, out string error)
        {
            // False covers both an error (error set, list null) and no match (list empty). Callers
            // that must tell the two apart check error.
            List<IResultObject> packages = SearchSccmPackageByName(connection, packageName, packageType, out error);
            if (packages == null)
            {
                // An error happened.
                return false;
            }
            else
            {
                // Any count above zero counts as existing, so several packages with the same name
                // still give true.
                if (packages.Count == 0)
                {
                    // No matching package is found.
                    return false;
                }
                else
                {
                    // A matching package is found.
                    return true;
                }
            }
        }

        /// <summary>
        /// Searches the OS Image package with the name.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="packageName">OS Image Package Name</param>
        /// <param name="packageType">SMS package type to retrieve</param>
        /// <param name="error">error message returned</param>
        /// <returns>List of SCCM packages</returns>
        public static List<IResultObject> SearchSccmPackageByName(WqlConnectionManager connection, string packageName, ContainerItemType packageType, out string error)
        {
            // The name is escaped before it goes between single quotes, so a name containing an
            // apostrophe keeps the quoted literal intact.
            return GetSccmPackages(connection, packageType, string.Format(" where NAME = '{0}'", EscapeWqlValue(packageName)), out error);
        }

        /// <summary>
        /// Searches the SCCM package with the name and version (Package Image Version).
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="packageName">OS Image Package Name</param>
        /// <param name="packageVersion">Package Image Version</param>
        /// <param name="packageType">SMS package type to retrieve</param>
        /// <param name="error">error message returned</param>
        /// <returns>List of SCCM packages</returns>
        public static List<IResultObject> SearchSccmPackageByNameAndVersion(WqlConnectionManager connection, string packageName, string packageVersion, ContainerItemType packageType, out string error)
        {
            // Both the name and the version must match, and each is escaped on its own. The
            // version is compared as text against the VERSION property.
            return GetSccmPackages(connection, packageType, string.Format(" where NAME = '{0}' and VERSION = '{1}'", EscapeWqlValue(packageName), EscapeWqlValue(packageVersion)), out error);
        }

        // The older console's kit passes its log; errors come back through error as above.
        public static List<IResultObject> GetSccmPackages(WqlConnectionManager connection, ContainerItemType packageType, SimpleLog log, out string error)
        {
            // The log argument is not used. These overloads keep the signatures that take a
            // SimpleLog and forward to the overloads above.
            return GetSccmPackages(connection, packageType, out error);
        }

        /// <summary>
        /// Forwards without the log, like the overload above.
        /// </summary>
        public static bool DoesSccmPackageExist(WqlConnectionManager connection, string packageName, ContainerItemType packageType, SimpleLog log, out string error)
        {
            return DoesSccmPackageExist(connection, packageName, packageType, out error);
        }

        /// <summary>
        /// Forwards without the log; the result and error come from the name-and-version search.
        /// </summary>
        public static List<IResultObject> SearchSccmPackageByNameAndVersion(WqlConnectionManager connection, string packageName, string packageVersion, ContainerItemType packageType, SimpleLog log, out string error)
        {
            return SearchSccmPackageByNameAndVersion(connection, packageName, packageVersion, packageType, out error);
        }

        /// <summary>
        /// Marks the edited step's tree node as holding a broken reference, so the task-sequence
        /// editor does not save until the step is valid.
        /// </summary>
        public static void AddParentNodeToInvalidList(Microsoft.ConfigurationManagement.AdminConsole.TaskSequenceEditor.TaskSequenceEditorDialog rootDialog,
            Microsoft.ConfigurationManagement.AdminConsole.OsdCommon.SmsTreeNode parentNode, SimpleLog log)
        {
            // Does nothing when either argument is null or when the node is already stored. So
            // even with repeated calls while the step stays invalid, this method stores each node
            // at most once.
            if (rootDialog == null || parentNode == null || rootDialog.AllInvalidReferenceNodes.ContainsValue(parentNode))
            {
                return;
            }
            // A fresh Guid serves only as a unique key; lookups and removal both go by the node
            // value.
            rootDialog.AllInvalidReferenceNodes.Add(Guid.NewGuid(), parentNode);
        }

        public static void RemoveParentNodeFromInvalidList(Microsoft.ConfigurationManagement.AdminConsole.TaskSequenceEditor.TaskSequenceEditorDialog rootDialog,
            Microsoft.ConfigurationManagement.AdminConsole.OsdCommon.SmsTreeNode parentNode, SimpleLog log)
        {
            // The log parameter is not used here either.
            if (rootDialog == null || parentNode == null)
            {
                return;
            }
            // Iterates over a copy of the entries, because removing from the dictionary while
            // enumerating it would throw. Every entry holding this node is removed, whatever key
            // it was stored under.
            foreach (KeyValuePair<Guid, Microsoft.ConfigurationManagement.AdminConsole.OsdCommon.SmsTreeNode> entry in new List<KeyValuePair<Guid, Microsoft.ConfigurationManagement.AdminConsole.OsdCommon.SmsTreeNode>>(rootDialog.AllInvalidReferenceNodes))
            {
                if (entry.Value == parentNode)
                {
                    rootDialog.AllInvalidReferenceNodes.Remove(entry.Key);
                }
            }
        }
        #endregion

        #region private functions

        /// <summary>
        /// Escapes a value for use inside a quoted WQL string literal.
        /// </summary>
        /// <param name="value">value to escape</param>
        /// <returns>the escaped value, or null if the value is null</returns>
        private static string EscapeWqlValue(string value)
        {
            // Backslashes are doubled before quotes are escaped, so the backslash added for a
            // quote is not doubled again: O'Brien\x becomes O\'Brien\\x. A null input returns null
            // through the ?. operator, and string concatenation in the callers then yields an
            // empty literal.
            return value?.Replace(@"\", @"\\").Replace("'", @"\'");
        }

        /// <summary>
        /// Return SMS WMI Class name based on the package type.
        /// This routine returns a zero length string if the class name is not found.
        /// </summary>
        /// <param name="packageType">package type that we are looking for the SMS WMI class name</param>
        /// <returns>the SMS WMI class name, i.e. SMS_DriverPackage</returns>
        public static string GetSMSWMIClassName(ContainerItemType packageType)
        {
            // Returning an empty string instead of throwing lets GetSccmPackages report an
            // unsupported kind as a program error. SoftwareUpdate maps to the general SMS_Package
            // class.
            switch (packageType)
            {
                case ContainerItemType.DriverPackage:
                    return @"SMS_DriverPackage";
                case ContainerItemType.ImagePackage:
                    return @"SMS_ImagePackage";
                case ContainerItemType.OperatingSystemInstallPackage:
                    return @"SMS_OperatingSystemInstallPackage";
                case ContainerItemType.SoftwareUpdate:
                    return @"SMS_Package";
                case ContainerItemType.TaskSequencePackage:
                    return @"SMS_TaskSequencePackage";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the package id from the SCCM package instance.
        /// </summary>
        /// <param name="package"></param>
        /// <returns></returns>
        public static string GetPackageIdFromPackageInstance(IResultObject package)
        {
            // A null package gives null, while every failure inside GetROStringProperty gives an
            // empty string, so callers see two different failure values.
            if (package == null)
            {
                Log.Information(FormatLogString.FormatLine(MethodInfo.GetCurrentMethod().Name, "Input package is null. Can't get the package id."));
                return null;
            }

            return GetROStringProperty(package, @"PackageID");
        }

        public static bool AddDriverToDriverCategory(ConnectionManagerBase connection, IResultObject driverObject, String categoryName = null, Boolean oemFile = false)
        {
            try
            {
                // The ArgumentNullException thrown here is caught below, so a null connection
                // gives false instead of reaching the caller.
                if (connection == null)
                {
                    Log.Information("No connection available.");
                    throw new ArgumentNullException();
                }

                Log.Information("Creating or getting category " + categoryName);
                // Looks up the category by name and creates it only when it is missing. A null or
                // empty categoryName makes GetDriverCategory throw, and the catch below turns that
                // into false.
                IResultObject category = CreateDriverCategory(connection, categoryName);
                if (category == null)
                {
                    Log.Information("Failed to get/create driver category.");
                    return false;
                }
                // The drivers' CategoryInstance_UniqueIDs array stores this unique ID string, so
                // membership is both tested and added by this value.
                var categoryId = category["CategoryInstance_UniqueID"].StringValue;
                
                //GUID expected - if driverCategory is not a GUID, expecting this method to fail (or add to the wrong category)
                Log.Information("Existing category GUID: " + categoryId);

                //set driver objects CategoryInstanceIDs property
                Log.Information(driverObject["CategoryInstance_UniqueIDs"].ToString());
                
                System.Collections.ArrayList tempCategoryIDList = new System.Collections.ArrayList();


                // oem drivers will have null driver category list till they are added to the driver catalog

                // if this is an oem file and it is null, do not try to process any further and go to the creation of the category
                // make sure to make debug entries so support knows we might have an issue.

                if ((driverObject["CategoryInstance_UniqueIDs"].StringArrayValue == null) && oemFile)
                {
                    // Only an OEM driver may have a null ID array. For any other driver, a null
                    // array reaches AddRange, which throws, and the method returns false.
                    Log.Information(@"OEM file, ignoring null value for CategoryInstance_UniqueIDs and moving on to add category.");
                }
                else
                { 
                    // add anything that is there into the list, so the calling "put() does't delete any value in the list.
                    tempCategoryIDList.AddRange(driverObject["CategoryInstance_UniqueIDs"].StringArrayValue);

                    // check if category is already part of driver's category ids - no need to '.put()' if it already belongs to category
                    foreach (var id in tempCategoryIDList)
                    {
                        // Membership is an exact ordinal match on the unique ID. A match returns
                        // true without calling Put, so repeated calls do not add duplicates.
                        if ((string)id == categoryId)
                        {
                            Log.Information("Driver is already part of specified category.");
                            return true;
                        }
                    }
                }

                // driver is not already part of specified category, add category.
                // if our new value is the only one in the list,
                // make sure the string array is not recognized as null, otherwise the put() will fail with param is null.
                
                tempCategoryIDList.Add(categoryId);
                // The existing IDs plus the new one are written back as a string array. For an OEM
                // driver that had no IDs, the array holds only the new ID.
                driverObject["CategoryInstance_UniqueIDs"].StringArrayValue = (string[])tempCategoryIDList.ToArray(typeof(string));

                // Put saves the change, and Get reloads the driver so the caller's object reflects
                // what the provider stored.
                driverObject.Put();
                driverObject.Get();
                Log.Information("Driver added to category.");
                
                return true;
            }
            catch(Exception ex)
            {
                // Any failure, including a missing connection or category name, is logged with the
                // full exception text and reported to the caller only as false.
                Log.Error($@"Exception thrown while trying to add driver to categories.
{ex?.ToString()}");
                Log.Information(FormatLogString.FormatMethodEnd(MethodInfo.GetCurrentMethod().Name));

                return false;
            }
        }

        public static bool AddObjectToFolder(ConnectionManagerBase connection, string folderName, string objectId, int objectType, out IResultObject folder)
        {
            // folder is set only at the end of a successful call, and only from a matched existing
            // folder. When a new folder is created, it stays null even though the method returns
            // true.
            folder = null;

            try
            {
                Log.Information(FormatLogString.FormatMethodStart(MethodInfo.GetCurrentMethod().Name));

                // Finds folders by name for this object type; the loop below narrows the rows to a
                // top-level folder.
                var queryString = $"SELECT * FROM SMS_ObjectContainerNode WHERE Name LIKE '" + KitUtilities.WqlEscapeString(folderName) + $"' AND ObjectType=" + objectType;
                Log.Information("queryString:" + queryString);
                IResultObject queryResult = null;
                try
                {
                    queryResult = connection.QueryProcessor.ExecuteQuery(queryString);
                }
                catch (Exception ex)
                {
                    Log.Information("Error while trying to execute query:" + ex.ToString());
                    Log.Information(FormatLogString.FormatMethodEnd(MethodInfo.GetCurrentMethod().Name));
                    // A query failure is logged and then rethrown to the outer catch, which
                    // returns false.
                    throw;
                }


                IResultObject mFolderObj = null;
                int? mFolderID = null;

                if (queryResult == null)
                {
                    Log.Information("queryResult is null");
                }
                else
                {
                    foreach (IResultObject folderObj in queryResult)
                    {
                        // Only a folder with the same object type and a ParentContainerNodeID of
                        // zero is accepted, so a folder with the same name nested inside another
                        // folder is not used. The first such row wins.
                        if (folderObj[@"ObjectType"].IntegerValue == objectType && folderObj["ParentContainerNodeID"].IntegerValue == 0)
                        {
                            mFolderObj = folderObj;
                            Log.Information(string.Format("Matching folder object is found. {0}", folderObj["Name"].StringValue));
                            break;
                        }
                    }
                }

                if (mFolderObj == null)
                {
                    try
                    {
                        Log.Information("Creating a new folder.");
                        // The new folder is made at the top level. If creation throws, the object
                        // is not moved and false is returned.
                        mFolderID = CreateFolder(connection, folderName, objectType);
                    }
                    catch (Exception)
                    {
                        Log.Error("Failed to create folder; object will be left in root folder.");
                        Log.Information(FormatLogString.FormatMethodEnd(MethodInfo.GetCurrentMethod().Name));
                        return false;
                    }
                }
                else
                {
                    // ContainerNodeID is the numeric folder ID that the container item below
                    // points to.
                    mFolderID = mFolderObj["ContainerNodeID"].IntegerValue;
                }

                IResultObject mFolderItem = null;

                // Looks for an existing container item for the object, so the object is moved
                // instead of getting a second entry. Only the first row is used.
                queryString = "Select * From SMS_ObjectContainerItem Where InstanceKey='" + EscapeWqlValue(objectId) + "'";
                Log.Information($@"QueryString={queryString}");
                queryResult = connection.QueryProcessor.ExecuteQuery(queryString);
                if (queryResult != null)
                {
                    foreach (var o in queryResult)
                    {
                        mFolderItem = (IResultObject)o;
                        break;
                    }

                    if (mFolderItem != null)
                    {
                        Log.Information("Folder item is not null.");
                        // An item whose MemberID indexer returns null is discarded, and a new item
                        // is created instead.
                        if (mFolderItem[@"MemberID"] == null)
                        {
                            mFolderItem = null;
                            Log.Information("Folder item is defective (no member).");
                        }
                        else
                        {
                            Log.Information("Using existing SMS_ObjectContainerItem");
                        }
                    }

                    if (mFolderItem == null)
                    {
                        Log.Information("folderItem is null, creating a new one.");
                    }
                }

                if (mFolderItem == null)
                {
                    // create folder item if result object does not already exist
                    Log.Information("Creating new SMS_ObjectContainerItem");
                    // The new SMS_ObjectContainerItem exists only in memory until Put below.
                    mFolderItem = connection.CreateInstance("SMS_ObjectContainerItem");
                }

                if (mFolderItem == null)
                {
                    Log.Error("Unable to create or get folder, leaving object in root.");
                    Log.Information(FormatLogString.FormatMethodEnd(MethodInfo.GetCurrentMethod().Name));
                    return false;
                }
                else
                {
                    mFolderItem[@"InstanceKey"].StringValue = objectId;
                    mFolderItem[@"ObjectType"].IntegerValue = objectType;
                    // If CreateFolder returned null, reading Value throws
                    // InvalidOperationException, which the outer catch turns into false.
                    mFolderItem[@"ContainerNodeID"].IntegerValue = mFolderID.Value;
                    // Put saves the link, which places the object in the folder, and Get reloads
                    // the item from the provider.
                    mFolderItem.Put();
                    mFolderItem.Get();

                    Log.Information(FormatLogString.FormatMethodEnd(MethodInfo.GetCurrentMethod().Name));
                    folder = mFolderObj;
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Error($@"Exception thrown while trying to add SMS object to folder.
{ex?.ToString()}");
                Log.Information(FormatLogString.FormatMethodEnd(MethodInfo.GetCurrentMethod().Name));

                return false;
            }
        }

        /// <summary>
        /// Creates a top-level folder node (parent zero) for the object type and returns its
        /// ContainerNodeID. Provider exceptions are not caught here; AddObjectToFolder catches them
        /// around its call.
        /// </summary>
        public static int? CreateFolder(ConnectionManagerBase connection, string folderName, int objectType)
        {
            Log.Information("In CreateFolder");
            var folder = connection.CreateInstance(@"SMS_ObjectContainerNode");

            folder[@"Name"].StringValue = folderName;
            folder[@"ObjectType"].IntegerValue = objectType;
            folder[@"ParentContainerNodeID"].IntegerValue = 0;
            // Put saves the node, and Get reloads it before ContainerNodeID is read.
            folder.Put();
            folder.Get();

            if (folder == null)
            {
                return null;
            }
            else
            {
                return folder[@"ContainerNodeID"].IntegerValue;
            }
        }

        public static IResultObject CreateDriverCategory(ConnectionManagerBase connection, string name = null)
        {
            // Reusing an existing category means repeated calls with the same name do not create
            // duplicates. GetDriverCategory throws for a null or empty name, and this method does
            // not catch that exception.
            IResultObject category = GetDriverCategory(connection, name);
            if (category != null)
            {
                // category already existed
                return category;
            }
            category = connection.CreateInstance("SMS_CategoryInstance");
            if (category == null)
            {
                Log.Information("Failed to create driver category.");
                return null;
            }

            // The unique ID is the prefix DriverCategories: followed by a new GUID, so each
            // created category gets a distinct ID, which AddDriverToDriverCategory then stores on
            // drivers.
            string uniqueId = @"DriverCategories:" + Guid.NewGuid().ToString(); ;

            category[@"CategoryTypeName"].StringValue = @"DriverCategories";
            category[@"ParentCategoryInstanceID"].IntegerValue = 0;
            category[@"CategoryInstance_UniqueID"].StringValue = uniqueId;

            // The display name lives in an embedded SMS_Category_LocalizedProperties object inside
            // the LocalizedInformation array. The array is read, extended and written back with
            // SetArrayItems before Put.
            List<IResultObject> localizedInformation = category.GetArrayItems(@"LocalizedInformation");
            IResultObject locInfo = connection.CreateEmbeddedObjectInstance(@"SMS_Category_LocalizedProperties");
            if (locInfo == null)
            { 
                Log.Information("Failed to created embedded object instance for SMS_Category_LocalizedProperties");
                return null;
            }

            locInfo[@"CategoryInstanceName"].StringValue = name;
            // The locale ID is fixed, so the category gets its name in that single locale only.
            locInfo["LocaleID"].IntegerValue = 1033;
            localizedInformation.Add(locInfo);
            category.SetArrayItems(@"LocalizedInformation", localizedInformation);

            // Put saves the category, and Get reloads it so that values assigned by the provider,
            // such as CategoryInstanceID, are present on the returned object.
            category.Put();
            category.Get();
            int mCategoryID = category["CategoryInstanceID"].IntegerValue;
            Log.Information(@"Category " + name + " created.");
            return category;
        }

        public static IResultObject GetDriverCategory(ConnectionManagerBase connection, string name = null)
        {
            // A null or empty name throws instead of returning null, unlike the other lookups in
            // this class.
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentException();
            }

            // The lookup goes by localized name within the DriverCategories type, and the name is
            // escaped before it is quoted.
            var queryString = @"SELECT * FROM SMS_CategoryInstance WHERE CategoryTypeName='DriverCategories' AND LocalizedCategoryInstanceName='" + EscapeWqlValue(name) + @"'";
            Log.Information("Running query " + queryString);
            IResultObject response = connection.QueryProcessor.ExecuteQuery(queryString);

            if (response == null)
            {
                Log.Information("Driver category " + name + " does not exist.");
                return null;
            }
            else
            {
                foreach (IResultObject category in response)
                {
                    // Get loads each row fully before its name is compared. The first row whose
                    // name equals the requested one under an ordinal, case-sensitive comparison is
                    // returned.
                    category.Get();
                    int categoryId = category["CategoryInstanceID"].IntegerValue;
                    if (category["LocalizedCategoryInstanceName"].StringValue == name)
                    {
                        return category;
                    }
                }

                // Rows came back but none matched exactly; this gives null, as does a null
                // response, and CreateDriverCategory then creates a category.
                Log.Information("No matches for driver category " + name);
                return null;
            }
        }

        /// <summary>
        /// Values that the CheckSourceFolder method returns or reports as an extended status. The
        /// positive values are powers of two, but CheckDriverPackSourceFolder accepts only values
        /// the enum defines. SUCCESS and FAILURE_OTHER are second names for NoError and OtherError.
        /// </summary>
        public enum CheckDriverPackSourceFolderResult : int
        {
            NoError = 0,
            FolderNotUNCFormat = 1,
            CannotReadWriteFolder = 2,
            FolderNotEmpty = 4,
            FolderUsedByAnotherPackage = 8,

            OtherError = -1,

            // Names used by the kit's driver-pack import
            SUCCESS = NoError,
            FAILURE_OTHER = OtherError,
        }

        public static CheckDriverPackSourceFolderResult CheckDriverPackSourceFolder(ConnectionManagerBase connection, string folderPath = null)
        {
            // OtherError is the starting value. It remains the answer when the method returns
            // nothing or a value the enum does not define.
            CheckDriverPackSourceFolderResult ret = CheckDriverPackSourceFolderResult.OtherError;

            // Thrown before the try, so this exception reaches the caller.
            if (connection == null)
            {
                throw new ArgumentNullException();
            }

            Dictionary<string, object> param = new Dictionary<string, object>();
            // A null folderPath is passed on as the SourceFolder parameter without any check.
            param.Add("SourceFolder", folderPath);
            Log.Information(@"Executing method CheckSourceFolder on SMS_DriverPackage");
            IResultObject methodRet = null;
            try
            {
                methodRet = connection.ExecuteMethod("SMS_DriverPackage", "CheckSourceFolder", param);
            }
            catch (SmsException e)
            {
                // A provider error whose extended status equals one of the enum values is a check
                // result, not a failure, and is returned. Any other exception is rethrown to the
                // caller.
                if (e is SmsQueryException)
                {
                    SmsQueryException queryException = (SmsQueryException)e;
                    Log.Information("queryException ExtendedStatusErrorCode:" + queryException.ExtendStatusErrorCode.ToString());
                    if (Enum.IsDefined(typeof(CheckDriverPackSourceFolderResult), Convert.ToInt32(queryException.ExtendStatusErrorCode)))
                    {
                        ret = (CheckDriverPackSourceFolderResult)Convert.ToInt32(queryException.ExtendStatusErrorCode);
                        return ret;
                    }
                    else
                    {
                        throw e;
                    }
                }
                else
                {
                    throw e;
                }
            }
            if (methodRet != null)
            {
                // Result is read from the method's output. For example, 4 gives FolderNotEmpty,
                // while a combined value such as 6 is not defined in the enum and leaves
                // OtherError.
                int methodRetInt = methodRet["Result"].IntegerValue;
                // an unknown result leaves OtherError
                if (Enum.IsDefined(typeof(CheckDriverPackSourceFolderResult), methodRetInt))
                {
                    ret = (CheckDriverPackSourceFolderResult)methodRetInt;
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the message that describes the result of the driver pack source folder check.
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static string CheckDriverPackSourceFolderResultString(CheckDriverPackSourceFolderResult result)
        {
            // The other-error text is the default, so OtherError, its FAILURE_OTHER name and any
            // undefined value all map to it. Alias names share values with the cases, so SUCCESS
            // selects the no-error text.
            var retMessage = ErrorStrings.checkDriverPackFolderOtherError;
            switch (result)
            {
                case CheckDriverPackSourceFolderResult.NoError:
                    retMessage = ErrorStrings.checkDriverPackFolderNoError;
                    
                    break;
                case CheckDriverPackSourceFolderResult.FolderNotUNCFormat:
                    retMessage = ErrorStrings.checkDriverPackFolderNotUNCFormat;
                    break;
                case CheckDriverPackSourceFolderResult.CannotReadWriteFolder:
                    retMessage = ErrorStrings.checkDriverPackFolderCannotRWFolder;
                    break;
                case CheckDriverPackSourceFolderResult.FolderNotEmpty:
                    retMessage = ErrorStrings.checkDriverPackFolderNotEmpty;
                    break;
                case CheckDriverPackSourceFolderResult.FolderUsedByAnotherPackage:
                    retMessage = ErrorStrings.checkDriverPackFolderUsedByAnotherPkg;
                    break;
                default:
                    break;
            }

            return retMessage;
        }

        /// <summary>
        /// Folder object kinds used by the ID and package helpers; AddObjectToFolder takes the
        /// plain int instead. Alias names repeat existing values, so switch statements over the
        /// main names also handle them, and Enum.ToString on such a value may return either name.
        /// </summary>
        public enum ContainerItemType
        {
            None = 0,
            Package = 2,
            Advertisement = 3,
            Query = 7,
            Report = 8,
            MeteredProductRule = 9,
            ConfigurationItem = 11,
            OperatingSystemInstallPackage = 14,
            StateMigration = 17,
            ImagePackage = 18,
            BootImagePackage = 19,
            TaskSequencePackage = 20,
            DeviceSettingPackage = 21,
            DriverPackage = 23,
            Driver = 25,
            SoftwareUpdate = 1011,
            ConfigurationBaseline = 2011,

            // Names the older console's kit uses for the same folder kinds.
            OSImagePackage = ImagePackage,
            OSInstallPackage = OperatingSystemInstallPackage,
            DriverPackages = DriverPackage,
            DeviceSettingsPackage = DeviceSettingPackage,
            DataMigration = StateMigration,
            Package_2 = Package,
            Advertisement_3 = Advertisement,
            Query_7 = Query,
            Report_8 = Report,
            MeteredProductRule_9 = MeteredProductRule,
            Baselines_11 = ConfigurationItem,
            Migration_17 = StateMigration,
            ClientPackage_18 = ImagePackage,
            sms_boot_image_package_19 = BootImagePackage,
            sms_image_package_20 = TaskSequencePackage,
            sms_os_image_package_21 = DeviceSettingPackage,
            sms_driverpackage_23 = DriverPackage,
            BaselineTask_25 = Driver,
            DeployedBaseline_1011 = SoftwareUpdate,
            HotfixRule_2011 = ConfigurationBaseline,
            // Kinds with no folder type of their own here; no caller passes them.
            StatusFilterRule = 1,
            UpdateList = 1012,
            UpdateGroup = 1013,
        }

        public enum PackageFlags
        {
            Normal = 0,
            PackageShare = 128,
            PXEServicePoint = 1024,
        }
        #endregion
    }
}
