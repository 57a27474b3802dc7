/*
 * Manages software packages on a Configuration Manager site: copying package sources to the site
 * share, creating or updating the SMS_Package object, filing it under a console folder, and
 * removing it again with its files. LoadCVAData reads the package metadata from the local source
 * folder, and InstallPackage then writes it to the site. InstallPackage uses GetTargetPath,
 * GetInstalledPackageInstance and AddObjectToFolder along the way. UninstallPackage finds the same
 * package by name and calls DeleteDirectory, which keeps any folder listed in doNotRemoveDirList.
 * Derived classes supply the package name, the deployment-package switch, the protected folders
 * and the upgrade logic through virtual members. The static MOF helpers compile or remove WMI
 * classes in the site namespace.
 */
namespace IXVEVO.Client.Sccm2012.IntegrationKit.Package
{

    using IXVEVO.Client.Common;
    using IXVEVO.Client.CommonControls;
    using IXVEVO.Client.SccmCommon;
    using Microsoft.ConfigurationManagement.ManagementProvider;
    using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
    using Serilog;

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.ComponentModel;
    using System.Management;
    using System.Reflection;
    using System.Security.Permissions;
    using System.Text.RegularExpressions;
    using IXVEVO.Client.Sccm2012.IntegrationKit.Properties;
    using System.Windows.Forms;
    using static IXVEVO.Client.SccmCommon.KitSccmData;
    using static IXVEVO.Client.SccmCommon.SccmOperations;
    using static IXVEVO.Client.SccmCommon.TaskSequenceConstants;

    /// <summary>
    /// Abstract base for one kind of package; a derived class must override ExpectedPackageName, or
    /// InstallPackage refuses to run.
    /// </summary>
    public abstract class SccmPackage
    {
        #region Enumerations

        /// <summary>
        /// Result of DeleteDirectory; DoNotRemoveDir is passed up the recursion so that every
        /// parent of a protected folder is also kept.
        /// </summary>
        public enum DeleteDirResult
        {
            SuccessDelete,
            ErrorDelete,
            DoNotRemoveDir
        }

        /// <summary>
        /// Outcome codes returned by InstallPackage and UninstallPackage instead of throwing.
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

        #endregion Enumerations
        #region Variables
        /// <summary>
        /// Folder-name suffixes that DeleteDirectory must keep, compared case-insensitively against
        /// the end of each full path; filled by the InitializeDoNotRemoveDirList override.
        /// </summary>
        protected List<string> doNotRemoveDirList = new List<string>();
        /// <summary>
        /// Metadata file that LoadCVAData looks for first, before falling back to any *.cva file.
        /// </summary>
        string packageInfoFile = "packageinfo.cfg";
        #endregion variables
        #region Constructors
        /// <summary>
        /// Leaves PackageName unset, so LoadCVAData (through SetPackageName) must run before any
        /// name-based query or install; the virtual InitializeDoNotRemoveDirList runs here before
        /// the derived constructor body, so the override must not rely on state set there.
        /// </summary>
        public SccmPackage(string localSourcePath)
        {
            this.LocalSourcePath = localSourcePath;
            this.FinalTargetPath = String.Empty;
            InitializeDoNotRemoveDirList();
        }

        /// <summary>
        /// ExpectedPackageName is virtual and is read here from the base constructor, so the
        /// derived override must return its value without relying on fields set in the derived
        /// constructor body.
        /// </summary>
        public SccmPackage()
        {
            this.PackageName = ExpectedPackageName;
            this.FinalTargetPath = String.Empty;

            InitializeDoNotRemoveDirList();
        }

        #endregion Constructors

        #region Properties
        /// <summary>
        ///     Gets the name of the expected package.
        /// </summary>
        public virtual string ExpectedPackageName
        {
            // Base value is empty, which InstallPackage treats as a failure, so every installable
            // subclass overrides this.
            get { return String.Empty; }
        }

        /// <summary>
        ///     Gets the name of the server folder.
        /// </summary>
        public virtual string ServerFolderName
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// Chooses which share sub-path GetTargetPath builds: DeploymentPackagePath when true,
        /// PackagePath otherwise.
        /// </summary>
        public virtual bool IsDeploymentPackage { get { return false; } }

