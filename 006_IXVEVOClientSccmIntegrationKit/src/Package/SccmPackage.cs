/*
 * Creates, upgrades and removes Configuration Manager packages: it copies local source files to a
 * share on the site server, writes or updates an SMS_Package object through a connection from
 * GetConnection, and files the package into a named root folder. Derived classes supply the
 * package identity by overriding ExpectedPackageName, IsDeploymentPackage and
 * InitializeDoNotRemoveDirList. A normal install is LoadCVAData, which reads the name, version and
 * description, then InstallPackage, which finds or creates the package, copies files and then
 * calls AddObjectToFolder. UninstallPackage deletes the server object and then walks the source
 * tree with DeleteDirectory, keeping any directory protected by doNotRemoveDirList. InstallMOF and
 * UninstallMOF compile or delete a WMI class in the site namespace.
 */
using System;
using System.Management;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using IXVEVO.Client.Common;
using IXVEVO.Client.SccmCommon;
using IXVEVO.Client.SccmIntegrationKit.Properties;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;

namespace IXVEVO.Client.SccmIntegrationKit.Package
{
    /// <summary>
    /// Abstract class for SCCM Packages; all SCCM Packages must extend this class.
    /// </summary>
    public abstract class SccmPackage
    {
        /// <summary>
        /// Fallback file name that LoadCVAData looks for in LocalSourcePath when no *.cva file is
        /// there.
        /// </summary>
        private string packageInfoFile = "packageinfo.cfg";
        /// <summary>
        /// Directory name suffixes that DeleteDirectory must keep; it is filled only through the
        /// virtual InitializeDoNotRemoveDirList, and the comparison is case-insensitive.
        /// </summary>
        protected List<string> doNotRemoveDirList = new List<string>();
        /// <summary>
        /// May be null; the protected WriteLog helpers check for null, but most methods here pass
        /// it straight to SimpleLog.
        /// </summary>
        protected SimpleLog log;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="log"></param>
        /// <param name="localSourcePath"></param>
        public SccmPackage(SimpleLog log, string localSourcePath)
        {
            // PackageName is not set by this constructor, so it stays null until SetPackageName or
            // LoadCVAData runs; the IsPackagePresent and GetInstalledPackageInstance queries
            // depend on it.
            this.LocalSourcePath = localSourcePath;
            this.log = log;
            this.FinalTargetPath = string.Empty;
            InitializeDoNotRemoveDirList();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="log"></param>
        public SccmPackage(SimpleLog log)
        {
            this.log = log;
            // A virtual property read from a base constructor runs the derived override before the
            // derived constructor body, so overrides of ExpectedPackageName and
            // InitializeDoNotRemoveDirList must not rely on state that constructor sets.
            this.PackageName = this.ExpectedPackageName;
            this.FinalTargetPath = string.Empty;
            InitializeDoNotRemoveDirList();
        }

        /// <summary>
        /// Expected name of the package.
        /// </summary>
        public virtual string ExpectedPackageName
        {
            get
            {
                // InstallPackage refuses to run while this is empty, so every installable package
                // must override it.
                return string.Empty;
            }
        }

        /// <summary>
        /// Folder name on the server where this package is put.
        /// </summary>
        public virtual string ServerFolderName
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// If the package is a DeploymentPackage, as opposed to a SupportPackage.
        /// </summary>
        public virtual bool IsDeploymentPackage
        {
            get
            {
                // GetTargetPath reads this to choose between the deployment and the support
                // package share path.
                return false;
            }
        }

        /// <summary>
        /// Local path of the package source files.
        /// </summary>
        public string LocalSourcePath
        {
            get;
            protected set;
        }

        /// <summary>
        /// Name of the package.
        /// </summary>
        public string PackageName
        {
            get;
            protected set;
        }

        /// <summary>
        /// Description of the package.
        /// </summary>
        public string PackageDescription
        {
            get;
            protected set;
        }

        /// <summary>
        /// Softpaq number of the package.
        /// </summary>
        public string SoftpaqNumber
        {
            get;
            protected set;
        }

        /// <summary>
        /// Version of the package.
        /// </summary>
        public CVAVersionV2 PackageVersion
        {
            // Null until LoadCVAData runs; InstallPackage calls ToString on it, so it must be
            // loaded first.
            get;
            protected set;
        }

        /// <summary>
        /// Path on the server where the package files were put.
        /// </summary>
        public string FinalTargetPath
        {
            // Empty until InstallPackage completes, when it holds the share path the files were
            // copied to.
            get;
            protected set;
        }

        /// <summary>
        /// Fix a WMI query string so that it works correctly.
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public static string FixWmiQueryString(string query)
        {
            // Null and empty input are returned unchanged.
            if (!String.IsNullOrEmpty(query))
            {
                // In a WQL LIKE pattern an underscore matches any single character; wrapping it in
                // brackets makes it match only a literal underscore, so "A_B" becomes "A[_]B".
                query = query.Replace("_", "[_]");
                // Doubles each single quote so the value can be placed inside the single-quoted
                // literal of the queries built below, for example "O'Neil" becomes "O''Neil".
                query = query.Replace("'", "''");
            }

            return query;
        }

        /// <summary>
        /// Get the Instance ID of an item for adding to a folder.
        /// </summary>
        /// <param name="itemObject"></param>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public static string GetObjectInstanceID(IResultObject itemObject, SccmOperations.ContainerItemType objectType)
        {
            if (null == itemObject)
            {
                // Both argument checks throw before any server call is made.
                throw new System.ArgumentException("itemObject", Resources.errorInvalidParameter);
            }
            else if ((int)objectType < 0)
            {
                throw new System.ArgumentException("objectType", Resources.errorInvalidParameter);
            }
            try
            {
                // Get refreshes the object from the server so the ID properties read below are
                // populated; implementations that do not support it throw NotImplementedException,
                // which is ignored so the cached values are used.
                try
                {
                    // Try to get item.
                    itemObject.Get();
                }
                catch (System.NotImplementedException)
                {
                }

                // A type not listed in the switch leaves this empty, so the caller gets an empty
                // string rather than null.
                string instanceId = String.Empty;

                // Get ID depending on type.
                switch (objectType)
                {
                    case SccmOperations.ContainerItemType.Advertisement:
                        instanceId = itemObject["AdvertisementID"].StringValue;
                        break;
                    case SccmOperations.ContainerItemType.Package:
                    case SccmOperations.ContainerItemType.DriverPackage:
                    case SccmOperations.ContainerItemType.OperatingSystemInstallPackage:
                    case SccmOperations.ContainerItemType.ImagePackage:
                    case SccmOperations.ContainerItemType.BootImagePackage:
                    case SccmOperations.ContainerItemType.DeviceSettingsPackage:
                        instanceId = itemObject["PackageID"].StringValue;
                        break;
                    case SccmOperations.ContainerItemType.StatusFilterRule:
                        instanceId = itemObject["RuleID"].StringValue;
                        break;
                    case SccmOperations.ContainerItemType.Query:
                        instanceId = itemObject["QueryID"].StringValue;
                        break;
                    case SccmOperations.ContainerItemType.Report:
                        instanceId = itemObject["ReportID"].StringValue;
                        break;
                    case SccmOperations.ContainerItemType.ConfigurationItem:
                    case SccmOperations.ContainerItemType.SoftwareUpdate:
                    case SccmOperations.ContainerItemType.UpdateList:
                    case SccmOperations.ContainerItemType.UpdateGroup:
                        instanceId = itemObject["CI_UniqueID"].StringValue;
                        break;
                    case SccmOperations.ContainerItemType.DataMigration:
                        instanceId = itemObject["MigrationID"].StringValue;
                        break;
                }

                // Any exception while refreshing or reading the property falls through to the null
                // return below, so callers must handle both null and empty.
                return instanceId;
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Create a folder on the server.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="folderName"></param>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public int? CreateFolder(ConnectionManagerBase connection, string folderName, int objectType)
        {
            SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart(System.Reflection.MethodBase.GetCurrentMethod().Name), log);
            // Builds a new folder node at the root, Put writes it to the server and Get re-reads
            // it so the server-assigned ContainerNodeID can be returned.
            IResultObject newFolder = connection.CreateInstance("SMS_ObjectContainerNode");

            newFolder["Name"].StringValue = folderName;
            newFolder["ObjectType"].IntegerValue = objectType;
            // A parent ID of 0 places the folder at the root, which is the level AddObjectToFolder
            // searches.
            newFolder["ParentContainerNodeID"].IntegerValue = 0;

            newFolder.Put();
            newFolder.Get();

            if (null == newFolder)
            {
                return null;
            }

            SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd(System.Reflection.MethodBase.GetCurrentMethod().Name), log);
            return newFolder["ContainerNodeID"].IntegerValue;
        }

        /// <summary>
        /// Add an object to a folder on the server.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="folderName"></param>
        /// <param name="objectId"></param>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public bool AddObjectToFolder(ConnectionManagerBase connection, string folderName, string objectId, int objectType)
        {
            SimpleLog.WriteDebugLog("In AddObjectToFolder", log);
            // LIKE with the escaped name and no wildcards acts as a name match in which only the
            // escaped characters are treated literally.
            string queryString = "SELECT * FROM SMS_ObjectContainerNode WHERE Name LIKE '" + FixWmiQueryString(folderName) + "' AND ObjectType=" + objectType;
            SimpleLog.WriteDebugLog("queryString:" + queryString, log);

            IResultObject queryResult = null;

            try
            {
                queryResult = connection.QueryProcessor.ExecuteQuery(queryString);
            }
            catch (System.Exception ex)
            {
                // The failure is logged and rethrown, so a query error leaves this method through
                // an exception rather than a false return.
                SimpleLog.WriteDebugLog("Error while trying to execute query:" + ex.ToString(), log);
                throw;
            }

            IResultObject queryResultObject = null;
            int? containerNodeId = null;

            if (null == queryResult)
            {
                SimpleLog.WriteDebugLog("queryResult is null", log);
            }

            foreach (IResultObject obj in queryResult)
            {
                // The type is checked again and only a root-level node (parent 0) is accepted; the
                // first one found is used when several share the name.
                if (obj["ObjectType"].IntegerValue == objectType)
                {
                    if (obj["ParentContainerNodeID"].IntegerValue == 0)
                    {
                        queryResultObject = obj;
                        break;
                    }
                }
            }

            // With no root folder of that name and type, one is created; a creation failure is
            // logged and returns false, leaving the object wherever it already is.
            if (null == queryResultObject)
            {
                try
                {
                    SimpleLog.WriteDebugLog("Creating a new folder.", log);
                    containerNodeId = CreateFolder(connection, folderName, objectType);
                }
                catch (System.Exception)
                {
                    // Couldn't create a folder; maybe we don't have rights, etc.
                    // Log the exception and continue moving to the next item; we'll leave
                    // this one in the root folder or wherever it currently is for now.
                    SimpleLog.WriteLog("Failed to create folder; object will be left in root folder.", log);
                    return false;
                }
            }
            else
            {
                // Reuses the existing folder's node ID for the container item.
                containerNodeId = queryResultObject["ContainerNodeID"].IntegerValue;
            }

            IResultObject folderItem = null;
            // Looks up an existing folder membership for the object so the object is moved rather
            // than given a second membership.
            string folderItemQueryString = "Select * From SMS_ObjectContainerItem Where InstanceKey='" + objectId + "'";
            queryResult = connection.QueryProcessor.ExecuteQuery(folderItemQueryString);

            // There should not really be more than 1 result here for a given ID.
            // But it can happen in edge cases, so we protect against it.
            if (null != queryResult)
            {
                // Only the first membership found is used.
                foreach (IResultObject miscFolderItem in queryResult)
                {
                    folderItem = miscFolderItem;
                    break;
                }
                if (null != folderItem)
                {
                    folderItem.AutoRefresh = true;
                    // A membership without a MemberID is dropped and replaced by a new instance
                    // below.
                    if (null == folderItem["MemberID"])
                    {
                        folderItem = null;
                    }
                    else
                    {
                        SimpleLog.WriteDebugLog("Using existing SMS_ObjectContainerItem", log);
                    }
                }

                if (null == folderItem)
                {
                    SimpleLog.WriteDebugLog("folderItem is null, creating a new one.", log);
                }
            }

            if (null == folderItem)
            {
                SimpleLog.WriteDebugLog("Creating new SMS_ObjectContainerItem", log);
                folderItem = connection.CreateInstance("SMS_ObjectContainerItem");
            }

            if (null == folderItem)
            {
                SimpleLog.WriteLog("Unable to create or get folder, leaving object in root.", log);
                return false;
            }

            // Whether reused or new, the item is pointed at the target folder and Put writes it to
            // the server; true is returned without checking the write.
            folderItem["InstanceKey"].StringValue = objectId;
            folderItem["ObjectType"].IntegerValue = objectType;
            folderItem["ContainerNodeID"].IntegerValue = (int)containerNodeId;
            folderItem.Put();

            return true;
        }

        /// <summary>
        /// Install a MOF file on the server.
        /// </summary>
        /// <param name="mofFilePath"></param>
        /// <param name="siteCode"></param>
        /// <returns></returns>
        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        public static int InstallMOF(string mofFilePath, string siteCode) {
            FileInfo fi = null;
            StreamReader sw = null;
            int exitCode = 255;

            // The placeholder REPLACESITECODE is replaced and the result is written back over the
            // caller's file, so the source MOF is changed on disk and a second call finds no
            // placeholder to replace.
            fi = new FileInfo(mofFilePath);
            sw = fi.OpenText();
            string fileContents = sw.ReadToEnd();
            sw.Close();
            fileContents = fileContents.Replace("REPLACESITECODE", siteCode);
            File.WriteAllText(mofFilePath, fileContents);

            string tempMofFileName = Path.GetFileName(mofFilePath);

            // The compiled copy is placed in the TEMP directory under the same file name,
            // overwriting any earlier copy there.
            File.Copy(mofFilePath, Environment.GetEnvironmentVariable("TEMP") + Path.DirectorySeparatorChar + tempMofFileName, true);

            string processName = "mofcomp.exe";

            Process writeMofProcess = new Process();
            writeMofProcess.StartInfo.CreateNoWindow = true;
            writeMofProcess.StartInfo.FileName = processName;
            // The path is quoted so a TEMP directory containing spaces is passed to mofcomp.exe as
            // a single argument.
            writeMofProcess.StartInfo.Arguments = "\"" + Environment.GetEnvironmentVariable("TEMP") + Path.DirectorySeparatorChar + tempMofFileName + "\"";
            writeMofProcess.StartInfo.UseShellExecute = false;
            writeMofProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

            bool foundProcess = writeMofProcess.Start();

            if (!foundProcess)
            {
                throw new Exception(String.Format("{0} {1} failed to start", writeMofProcess.StartInfo.FileName, writeMofProcess.StartInfo.Arguments));
            }
            else
            {
                // The call blocks until mofcomp.exe ends; its exit code is returned as is, so 0
                // from the compiler is the caller's success value.
                writeMofProcess.WaitForExit();

                exitCode = writeMofProcess.ExitCode;

                try
                {
                    // A failure to delete the temporary copy does not change the returned exit
                    // code.
                    File.Delete(Environment.GetEnvironmentVariable("TEMP") + Path.DirectorySeparatorChar + tempMofFileName);
                }
                catch
                {
                    // This is just cleanup.
                }
            }

            return exitCode;
        }

        /// <summary>
        /// Uninstall a MOF on the server.
        /// </summary>
        /// <param name="mofFilePath"></param>
        /// <param name="siteCode"></param>
        /// <returns></returns>
        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        public int UninstallMOF(string mofFilePath, string siteCode)
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart(System.Reflection.MethodBase.GetCurrentMethod().Name), log);
                SimpleLog.WriteLog("Reference MOF file:" + mofFilePath, log);
                // Make sure mofFilePath is valid.
                if (String.IsNullOrEmpty(mofFilePath) || !File.Exists(mofFilePath))
                {
                    // This exception is caught by this method's own catch block, so a missing or
                    // empty path returns 1 rather than throwing to the caller.
                    SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd(System.Reflection.MethodBase.GetCurrentMethod().Name), log);
                    throw new ArgumentException("One or more arguments are invalid");
                }

