/*
 * Provides a base for admin-console dialogs, with helpers that work against the Configuration
 * Manager provider through PageData.ConnectionManager and helpers that prepare a softpaq on local
 * disk. On the provider side, it escapes strings for WQL, reads an object's key ID according to
 * its container item type, creates root-level folders, and files an object into a root-level
 * folder by name. On the disk side, the helpers form a sequence: VerifyAndGetSoftpaqId derives the
 * ID from the file name, GetWebCVAUpdate downloads a CVA into a "webcva" subfolder, and
 * SoftpaqSignedVerifyAndExtract checks the signatures and extracts the softpaq before locating the
 * CVA file. The instance helpers share the log field for their SimpleLog calls.
 */
using IXVEVO.Client.Common;
using IXVEVO.Client.SccmCommon;
using IXVEVO.Client.SccmIntegrationKit.Properties;
using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.ManagementProvider;
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Permissions;

namespace IXVEVO.Client.SccmIntegrationKit
{
    public class SmsHpCustomDialog : SmsCustomDialog
    {
        /// <summary>
        /// Passed to every SimpleLog call in the instance helpers; it stays null unless a derived
        /// dialog assigns it.
        /// </summary>
        protected SimpleLog log = null;

        /// <summary>
        /// Protected, so only derived dialogs can create an instance.
        /// </summary>
        protected SmsHpCustomDialog()
        {
        }

        /// <summary>
        /// Escapes a value for a WQL LIKE pattern: "_" becomes "[_]" so it is not a
        /// single-character wildcard, and "'" becomes "''". For example, "HP_Tools" becomes
        /// "IXVEVO[_]Tools". A null or empty value is returned as is.
        /// </summary>
        public static string FixWmiQueryString(string query)
        {
            if (!String.IsNullOrEmpty(query))
            {
                query = query.Replace("_", "[_]");
                query = query.Replace("'", "''");
            }

            return query;
        }

        /// <summary>
        /// Escapes a value for an equality comparison in WQL. Backslashes are doubled before quotes
        /// are escaped; the other order would double the backslash that was just added before each
        /// quote. For example, O'Neil\x becomes O\'Neil\\x. A null or empty value is returned
        /// unchanged.
        /// </summary>
        private static string EscapeWqlString(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return value;
            }

            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        #region CIU Functions

        #region IResultObject