        /// <summary>
        ///     Gets the local source path.
        /// </summary>
        public string LocalSourcePath { get; protected set; }

        /// <summary>
        ///     Gets the name of the package.
        /// </summary>
        public string PackageName { get; protected set; }

        /// <summary>
        ///     Gets the package description.
        /// </summary>
        public string PackageDescription { get; protected set; }

        /// <summary>
        ///     Gets the package softpaq number.
        /// </summary>
        public string SoftpaqNumber { get; protected set; }

        /// <summary>
        ///     Gets the package version.
        /// </summary>
        public CVAVersionRevised PackageVersion { get; protected set; }

        /// <summary>
        ///     Gets the final target path.
        /// </summary>
        public string FinalTargetPath { get; protected set; }

        #endregion properties
        #region Methods
        /// <summary>
        ///     Modifies MOF file by changing REPLACESITECODE to target site and installs it.
        /// </summary>
        /// <param name="mofFilePath">Path to MOF file to install.</param>
        /// <param name="siteCode">Site code of site to install to.</param>
        /// <returns>Success(0) or failure(!0)</returns>
		[PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        public static int InstallMOF(string mofFilePath, string siteCode)
        {
            // Starts as a nonzero value and is overwritten with the mofcomp exit code, so the
            // caller receives 0 only when mofcomp itself reports success.
            int result = 255;

            FileInfo mofFile = new FileInfo(mofFilePath);
            // Reads the whole MOF so that the site-code token can be substituted before
            // compilation.
            StreamReader sr = mofFile.OpenText();
            string s = sr.ReadToEnd();
            sr.Close();

            // Every occurrence of the placeholder is replaced. Example: with siteCode "ABC",
            // "site_REPLACESITECODE" becomes "site_ABC".
            s = s.Replace("REPLACESITECODE", siteCode);

            // The substituted text is written back over the caller's file, so the placeholder is
            // gone after the first call and later calls with another site code change nothing.
            File.WriteAllText(mofFilePath, s);

            string file = System.IO.Path.GetFileName(mofFilePath);
            // Compiles a copy in %TEMP% rather than the file at its original location, overwriting
            // any earlier copy with the same name.
            File.Copy(mofFilePath, Environment.GetEnvironmentVariable("TEMP") + System.IO.Path.DirectorySeparatorChar + file, true);

			// Launch the mofcomp process
			string executable = "mofcomp.exe"; // mofcomp resides in the system path (under the .../system32/wbem subdir)
			Process process = new Process();
			process.StartInfo.CreateNoWindow = true;
			process.StartInfo.FileName = executable;
			// The temp path is wrapped in double quotes so that a TEMP folder containing spaces is
			// passed to mofcomp as one argument.
			process.StartInfo.Arguments = "\"" + Environment.GetEnvironmentVariable("TEMP") + System.IO.Path.DirectorySeparatorChar + file + "\"";
			process.StartInfo.UseShellExecute = false;
            process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

            // If the process cannot start, the method throws rather than returning a code, so
            // callers must handle both an exception and a nonzero result.
            if (!process.Start())
            {
                throw (new Exception(string.Format("{0} {1} failed to start", 
                    process.StartInfo.FileName, process.StartInfo.Arguments)));
            }

			// Wait for the process to end
			process.WaitForExit();

			// Set the exit code (0 or non-zero)
			result = process.ExitCode;

            //Cleanup
            try
            {
                // Removing the temp copy is best effort; a failure here is ignored and does not
                // change the exit code returned.
                File.Delete(Environment.GetEnvironmentVariable("TEMP") + System.IO.Path.DirectorySeparatorChar + file);
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        ///     Pass a MOF file to clean up (removes the class). Requires path to mof file on local system and site to remove MOF from.
        /// </summary>
        /// <param name="mofFilePath">Reference MOF file to uninstall and parse.</param>
        /// <param name="siteCode">SCCM site code.</param>
        /// <returns>0 for success, 1 for failure.</returns>
		[PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        public int UninstallMOF(string mofFilePath, string siteCode)
        {
            // All failures end in the catch below and come back as 1, including the
            // ArgumentException for a missing file; callers only ever see 0 or 1.
            try
            {
                Log.Debug(FormatLogString.FormatMethodStart(MethodInfo.GetCurrentMethod().Name));
                Log.Information("Reference MOF file:" + mofFilePath);
                // The method-end line is logged here before the throw, because the catch path does
                // not log it.
                if (string.IsNullOrEmpty(mofFilePath) || !File.Exists(mofFilePath))
                {
                    Log.Debug(FormatLogString.FormatMethodEnd(MethodInfo.GetCurrentMethod().Name));
                    throw new ArgumentException("One or more arguments are invalid");
                }

                string mofClassName = String.Empty;
                // Captures the class name in a declaration such as "class SMS_Foo : SMS_Base",
                // giving "SMS_Foo"; a declaration without a colon after the name is not matched.
                Regex classNameRegexPattern = new Regex(@"class\s+(\w+)\s+:", RegexOptions.ECMAScript);
                var mofLines = File.ReadAllLines(mofFilePath);
                // Scans every line without stopping, so when the MOF declares several classes, the
                // last match is the one deleted.
                for (int i = 0; i < mofLines.Length; i++)
                {
                    string mofLine = mofLines[i];
                    Match classNameMatch = classNameRegexPattern.Match(mofLine);
                    if (classNameMatch.Success)
                    {
                        mofClassName = classNameMatch.Groups[1].Value;
                    }
                }
                // A MOF with no matching declaration deletes nothing and reports failure.
                if (String.IsNullOrEmpty(mofClassName))
                {
                    Log.Information("Could not locate class name in target MOF file.");
                    Log.Debug(FormatLogString.FormatMethodEnd(MethodInfo.GetCurrentMethod().Name));
                    return 1;
                }

                // Binds to the class in the site's WMI namespace. Example: site "ABC" and class
                // "SMS_Foo" give \root\SMS\site_ABC:SMS_Foo.
                ManagementClass mofClass = new ManagementClass($"\\root\\SMS\\site_{siteCode}:{mofClassName}");
                mofClass.Delete();

                Log.Debug(FormatLogString.FormatMethodEnd(MethodInfo.GetCurrentMethod().Name));
                return 0;
            }
            catch (Exception mofCleanupException)
            {
                // Only the message is logged, so the stack trace is lost for failures of the WMI
                // delete.
                Log.Error(mofCleanupException.Message);
                return 1;
            }
        }

        /// <summary>
        ///     Creates the folder.
        /// </summary>
        public int? CreateFolder(ConnectionManagerBase connection, string folderName, int objectType)
        {
            // Creates a top-level console folder and returns the ID the provider assigns to it.
            Log.Information(FormatLogString.FormatMethodStart(MethodInfo.GetCurrentMethod().Name));

            IResultObject folder = connection.CreateInstance("SMS_ObjectContainerNode");
            folder["Name"].StringValue = folderName;
            folder["ObjectType"].IntegerValue = objectType;
            // A parent ID of 0 places the new folder at the root of the console tree for that
            // object type.
            folder["ParentContainerNodeID"].IntegerValue = 0;
            // Put saves the node and Get reloads it, so the ContainerNodeID assigned by the
            // provider can be read below.
            folder.Put();
            folder.Get();

            if (folder == null)
            {
                return null;
            }

            Log.Information(FormatLogString.FormatMethodEnd(MethodInfo.GetCurrentMethod().Name));
            return folder["ContainerNodeID"].IntegerValue;
        }

        /// <summary>
        ///     Fixes the WMI query string.
        /// </summary>
        public static string FixWmiQueryString(string query)
        {
            // Escapes a value for use inside a quoted WQL LIKE pattern. Null or empty input is
            // returned unchanged.
            if (!string.IsNullOrEmpty(query))
            {
                // In a WQL LIKE pattern an underscore matches any single character, so it is
                // bracketed to match only a literal underscore.
                query = query.Replace("_", "[_]");
                // Doubles single quotes so that the value cannot end the quoted string early.
                // Example: "My_Pkg's" becomes "My[_]Pkg''s".
                query = query.Replace("'", "''");
            }

            return query;
        }

        /// <summary>
        ///     Adds the package to a folder, creating the folder and/or moving package between folders as needed.
        /// </summary>
        /// <param name="connection">Connection to SCCM.</param>
        /// <param name="folderName">Target folder name.</param>
        /// <param name="objectId">Object instance key for package.</param>
        /// <param name="objectType">Results type for package.</param>
        public bool AddObjectToFolder(ConnectionManagerBase connection, string folderName, string objectId, int objectType)
        {
            // Finds or creates the named root-level folder, then creates or reuses the container
            // item for objectId and points it at that folder. Reusing an existing item moves the
            // object out of whatever folder held it before.
            Log.Information("In AddObjectToFolder");

            // The folder name is escaped because the query uses LIKE; the object type keeps
            // folders of other object types with the same name out of the results.
            var queryString =
                "SELECT * FROM SMS_ObjectContainerNode WHERE Name LIKE '" +
                FixWmiQueryString(folderName) +
                "' AND ObjectType=" +
                objectType;
            Log.Information("queryString:" + queryString);
            IResultObject queryResult = null;

            try
            {
                queryResult = connection.QueryProcessor.ExecuteQuery(queryString);
            }
            catch (Exception ex)
            {
                Log.Error("Error while trying to execute query:" + ex.ToString());
                // The query error is logged and then rethrown, so a failed lookup throws instead
                // of returning false.
                throw;
            }

            IResultObject folder = null;
            int? folderId = null;

            if (queryResult == null)
            {
                Log.Information("queryResult is null");
            }

            // The first node of this type that sits at the root is used. A folder with the same
            // name nested under another folder is ignored, so a new root folder is created
            // instead.
            foreach (IResultObject folderObject in queryResult)
            {
                if (folderObject["ObjectType"].IntegerValue == objectType && folderObject["ParentContainerNodeID"].IntegerValue == 0)
                {
                    folder = folderObject;
                    break;
                }
            }

            // A failure while creating the folder is turned into a false return, leaving the
            // object where it was.
            if (folder == null)
            {
                try
                {
                    Log.Information("Creating a new folder.");
                    folderId = CreateFolder(connection, folderName, objectType);
                }
                catch (Exception)
                {
                    Log.Error("Failed to create folder; object will be left in root folder.");
                    return false;
                }
            }
            else
            {
                folderId = folder["ContainerNodeID"].IntegerValue;
            }

            // Create/update folder item, and move to correct folder if necessary
            IResultObject folderItem = null;
            // objectId is compared with = rather than LIKE, so it is inserted without
            // FixWmiQueryString escaping.
            string queryStringFolderItem = "Select * From SMS_ObjectContainerItem Where InstanceKey='" + objectId + "'";
            queryResult = connection.QueryProcessor.ExecuteQuery(queryStringFolderItem);

            if (queryResult != null)
            {
                IEnumerator resultEnumerator = queryResult.GetEnumerator();
                // Only the first matching container item is considered, even if the object has
                // several.
                if (resultEnumerator.MoveNext())
                {
                    folderItem = (IResultObject)resultEnumerator.Current;
                }

                if (folderItem != null)
                {
                    // An item without a MemberID is treated as absent and replaced by a new
                    // instance.
                    if (folderItem["MemberID"] == null)
                    {
                        folderItem = null;
                    }
                    else
                    {
                        Log.Information("Using existing SMS_ObjectContainerItem");
                    }
                }

                if (folderItem == null)
                {
                    Log.Information("folderItem is null, creating a new one.");
                }
            }

            // Runs both when the query returned nothing and when the existing item was discarded
            // above.
            if (folderItem == null)
            {
                Log.Information("Creating new SMS_ObjectContainerItem");
                folderItem = connection.CreateInstance("SMS_ObjectContainerItem");
            }

            if (folderItem == null)
            {
                Log.Error("Unable to create or get folder, leaving object in root.");
                return false;
            }

            folderItem["InstanceKey"].StringValue = objectId;
            folderItem["ObjectType"].IntegerValue = objectType;
            // Setting ContainerNodeID on an existing item moves it into the target folder; on a
            // new item it places the object there for the first time.
            folderItem["ContainerNodeID"].IntegerValue = (int)folderId;
            folderItem.Put();

            return true;
        }


        /// <summary>
        ///     Gets the SCCM connection.
        /// </summary>
        /// <param name="serverName">Name of the server.</param>
        /// <returns>Connection manager for connecting to SCCM.</returns>
        public ConnectionManagerBase GetConnection(string serverName)
        {
            // Returns a connected WQL connection manager for the SMS provider on serverName, or
            // null when the connection fails.
            Log.Debug(FormatLogString.FormatMethodStart(MethodInfo.GetCurrentMethod().Name));

            try
            {
                // The connection starts with an empty named-value dictionary; GetTargetPath and
                // InstallPackage later read ServerName and ConnectedSiteCode from it, so those
                // values must be set once Connect has succeeded.
                ConnectionManagerBase connection = new WqlConnectionManager(new SmsNamedValuesDictionary());
                connection.Connect(serverName);

                Log.Debug(FormatLogString.FormatMethodEnd(MethodInfo.GetCurrentMethod().Name));

                return connection;
            }
            catch (SmsException ex)
            {
                // SMS provider errors and access-denied errors become a null return, so callers
                // must check for null. Any other exception type is not caught and reaches the
                // caller.
                Log.Error(ex.ToString());

                Log.Debug(FormatLogString.FormatMethodEnd(MethodInfo.GetCurrentMethod().Name));

                return null;
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Error(ex.ToString());

                Log.Debug(FormatLogString.FormatMethodEnd(MethodInfo.GetCurrentMethod().Name));

                return null;
            }
        }

        /// <summary>
        ///     Imports the update package.
        /// </summary>
        public virtual bool UpgradePackage(ConnectionManagerBase connection)
        {
            // Base version does nothing and reports false; derived classes that support upgrades
            // override it.
            return false;
        }

        /// <summary>
        ///     Uninstalls the package and deletes files from server unless deleteFiles is false.
        /// </summary>
        /// <param name="connection">SCCM connection</param>
        /// <param name="deleteFiles">When set to true, file source for package will be deleted, default action.</param>
        public PackageActionResult UninstallPackage(ConnectionManagerBase connection, bool deleteFiles = true)
        {
            // Any exception during lookup, deletion or file removal is logged and returned as
            // PackageActionFailure rather than thrown.
            try
            {
                Log.Information(FormatLogString.FormatLine("", "Uninstalling package" + this.ExpectedPackageName));
                // The package is found by PackageName, so this only works after PackageName is
                // set, normally by LoadCVAData.
                IResultObject installedPackageInstance = GetInstalledPackageInstance(connection);
                if (installedPackageInstance == null)
                {
                    return PackageActionResult.PackageNotFound;
                }
                // Source path and ID are read before Delete, because the instance should not be
                // used after the site object is removed.
                string packageSourcePath = installedPackageInstance["PkgSourcePath"].StringValue;
                string packageId = installedPackageInstance["PackageID"].StringValue;
                installedPackageInstance.Delete();

                Log.Information(FormatLogString.FormatLine("", "Package {0} with ID {1} has been deleted.", this.ExpectedPackageName, packageId));
                Log.Information(FormatLogString.FormatLine("", "Removing package files..."));
                // By this point the site object is already gone, so a file-removal failure leaves
                // the package deleted but its files partly in place.
                if (deleteFiles)
                {
                    Log.Information("Attempting to delete directory " + packageSourcePath);
                    // Only ErrorDelete counts as failure; DoNotRemoveDir, where protected folders
                    // were kept, still ends in PackageActionSuccess.
                    if (DeleteDirectory(packageSourcePath) == DeleteDirResult.ErrorDelete)
                    {
                        Log.Information("Error while trying to delete package source directory; files/folders may still be left.");
                        return PackageActionResult.PackageSourceDeleteFail;
                    }
                }
                else
                {
                    Log.Information("Skipping deletion of files as requested.");
                }
            }
            catch (Exception ex)
            {
                Log.Error("Exception thrown while trying to uninstall package.");
                Log.Error(ex.ToString());
                return PackageActionResult.PackageActionFailure;
            }

            return PackageActionResult.PackageActionSuccess;
        }

        /// <summary>
        ///     Deletes the directory.
        /// </summary>
        /// <param name="path">Path to remove.</param>
        /// <returns>Result of the delete operation.</returns>
        public DeleteDirResult DeleteDirectory(string path)
        {
            // Deletes depth first and keeps a whole branch when any folder in it matches
            // doNotRemoveDirList. Example: with "Drivers" protected, deleting \\srv\pkg removes
            // its other subfolders and its own files but keeps \\srv\pkg and \\srv\pkg\Drivers,
            // and returns DoNotRemoveDir.
            Log.Debug("Begin DeleteDirectory");
            Log.Debug("Current path:" + path);
            DeleteDirResult deleteResult = DeleteDirResult.SuccessDelete;
            DirectoryInfo deleteDir = new DirectoryInfo(path);

            // check do not remove list
            foreach (string doNotDeleteDir in doNotRemoveDirList)
            {
                // The match is a case-insensitive suffix test on the full path, so "Drivers" also
                // protects a folder named "OldDrivers".
                if (deleteDir.FullName.ToLower().EndsWith(doNotDeleteDir.ToLower()))
                {
                    Log.Information("Keeping " + deleteDir.FullName);
                    Log.Debug("Returning DoNotRemoveDir;" + doNotDeleteDir + " is in do not remove list.");
                    return DeleteDirResult.DoNotRemoveDir;
                }
            }

            // Set when any child had to be kept; the current folder then cannot be removed as a
            // whole.
            bool donotremoveDirSubdir = false;
            foreach (DirectoryInfo subDir in deleteDir.GetDirectories())
            {
                Log.Debug("checking " + subDir.FullName);
                // The recursion runs before this folder is removed, so protected descendants are
                // found before the recursive Directory.Delete below could remove them.
                deleteResult = DeleteDirectory(subDir.FullName);
                if (deleteResult == DeleteDirResult.DoNotRemoveDir)
                {
                    Log.Debug("delete result is do not remove; keep current dir.");
                    donotremoveDirSubdir = true;
                    continue;
                }
                else if (deleteResult == DeleteDirResult.ErrorDelete)
                {
                    Log.Debug("error deleting.");
                    // The first child error stops the walk, leaving later siblings untouched.
                    return DeleteDirResult.ErrorDelete;
                }
            }

            if (!donotremoveDirSubdir)
            {
                try
                {
                    Log.Debug("removing directory " + path);
                    // Recursive delete is only reached when no descendant is protected, so nothing
                    // listed in doNotRemoveDirList is removed by it.
                    Directory.Delete(deleteDir.FullName, true);
                }
                catch (Exception)
                {
                    Log.Debug("exception thrown while trying to remove directory.");
                    return DeleteDirResult.ErrorDelete;
                }
            }
            else
            {
                // can't remove directory, remove individual files
                try
                {
                    // Only files directly in this folder are removed here; the child folders have
                    // already been handled by the recursion.
                    foreach (FileInfo fileInDir in deleteDir.GetFiles())
                    {
                        Log.Debug("removing file " + fileInDir.FullName);
                        fileInDir.Delete();
                    }
                }
                catch (Exception)
                {
                    Log.Debug("exception thrown while trying to remove file.");
                    return DeleteDirResult.ErrorDelete;
                }

                // Reports DoNotRemoveDir upward so that every ancestor folder is kept as well.
                deleteResult = DeleteDirResult.DoNotRemoveDir;
            }

            // When nothing was protected, this is SuccessDelete, either the initial value or the
            // last child's result.
            return deleteResult;
        }

        /// <summary>
        /// Creates the SMS_Package object, or overwrites the one with the same name, from the
        /// metadata loaded earlier. It copies the local source to the site share and files the
        /// package under the support-packages folder. Returns PackageActionSuccess even when the
        /// folder placement fails.
        /// </summary>
        public virtual PackageActionResult InstallPackage(ConnectionManagerBase connection, bool forceInstall)
        {
            Log.Debug("Begin InstallPackage");
            if (connection == null)
            {
                Log.Debug("Error - Connection is null.");
                return PackageActionResult.PackageActionFailure;
            }

            // ExpectedPackageName is the name this class searches for, so an empty value from the
            // base class stops the install.
            if (this.ExpectedPackageName == string.Empty)
            {
                Log.Information("Error - ExpectedPackageName is empty.");
                return PackageActionResult.PackageActionFailure;
            }

            Log.Information("Installing package " + this.PackageName + " " + this.PackageVersion?.ToString());
            Log.Information("Determing if package is already installed");
            // Matching is by name only, so an existing package with the same name is updated in
            // place whatever its version, and forceInstall does not change this.
            IResultObject package = GetInstalledPackageInstance(connection);

            // if we did not find an existing package, 
            if (package == null)
            {
                Log.Information("Getting new package instance.");
                package = connection.CreateInstance("SMS_Package");
            }
            else
            {
                Log.Information("Existing package detected; overridding existing version.");
            }

            string server = (string)connection.NamedValueDictionary["ServerName"];
            String siteCode = (string)connection.NamedValueDictionary["ConnectedSiteCode"];
            string siteName = "SMS_" + siteCode;
            // Builds the UNC share path, which is also stored as the package source path.
            string targetPath = GetTargetPath(connection);

            Log.Debug("Target path for package:" + targetPath);

            // copy files to target path.
            if (!Directory.Exists(targetPath))
            {
                // Creates the full target path, including any missing parent folders, before
                // copying.
                Directory.CreateDirectory(targetPath);
            }

            Log.Information("Copying files to server.");

            var dirHelper = new IODirectoryHelper();
            // Copies LocalSourcePath into the share before the package object is written, so the
            // source path set below already holds the files. PackageVersion must have been set by
            // LoadCVAData, because it is used below without the null check used in the log line
            // above.
            dirHelper.CopyDirectoryWithEvents(this.LocalSourcePath, targetPath);

            Log.Information("Setting package values.");
            package["Name"].StringValue = this.PackageName;
            package["Version"].StringValue = this.PackageVersion.ToString();
            package["Description"].StringValue = string.Empty;
            package["PkgSourceFlag"].IntegerValue = 2;
            package["PkgSourcePath"].StringValue = targetPath;
            package["PackageType"].IntegerValue = 0;
            package["PkgFlags"].IntegerValue = (int)SccmOperations.PackageFlags.PackageShare;
            package.Put();
            package.Get();

            Log.Information("Putting package in folder.");


            // The Put and Get above reload the package, so the instance ID read here is the one
            // assigned by the provider for a newly created package.
            string packageId = SccmOperations.GetObjectInstanceID(package, ContainerItemType.Package);
            // Failing to file the package into a folder only logs a warning; the install still
            // counts as successful.
            if (!AddObjectToFolder(connection, KitSccmData.FolderNameSupportPackages, packageId, (int)ContainerItemType.Package))
            {
                Log.Information("Warning, unable to place package " + this.PackageName + "(" + packageId + ")" + "in folder" + Resources.folderNameSupportPackages);
            }

            // Set only after the copy and the save succeed, so it stays empty after any earlier
            // failure.
            this.FinalTargetPath = targetPath;

            return PackageActionResult.PackageActionSuccess;
        }

        /// <summary>
        /// Ensures LocalSourcePath was pre-set and sets PackageName based on CVA file and package source.
        /// </summary>
        public bool LoadCVAData()
        {
            // Returns false when the source folder or a metadata file is missing. In that case
            // PackageName, PackageVersion and the other fields keep their previous values.
            if (!System.IO.Directory.Exists(this.LocalSourcePath))
            {
                return false;
            }

            // packageinfo.cfg takes priority; a *.cva file is only used when it is absent.
            string[] cvaFile = System.IO.Directory.GetFiles(this.LocalSourcePath, packageInfoFile);
            
            if(cvaFile.Length == 0)
            {
                cvaFile = System.IO.Directory.GetFiles(this.LocalSourcePath, "*.cva");
            }        

            if (cvaFile.Length == 0)
            {
                return false;
            }

            // When several files match, the first entry returned by Directory.GetFiles is used.
            CvaFile cva = new CvaFile(cvaFile[0]);
            // The name always comes from ExpectedPackageName rather than from the metadata file.
            this.SetPackageName();
            string version = cva.GetVendorVersion();
            // An empty vendor version falls back to the standard-style version from the same file.
            if (version.Length == 0)
            {
                version = cva.GetVersionStandardStyle();
            }

            this.PackageVersion = new CVAVersionRevised(version);
            // Names longer than MAX_PACKAGE_NAME_LENGTH are cut to that length, so lookups by name
            // use the truncated form too.
            if (this.PackageName.Length > SccmOperations.MAX_PACKAGE_NAME_LENGTH)
            {
                Log.Information("Warning, Name for SMS Object is > 50 characters; truncating...");
                this.PackageName = this.PackageName.Substring(0, SccmOperations.MAX_PACKAGE_NAME_LENGTH);
            }

            // The description is read with the "us" key; InstallPackage does not use it and writes
            // an empty description.
            this.PackageDescription = cva.GetDescription("us");
            // Read from the Softpaq section under the SoftpaqNumber key.
            this.SoftpaqNumber = cva.GetCVAValue("Softpaq", "SoftpaqNumber");

            return true;
        }

        public void SetPackageName()
        {
            // Resets PackageName to the expected name, discarding any earlier truncation until
            // LoadCVAData applies it again.
            this.PackageName = ExpectedPackageName;
        }

        /// <summary>
        ///     Determines whether the package is present.
        /// </summary>
        /// <param name="connection">Connection to SCCM.</param>
        public virtual bool IsPackagePresent(ConnectionManagerBase connection)
        {
            // Returns true when at least one SMS_Package has a name matching the escaped
            // PackageName, and false when the query returns null or no rows.
            string name = FixWmiQueryString(this.PackageName);

            Log.Information("Determing if package is present");
            string queryString = "Select * FROM SMS_Package Where Name LIKE '" + name + "'";

            Log.Debug("Executing query " + queryString);
            IResultObject queryResult = connection.QueryProcessor.ExecuteQuery(queryString);

            if (queryResult == null)
            {
                return false;
            }

            IEnumerator list = queryResult.GetEnumerator();
            if (list.MoveNext() == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        ///     Gets the latest install package.
        /// </summary>
        /// <param name="connection">Connection to SCCM.</param>
        public virtual IResultObject GetInstalledPackageInstance(Microsoft.ConfigurationManagement.ManagementProvider.ConnectionManagerBase connection)
        {
            // Returns the first package whose name matches PackageName, or null when there is
            // none. If several packages share the name, the one returned depends on the order of
            // the query results.
            Log.Information("In GetLatestPackageInstalled");
            string name = FixWmiQueryString(this.PackageName);

            // Escaping makes the LIKE act as an exact name match rather than a wildcard pattern.
            string querystring = "SELECT * FROM SMS_Package WHERE Name LIKE '" + name + "'";
            Log.Information("Executing query " + querystring);
            IResultObject query = connection.QueryProcessor.ExecuteQuery(querystring);

            if (query == null)
            {
                return null;
            }

            IResultObject pkgInstance = null;

            foreach (var package in query)
            {
                pkgInstance = (IResultObject)package;
                break;
            }

            return pkgInstance;
        }

        /// <summary>
        ///     Gets the target path.
        /// </summary>
        protected virtual string GetTargetPath(ConnectionManagerBase connection)
        {
            // Builds the package's folder on the site server share from the connection's values.
            // Example: server "cm01" and site code "ABC" give \\cm01\SMS_ABC\ followed by the
            // package or deployment path.
            string server = (string)connection.NamedValueDictionary["ServerName"];
            string siteCode = (string)connection.NamedValueDictionary["ConnectedSiteCode"];
            string siteName = "SMS_" + siteCode;

            string targetPath = string.Empty;
            if (this.IsDeploymentPackage)
            {
                // Two separator characters at the start form the UNC prefix before the server
                // name.
                targetPath = new string(Path.DirectorySeparatorChar, 2) + server + Path.DirectorySeparatorChar + siteName + Path.DirectorySeparatorChar + DeploymentPackagePath;
            }
            else
            {
                targetPath = new string(Path.DirectorySeparatorChar, 2) + server + Path.DirectorySeparatorChar + siteName + Path.DirectorySeparatorChar + PackagePath;
            }

            return targetPath;
        }

        /// <summary>
        ///     Initializes the do not remove dir list.
        /// </summary>
        protected virtual void InitializeDoNotRemoveDirList() { }
        #endregion Methods
    }
}