                string resourceName = string.Empty;

                // Matches a class declared with a base class, such as "class MyInventory : Base",
                // capturing "MyInventory"; every line is scanned and the last match in the file
                // wins.
                Regex reClassName = new Regex("class\\s+(\\w+)\\s+:", RegexOptions.ECMAScript);
                string[] lines = File.ReadAllLines(mofFilePath);
                foreach (string line in lines)
                {
                    Match matches = reClassName.Match(line);
                    if (matches.Success)
                    {
                        resourceName = matches.Groups[1].Value;
                    }
                }

                // A file with no matching declaration returns 1 and nothing is deleted.
                if (String.IsNullOrEmpty(resourceName))
                {
                    SimpleLog.WriteLog("Could not locate class name in target MOF file.", log);
                    SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd(System.Reflection.MethodBase.GetCurrentMethod().Name), log);
                    return 1;
                }

                // Builds the WMI class path in the site namespace, for example site code XYZ and
                // class MyInventory give \root\SMS\site_XYZ:MyInventory, and deletes that class.
                ManagementClass managementObject = new ManagementClass(String.Format("\\root\\SMS\\site_{0}:{1}", siteCode, resourceName));
                managementObject.Delete();
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd(System.Reflection.MethodBase.GetCurrentMethod().Name), log);

                return 0;
            }
            catch (System.Exception ex)
            {
                // Any failure, including a class that does not exist, is logged and reported as 1;
                // success is 0.
                SimpleLog.WriteLog(ex.Message, log);
                return 1;
            }
        }

        /// <summary>
        /// Get the ConnectionManagerBase object; this is used to interact with SCCM in a safer manner.
        /// </summary>
        /// <param name="serverName"></param>
        /// <returns></returns>
        public ConnectionManagerBase GetConnection(string serverName)
        {
            SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart(System.Reflection.MethodBase.GetCurrentMethod().Name), log);
            try
            {
                // The connection is created with an empty named-values dictionary; after Connect,
                // GetTargetPath reads ServerName and ConnectedSiteCode from the connection's
                // dictionary.
                SmsNamedValuesDictionary namedVals = new SmsNamedValuesDictionary();

                WqlConnectionManager connection = new WqlConnectionManager(namedVals);

                connection.Connect(serverName);

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd(System.Reflection.MethodBase.GetCurrentMethod().Name), log);
                return connection;
            }
            catch (SmsException e)
            {
                // Provider and access failures are logged and give null, which InstallPackage
                // turns into PackageActionFailure; other exception types propagate to the caller.
                SimpleLog.WriteLog(e.ToString(), log);
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd(System.Reflection.MethodBase.GetCurrentMethod().Name), log);

                return null;
            }
            catch (UnauthorizedAccessException e)
            {
                SimpleLog.WriteLog(e.ToString(), log);
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd(System.Reflection.MethodBase.GetCurrentMethod().Name), log);

                return null;
            }
        }

        /// <summary>
        /// Upgrade the package; this is used for package version upgrade.
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        public virtual bool UpgradePackage(ConnectionManagerBase connection)
        {
            // The base class has no upgrade behaviour and reports false; derived packages override
            // it.
            return false;
        }

        /// <summary>
        /// Uninstall this package.
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        public PackageActionResult UninstallPackage(ConnectionManagerBase connection)
        {
            try
            {
                SimpleLog.WriteLog(FormatLogString.FormatLine("", "Uninstalling package" + this.ExpectedPackageName), log);

                // Only the first package whose name matches PackageName is removed.
                IResultObject myPackage = GetInstalledPackageInstance(connection) as IResultObject;

                if (null == myPackage)
                {
                    return PackageActionResult.PackageNotFound;
                }

                // The source path and ID are read before Delete so they remain available for
                // logging and for removing the files afterwards.
                string sourcePath = myPackage["PkgSourcePath"].StringValue;

                string packageId = myPackage["PackageID"].StringValue;

                myPackage.Delete();

                SimpleLog.WriteLog(FormatLogString.FormatLine("", "Package {0} with ID {1} has been deleted.", this.ExpectedPackageName, packageId), log);
                SimpleLog.WriteLog(FormatLogString.FormatLine("", "Removing package files..."), log);

                SimpleLog.WriteLog("Attempting to delete directory " + sourcePath, log);
                // DoNotRemoveDir is treated as success here; only ErrorDelete is reported as a
                // failed source removal, and by then the server package is already deleted.
                DeleteDirResult result = DeleteDirectory(sourcePath);

                if (result == DeleteDirResult.ErrorDelete)
                {
                    SimpleLog.WriteLog("Error while trying to delete package source directory; files/folders may still be left.", log);
                    return PackageActionResult.PackageSourceDeleteFail;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the query, the delete or the directory walk, including a source
                // path that no longer exists, all become PackageActionFailure.
                SimpleLog.WriteLog("Exception thrown while trying to uninstall package.", log);
                SimpleLog.WriteLog(ex.ToString(), log);
                return PackageActionResult.PackageActionFailure;
            }

            return PackageActionResult.PackageActionSuccess;
        }

        /// <summary>
        /// Delete a directory.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public DeleteDirResult DeleteDirectory(string path)
        {
            SimpleLog.WriteDebugLog("Begin DeleteDirectory", log);
            SimpleLog.WriteDebugLog("Current path:" + path, log);
            DeleteDirResult result = DeleteDirResult.SuccessDelete;

            DirectoryInfo dir = new DirectoryInfo(path);

            // Protection is a case-insensitive suffix test on the full path, so an entry "Tools"
            // keeps both C:\pkg\Tools and C:\pkg\OldTools.
            foreach (string noDelete in doNotRemoveDirList)
            {
                if (dir.FullName.ToLower().EndsWith(noDelete.ToLower()))
                {
                    SimpleLog.WriteLog("Keeping " + dir.FullName, log);
                    SimpleLog.WriteDebugLog("Returning DoNotRemoveDir;" + noDelete + " is in do not remove list.", log);
                    return DeleteDirResult.DoNotRemoveDir;
                }
            }
            // Set to true when some child must be kept; despite its name, true means this
            // directory is not removed.
            bool shouldRemoveCurrDir = false;

            foreach (DirectoryInfo subDir in dir.GetDirectories())
            {
                SimpleLog.WriteDebugLog("checking " + subDir.FullName, log);
                // Result is overwritten for every subdirectory, but a kept directory returns
                // DoNotRemoveDir whatever the last child gave. A DoNotRemoveDir from any child
                // marks this level as kept, and that keep travels up, so every ancestor of a
                // protected directory survives.
                result = DeleteDirectory(subDir.FullName);
                if (result == DeleteDirResult.DoNotRemoveDir)
                {
                    SimpleLog.WriteDebugLog("delete result is do not remove; keep current dir.", log);
                    shouldRemoveCurrDir = true;
                }
                else if (result == DeleteDirResult.ErrorDelete)
                {
                    SimpleLog.WriteDebugLog("error deleting.", log);
                    // The first child error stops the walk, so later siblings are left untouched.
                    return DeleteDirResult.ErrorDelete;
                }
            }

            // With no protected descendant the whole directory, including its files, is removed in
            // one recursive delete; a directory with no subdirectories ends with SuccessDelete
            // when this succeeds.
            if (!shouldRemoveCurrDir)
            {
                try
                {
                    SimpleLog.WriteDebugLog("removing directory " + path, log);
                    Directory.Delete(dir.FullName, true);
                }
                catch (Exception)
                {
                    SimpleLog.WriteDebugLog("exception thrown while trying to remove directory.", log);
                    return DeleteDirResult.ErrorDelete;
                }
            }
            else
            {
                try
                {
                    // When a child is kept, only the files directly in this directory are removed,
                    // so the kept child keeps its path.
                    foreach (FileInfo file in dir.GetFiles())
                    {
                        SimpleLog.WriteDebugLog("removing file " + file.FullName, log);
                        file.Delete();
                    }
                }
                catch (Exception)
                {
                    SimpleLog.WriteDebugLog("exception thrown while trying to remove file.", log);
                    return DeleteDirResult.ErrorDelete;
                }
                // Forces DoNotRemoveDir so the parent level also keeps itself.
                result = DeleteDirResult.DoNotRemoveDir;
            }

            // A missing path makes DirectoryInfo.GetDirectories throw, and that exception is not
            // caught here.
            return result;
        }

        /// <summary>
        /// Method for installing the package.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="forceInstall"></param>
        /// <returns></returns>
        public virtual PackageActionResult InstallPackage(ConnectionManagerBase connection, bool forceInstall)
        {
            SimpleLog.WriteDebugLog("Begin InstallPackage", log);

            // A null connection, as GetConnection returns on failure, stops the install before
            // anything is copied.
            if (null == connection)
            {
                SimpleLog.WriteDebugLog("Error - Connection is null.", log);
                return PackageActionResult.PackageActionFailure;
            }

            if (this.ExpectedPackageName == String.Empty)
            {
                SimpleLog.WriteLog("Error - ExpectedPackageName is empty.", log);
                return PackageActionResult.PackageActionFailure;
            }

            SimpleLog.WriteLog("Installing package " + this.PackageName + " " + this.PackageVersion, log);

            SimpleLog.WriteLog("Determing if latest package is installed", log);

            // An existing package with the same name is reused, so Put below overwrites its
            // properties instead of adding a duplicate.
            IResultObject package = GetInstalledPackageInstance(connection);

            if (null == package)
            {
                SimpleLog.WriteLog("Getting new package instance.", log);
                package = connection.CreateInstance("SMS_Package");
            }
            else
            {
                SimpleLog.WriteLog("Existing package detected; overridding existing version.", log);
            }

            // The share path is built from the connection's server name and site code, and the
            // directory is created if it does not exist.
            string targetDirectory = GetTargetPath(connection);

            SimpleLog.WriteDebugLog("Target path for package:" + targetDirectory, log);
            if (!Directory.Exists(targetDirectory))
            {
                Directory.CreateDirectory(targetDirectory);
            }

            SimpleLog.WriteLog("Copying files to server.", log);
            IODirectoryHelper ioHelper = new IODirectoryHelper(log);
            // Files are copied to the server before the package object is written, so
            // PkgSourcePath already points at the copied files when the package is saved.
            ioHelper.CopyDirectoryWithEvents(this.LocalSourcePath, targetDirectory);

            // The values written are the name, PackageVersion as text, an empty description, the
            // source path with source flag 2, package type 0 and flags 0; PackageVersion must
            // already be loaded, and Put followed by Get saves the package and re-reads it so its
            // PackageID is available.
            SimpleLog.WriteLog("Setting package values.", log);
            package["Name"].StringValue = this.PackageName;
            package["Version"].StringValue = this.PackageVersion.ToString();
            package["Description"].StringValue = string.Empty;

            // SMS_PF_SOURCESITE = 2
            package["PkgSourceFlag"].IntegerValue = 2;
            package["PkgSourcePath"].StringValue = targetDirectory;

            // SMS_PT_NORMAL = 0
            package["PackageType"].IntegerValue = 0;

            // SMS_PKGFLAG_ALLDPS = 0
            package["PkgFlags"].IntegerValue = 0;

            package.AutoCommit = true;

            package.Put();

            package.Get();

            SimpleLog.WriteLog("Putting package in folder.", log);
            // The ID comes from the refreshed package; if it cannot be read, GetObjectInstanceID
            // returns null and the folder step receives that.
            string instanceId = GetObjectInstanceID(package, SccmOperations.ContainerItemType.Package);
            // A failure to file the package into the support packages folder is only logged; the
            // install still reports success.
            if (!AddObjectToFolder(connection, KitSccmData.FolderNameSupportPackages, instanceId, 2))
            {
                SimpleLog.WriteLog("Warning, unable to place package " + this.PackageName + "(" + instanceId + ")in folder" + Resources.folderNameSupportPackages, log);
            }

            // Set only on this success path.
            this.FinalTargetPath = targetDirectory;

            return PackageActionResult.PackageActionSuccess;
        }

        /// <summary>
        /// Load CVA data for this package.
        /// </summary>
        /// <returns></returns>
        public bool LoadCVAData()
        {
            // A missing source directory returns false and leaves every package property
            // unchanged.
            if (!Directory.Exists(LocalSourcePath))
            {
                return false;
            }

            // *.cva files are preferred; only when there are none is packageinfo.cfg tried, and
            // from either search just the first match is read.
            string[] cvaFiles = Directory.GetFiles(LocalSourcePath, "*.cva");

            if (cvaFiles.Length == 0)
            {
                cvaFiles = Directory.GetFiles(LocalSourcePath, packageInfoFile);
                if (cvaFiles.Length == 0)
                {
                    return false;
                }
            }

            CvaFile cva = new CvaFile(cvaFiles[0]);

            // The name always comes from ExpectedPackageName, never from the file; the file
            // supplies only the version, the description and the Softpaq number.
            SetPackageName();

            this.PackageVersion = new CVAVersionV2(cva.GetVersionStandardStyle());
            // A name longer than MAX_PACKAGE_NAME_LENGTH is cut to that length, and
            // IsPackagePresent and GetInstalledPackageInstance then query with the shortened name.
            if (this.PackageName.Length > SccmOperations.MAX_PACKAGE_NAME_LENGTH)
            {
                SimpleLog.WriteLog("Warning, Name for SMS Object is > 50 characters; truncating...", log);
                this.PackageName = this.PackageName.Substring(0, SccmOperations.MAX_PACKAGE_NAME_LENGTH);
            }
            // The description is read for the "us" language key.
            this.PackageDescription = cva.GetDescription("us");
            this.SoftpaqNumber = cva.GetCVAValue("Softpaq", "SoftpaqNumber");

            return true;
        }

        /// <summary>
        /// Set the package name equal to the expected package name.
        /// </summary>
        public void SetPackageName()
        {
            PackageName = ExpectedPackageName;
        }

        /// <summary>
        /// Determine if the package is present.
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        public virtual bool IsPackagePresent(ConnectionManagerBase connection)
        {
            // The lookup is by name only and ignores version; any matching package counts as
            // present.
            string packageNameForQuery = FixWmiQueryString(this.PackageName);

            SimpleLog.WriteLog("Determing if package is present", log);
            string queryString = "Select * FROM SMS_Package Where Name LIKE '" + packageNameForQuery + "'";

            SimpleLog.WriteDebugLog("Executing query " + queryString, log);
            IResultObject queryResult = connection.QueryProcessor.ExecuteQuery(queryString);

            if (null == queryResult)
            {
                return false;
            }

            System.Collections.IEnumerator queryEnum = queryResult.GetEnumerator();

            // True as soon as at least one result exists, without reading it.
            if (!queryEnum.MoveNext())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get the latest package installed.
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        public virtual IResultObject GetInstalledPackageInstance(ConnectionManagerBase connection)
        {
            SimpleLog.WriteLog("In GetLatestPackageInstalled", log);

            // Both this query and the one in IsPackagePresent use the same escaped name, so they
            // agree on which packages match.
            string packageNameForQuery = FixWmiQueryString(this.PackageName);

            string queryString = "SELECT * FROM SMS_Package WHERE Name LIKE '" + packageNameForQuery + "'";

            SimpleLog.WriteLog("Executing query " + queryString, log);
            IResultObject queryResult = connection.QueryProcessor.ExecuteQuery(queryString);

            if (null == queryResult)
            {
                return null;
            }

            IResultObject result = null;

            // Only the first match is returned, whatever its version; null means no package with
            // this name exists.
            foreach (IResultObject obj in queryResult)
            {
                // Return the first one found.
                result = obj;
                break;
            }

            return result;
        }

        /// <summary>
        /// Common error logging method for derived classes.
        /// </summary>
        /// <param name="message"></param>
        protected void WriteLog(string message)
        {
            // Unlike the direct SimpleLog calls elsewhere, these helpers skip logging when log is
            // null.
            if (null != log)
            {
                SimpleLog.WriteLog(message, log);
            }
        }

        /// <summary>
        /// Common debug error logging method for derived classes.
        /// </summary>
        /// <param name="message"></param>
        protected void WriteDebugLog(string message)
        {
            if (null != log)
            {
                SimpleLog.WriteDebugLog(message, log);
            }
        }

        protected virtual string GetTargetPath(ConnectionManagerBase connection)
        {
            // These keys must be present in the connection's dictionary; GetConnection's
            // connection is the one that supplies them here.
            string serverName = (string)connection.NamedValueDictionary["ServerName"];
            string siteCode = (string)connection.NamedValueDictionary["ConnectedSiteCode"];
            // The share name is SMS_ followed by the site code.
            string nameSpace = "SMS_" + siteCode;

            string targetDirectory = string.Empty;

            if (IsDeploymentPackage)
            {
                // The path is a UNC share, for example server SRV and site XYZ give \\SRV\SMS_XYZ\
                // followed by the deployment or the support package path.
                targetDirectory = new string(Path.DirectorySeparatorChar, 2) + serverName + Path.DirectorySeparatorChar + nameSpace + Path.DirectorySeparatorChar + KitSccmData.DeploymentPackagePath;
            }
            else
            {
                targetDirectory = new string(Path.DirectorySeparatorChar, 2) + serverName + Path.DirectorySeparatorChar + nameSpace + Path.DirectorySeparatorChar + KitSccmData.PackagePath;
            }

            return targetDirectory;
        }

        /// <summary>
        /// Initialize the DoNotRemoveDirList, which contains directories which
        /// should not be removed during uninstall; this is handled a bit differently
        /// for each package (DeploymentPackage, BIOS, Softpaq, Drivers).
        /// </summary>
        protected virtual void InitializeDoNotRemoveDirList()
        {
            // Nothing; implementing classes should put items in doNotRemoveDirList.
        }

        /// <summary>
        /// Outcome of DeleteDirectory: DoNotRemoveDir means the directory, or a protected
        /// descendant, was kept, and the caller treats it as success.
        /// </summary>
        public enum DeleteDirResult
        {
            SuccessDelete,
            ErrorDelete,
            DoNotRemoveDir
        }

        /// <summary>
        /// Outcomes reported by the install and uninstall methods.
        /// </summary>
        public enum PackageActionResult
        {
            PackageActionSuccess,
            PackageActionFailure,
            SameVersion,
            NewerVersionInstalled,
            PackageNotFound,
            PackageSourceDeleteFail
        }
    }
}