        /// <summary>
        /// Validates the arguments, refreshes the object, then reads the key property that matches
        /// the item type. It returns an empty string for a type not listed below, and null if the
        /// refresh or the property read throws anything other than NotImplementedException.
        /// </summary>
        public static string GetObjectInstanceID(IResultObject itemObject, SccmOperations.ContainerItemType objectType)
        {
            if (itemObject == null)
            {
                throw new ArgumentException("itemObject", Resources.errorInvalidParameter);
            }

            if (objectType < 0)
            {
                throw new ArgumentException("objectType", Resources.errorInvalidParameter);
            }

            try
            {
                try
                {
                    // Reloads the object's properties from the provider so that the key read below
                    // sees current values.
                    itemObject.Get();
                }
                catch (NotImplementedException)
                {
                    //Action is not needed, valid exception; appears to be internally resolved.
                }

                // An empty result means the type has no mapping, which callers can tell apart from
                // the null returned on failure.
                string retVal = String.Empty;

                switch (objectType)
                {
                    case SccmOperations.ContainerItemType.Advertisement_3:
                        retVal = itemObject["AdvertisementID"].StringValue;
                        break;
                    case SccmOperations.ContainerItemType.Baselines_11:
                    case SccmOperations.ContainerItemType.BaselineTask_25:
                    case SccmOperations.ContainerItemType.DeployedBaseline_1011:
                    case SccmOperations.ContainerItemType.HotfixRule_2011:
                        retVal = itemObject["CI_UniqueID"].StringValue;
                        break;
                    case SccmOperations.ContainerItemType.Package_2:
                    case SccmOperations.ContainerItemType.ClientPackage_18:
                    case SccmOperations.ContainerItemType.sms_boot_image_package_19:
                    case SccmOperations.ContainerItemType.sms_image_package_20:
                    case SccmOperations.ContainerItemType.sms_os_image_package_21:
                    case SccmOperations.ContainerItemType.sms_driverpackage_23:
                        retVal = itemObject["PackageID"].StringValue;
                        break;
                    case SccmOperations.ContainerItemType.Query_7:
                        retVal = itemObject["QueryID"].StringValue;
                        break;
                    case SccmOperations.ContainerItemType.Report_8:
                        retVal = itemObject["ReportID"].StringValue;
                        break;
                    case SccmOperations.ContainerItemType.MeteredProductRule_9:
                        retVal = itemObject["RuleID"].StringValue;
                        break;
                    case SccmOperations.ContainerItemType.Migration_17:
                        retVal = itemObject["MigrationID"].StringValue;
                        break;
                    default:
                        break;
                }

                return retVal;
            }
            catch
            {
                // Any failure while reading the key is reported as null rather than thrown.
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Creates a folder in SCCM with the specified name. Does not check for duplicates.
        /// </summary>
        public int? CreateFolder(string folderName, int objectType)
        {
            SimpleLog.WriteDebugLog("In CreateFolder", log);
            IResultObject newFolder = PageData.ConnectionManager.CreateInstance("SMS_ObjectContainerNode");
            newFolder["Name"].StringValue = folderName;
            newFolder["ObjectType"].IntegerValue = objectType;
            newFolder["ParentContainerNodeID"].IntegerValue = 0; //Marks it TOP node, or being added to root.

            // Put writes the new container node, and Get reloads it so that the ContainerNodeID
            // assigned by the provider can be read. Exceptions from either call propagate;
            // AddObjectToFolder catches them and returns false.
            newFolder.Put();

            newFolder.Get();

            if (newFolder == null)
            {
                return null;
            }
            else
            {
                return newFolder["ContainerNodeID"].IntegerValue;
            }
        }

        #endregion CIU Functions

        #region Web CVA Functions

        /// <summary>
        /// Downloads the CVA for the softpaq into tempFolderBase\webcva, blocking until the
        /// download task finishes. On failure, it deletes that folder and returns null. On success,
        /// it returns a FileInfo for &lt;softpaqId&gt;.cva whether or not that file exists, so
        /// callers must check Exists, as CheckCVAFilePresent does.
        /// </summary>
        protected FileInfo GetWebCVAUpdate(string softpaqId, string tempFolderBase)
        {
            FileInfo webCVAFile = null;

            SimpleLog.WriteDebugLog("In GetWebCVAUpdate, softpaqId:" + softpaqId, log);

            bool allowCVA = true;

            if (allowCVA)
            {
                SimpleLog.WriteLog("Attemping to get web cva file.", log);

                Directory.CreateDirectory(tempFolderBase + Path.DirectorySeparatorChar + "webcva");

                DownloadCVASoftpaq dlcva = new DownloadCVASoftpaq(log);

                // .Result blocks the calling thread until the asynchronous download completes.
                DownloadCVASoftpaq.DownloadStatus dlStatus = dlcva.DownloadCVAFile(softpaqId, tempFolderBase + Path.DirectorySeparatorChar + "webcva").Result;

                if (dlStatus != DownloadCVASoftpaq.DownloadStatus.Success)
                {
                    SimpleLog.WriteLog("Error while trying to get web cva:" + Enum.GetName(typeof(DownloadCVASoftpaq.DownloadStatus), dlStatus), log);
                    // Removes the folder together with anything the failed download wrote into it,
                    // and webCVAFile stays null.
                    Directory.Delete(tempFolderBase + Path.DirectorySeparatorChar + "webcva", true);
                }
                else
                {
                    // For example, tempFolderBase C:\T\{g} and softpaqId sp12345 give
                    // C:\T\{g}\webcva\sp12345.cva.
                    webCVAFile = new FileInfo(tempFolderBase + Path.DirectorySeparatorChar + "webcva" + Path.DirectorySeparatorChar + softpaqId + ".cva");

                    if (webCVAFile.Exists)
                    {
                        SimpleLog.WriteLog("Download success.", log);
                    }
                }
            }
            else
            {
                SimpleLog.WriteLog("Update check declined or no permission given.", log);
            }

            return webCVAFile;
        }

        #endregion Web CVA Functions

        #region Helper Functions

        /// <summary>
        /// Only builds a path and creates no directory. A new GUID per call keeps the names
        /// distinct, for example %TEMP%\{0f8c...}. If TEMP is unset, the null concatenates as
        /// empty, and the path becomes \{guid}, which is relative to the root of the current drive.
        /// </summary>
        protected string GenerateTargetTempFolder()
        {
            Guid guidFolder = Guid.NewGuid();

            string temporaryFolder = Environment.GetEnvironmentVariable("TEMP") + Path.DirectorySeparatorChar + "{" + guidFolder.ToString() + "}";

            return temporaryFolder;
        }

        /// <summary>
        /// Strips the extension from the file name, so SP98765.exe gives SP98765. The "sp" prefix
        /// check ignores case, and any other name throws WELTETRAException.
        /// </summary>
        protected string VerifyAndGetSoftpaqId(FileInfo softpaqFileInfo)
        {
            string softpaqId = softpaqFileInfo.Name.Substring(0, softpaqFileInfo.Name.Length - softpaqFileInfo.Extension.Length);
            SimpleLog.WriteLog("Softpaq Id (based on file name):" + softpaqId, log);

            if (!softpaqId.ToLower().StartsWith("sp"))
            {
                throw new WELTETRAException(Resources.softpaqNotStartWithSp);
            }

            return softpaqId;
        }

        /// <summary>
        /// Extraction runs first because CheckCVAFilePresent expects the CVA in tempFolder, where
        /// extraction may place one. A downloaded web CVA is then copied over that file.
        /// </summary>
        protected FileInfo SoftpaqSignedVerifyAndExtract(string softpaqId, FileInfo webCvaInfo, FileInfo softpaqFileInfo, string tempFolder)
        {
            VerifySignatureAndExtractSoftpaq(softpaqFileInfo, softpaqId, tempFolder);

            return CheckCVAFilePresent(webCvaInfo, softpaqId, tempFolder);
        }

        /// <summary>
        /// Under code access security, this link demand requires the immediate caller to hold full
        /// trust.
        /// </summary>
        [PermissionSetAttribute(SecurityAction.LinkDemand, Name = "FullTrust")]
        protected void VerifySignatureAndExtractSoftpaq(FileInfo softpaqFileInfo, string softpaqId, string targetFolder)
        {
            // A missing file fails here, before any signature check or process start.
            if (!softpaqFileInfo.Exists)
            {
                throw new WELTETRAException(Resources.errorSoftpaqMissing);
            }

            SimpleLog.WriteLog("Verifying softpaq signature.", log);

            // The Authenticode signature must be valid, and the separate signer check below must
            // also pass. Either failure throws before the softpaq is run.
            bool verified = SigningVerification.VerifyAuthenticode(softpaqFileInfo.FullName);

            if (!verified)
            {
                throw new WELTETRAException(Resources.signatureFailureNotification);
            }

            SimpleLog.WriteLog("Verifying softpaq is signed by IXVEVO.", log);

            verified = SigningVerification.VerifySignedByHP(softpaqFileInfo.FullName);

            if (!verified)
            {
                throw new WELTETRAException(Resources.hpNameFailureNotification);
            }

            SimpleLog.WriteLog("Executing extraction for softpaq.", log);

            // The softpaq executable is run directly with switches that it interprets itself. The
            // target folder is quoted so that a path with spaces stays one argument.
            // UseShellExecute must be false for CreateNoWindow to take effect.
            ProcessStartInfo p = new ProcessStartInfo();
            p.CreateNoWindow = true;
            p.FileName = softpaqFileInfo.FullName;
            p.Arguments = "/s /e /f \"" + targetFolder + "\"";
            p.UseShellExecute = false;

            SimpleLog.WriteLog("Extracting to:" + targetFolder, log);
            SimpleLog.WriteDebugLog("Running command:" + p.FileName + p.Arguments, log);

            Process x = Process.Start(p);
            // Waits with no timeout. Any nonzero exit code is treated as a failed extraction.
            x.WaitForExit();

            if (x.ExitCode != 0)
            {
                throw new WELTETRAException(Resources.errorSoftpaqExtract);
            }
        }

        /// <summary>
        /// If a web CVA exists, it is copied into baseFolder, overwriting any CVA produced by
        /// extraction, and its folder is then deleted. Failures of the copy or the delete are only
        /// logged. The method then requires baseFolder\&lt;softpaqId&gt;.cva to exist and throws
        /// otherwise, so an extracted CVA is still used if the copy fails.
        /// </summary>
        protected FileInfo CheckCVAFilePresent(FileInfo webCvaInfo, string softpaqId, string baseFolder)
        {
            SimpleLog.WriteLog("Checking cva file.", log);

            if (webCvaInfo != null && webCvaInfo.Exists)
            {
                SimpleLog.WriteLog("Web CVA file present; copying to base temp folder", log);
                try
                {
                    webCvaInfo.CopyTo(baseFolder + Path.DirectorySeparatorChar + softpaqId + ".cva", true);
                }
                catch (Exception ex)
                {
                    SimpleLog.WriteLog("Exception while trying to copy web cva file to base folder:" + ex.ToString(), log);
                }

                SimpleLog.WriteDebugLog("Removing webcva folder.", log);
                try
                {
                    // DirectoryName is the webcva folder that GetWebCVAUpdate created, so the
                    // whole download area is removed.
                    IODirectoryHelper.Delete(webCvaInfo.DirectoryName, true);
                }
                catch (Exception ex)
                {
                    SimpleLog.WriteLog("Warning, unable to remove webcva folder. Exception:" + ex.ToString(), log);
                }
            }

            FileInfo cvaFile = new FileInfo(baseFolder + Path.DirectorySeparatorChar + softpaqId + ".cva");

            if (!cvaFile.Exists)
            {
                throw new WELTETRAException(Resources.errorSoftpaqMissingCVA);
            }

            return cvaFile;
        }

        #endregion Helper Functions

        #region SCCM Object Management

        /// <summary>
        /// Finds or creates a root-level folder with this name and type, then points the object's
        /// container item at it. It returns true after the Put and false on any failure, logging
        /// exceptions instead of rethrowing them.
        /// </summary>
        public bool AddObjectToFolder(string folderName, string objectId, int objectType)
        {
            try
            {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart(MethodBase.GetCurrentMethod().Name), log);

                // FixWmiQueryString makes underscores in the name match literally in LIKE. The
                // query can also return nested folders with the same name, which the loop below
                // filters out.
                string queryFolderString = "SELECT * FROM SMS_ObjectContainerNode WHERE Name LIKE '" + FixWmiQueryString(folderName) + "' AND ObjectType=" + objectType;

                SimpleLog.WriteDebugLog("queryString:" + queryFolderString, log);

                //Firstly we check for folders.
                IResultObject queryResult = null;

                try
                {
                    queryResult = PageData.ConnectionManager.QueryProcessor.ExecuteQuery(queryFolderString);
                }
                catch (Exception ex)
                {
                    SimpleLog.WriteDebugLog("Error while trying to execute query:" + ex.ToString(), log);
                    SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd(MethodBase.GetCurrentMethod().Name), log);
                    // This rethrow is caught by the outer catch, which logs the error and returns
                    // false.
                    throw;
                }

                IResultObject targetFolder = null;
                int? newFolderId = null;

                if (queryResult == null)
                {
                    SimpleLog.WriteDebugLog("queryResult is null", log);
                }

                // Takes the first folder whose type matches and whose parent is 0, which means it
                // sits at the root.
                foreach (IResultObject folder in queryResult)
                {
                    //At the moment we need the top level folder.
                    if (folder["ObjectType"].IntegerValue == objectType && folder["ParentContainerNodeID"].IntegerValue == 0)
                    {
                        targetFolder = folder;
                        break;
                    }
                }

                if (targetFolder == null)
                {
                    try
                    {
                        SimpleLog.WriteDebugLog("Creating a new folder.", log);
                        // No matching root-level folder exists, so one is created at the root with
                        // the same name.
                        newFolderId = CreateFolder(folderName, objectType);
                    }
                    catch (Exception)
                    {
                        SimpleLog.WriteLog("Failed to create folder; object will be left in root folder.", log);
                        SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd(MethodBase.GetCurrentMethod().Name), log);
                        return false;
                    }
                }
                else
                {
                    newFolderId = targetFolder["ContainerNodeID"].IntegerValue;
                }

                IResultObject folderItem = null;

                // Looks the item up by InstanceKey alone and uses only the first result.
                string queryFolderItemString = "Select * From SMS_ObjectContainerItem Where InstanceKey='" + EscapeWqlString(objectId) + "'";

                queryResult = PageData.ConnectionManager.QueryProcessor.ExecuteQuery(queryFolderItemString);

                if (queryResult != null)
                {
                    //Set folderitem to the first and only result in this query.
                    IEnumerator queryResultEnumerator = queryResult.GetEnumerator();
                    if (queryResultEnumerator.MoveNext())
                    {
                        folderItem = (IResultObject)queryResultEnumerator.Current;
                    }

                    if (folderItem != null)
                    {
                        // The item must have a MemberID to be reused; otherwise a new container
                        // item is created below.
                        folderItem.AutoRefresh = true;

                        if (folderItem["MemberID"] == null)
                        {
                            folderItem = null;
                        }
                        else
                        {
                            SimpleLog.WriteDebugLog("Using existing SMS_ObjectContainerItem", log);
                        }
                    }

                    if (folderItem == null)
                    {
                        SimpleLog.WriteDebugLog("folderItem is null, creating a new one.", log);
                    }
                }

                if (folderItem == null)
                {
                    SimpleLog.WriteDebugLog("Creating new SMS_ObjectContainerItem", log);
                    // A new container item for an object that is not yet in any folder, or whose
                    // existing item has no MemberID.
                    folderItem = PageData.ConnectionManager.CreateInstance("SMS_ObjectContainerItem");
                }

                if (folderItem == null)
                {
                    SimpleLog.WriteLog("Unable to create or get folder, leaving object in root.", log);
                    SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd(MethodBase.GetCurrentMethod().Name), log);
                    return false;
                }

                //Established properties (not null), fill them with values and put it into the database.

                folderItem["InstanceKey"].StringValue = objectId;
                folderItem["ObjectType"].IntegerValue = objectType;
                // Put then either moves an existing item to this folder or saves the new item into
                // it.
                folderItem["ContainerNodeID"].IntegerValue = newFolderId.Value;

                folderItem.Put();

                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd(MethodBase.GetCurrentMethod().Name), log);

                return true;
            }
            catch (Exception ex)
            {
                SimpleLog.WriteLog("Exception thrown while trying to add SMS object to folder." + "\n" + ex, log);
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd(MethodBase.GetCurrentMethod().Name), log);
                return false;
            }
        }

        #endregion SCCM Object Management
    }
}
