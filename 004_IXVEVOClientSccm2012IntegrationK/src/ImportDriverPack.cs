using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Threading.Tasks;
using System.Windows.Forms;
using IXVEVO.Client.Sccm2012.IntegrationKit.Properties;
using IXVEVO.Client.SccmCommon;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using WixToolset.Dtf.Compression;
using Serilog;
using IXVEVO.Logging.Serilog;
using IXVEVO.Common.Utilities;
using IXVEVO.Client.Common;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// Import Driver Pack class
    /// </summary>
    public class ImportDriverPack : SccmWorker
    {
        /// <summary>Base driver pack path</summary>
        private string baseDriverPackPath;
        /// <summary>Base driver source path</summary>
        private string baseDriverSourcePath;

        /// <summary>
        /// Can be used to override check for DP existence when creating the object.
        /// </summary>
        private bool checkDriverPackExistence = true;

        /// <summary> List of inf paths and their associated properties, mainly softpaq numbers</summary>
        private List<KeyValuePair<String, String>> infPathList;

        /// <summary>Instance of the existing object</summary>
        private IResultObject existingObject;

        /// <summary>Instance of the SCCM driver pack object</summary>
        protected string sccmPackageId;


        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="driverPackFilePath">Associated SCCM driver pack file path</param>
        /// <param name="baseDriverSharePath">Associated SCCM driver source share path</param>
        /// <param name="baseDriverPackSharePath">Associated SCCM driver pack package source path</param>
        /// <param name="progressDialog">Progress dialog containing this background worker task</param>
        /// <param name="workerThreadArgs">Void argument used for running background worker thread.</param>
        /// <param name="distributionPoints">List of distribution point names</param>
        /// <param name="newDriverPackName">Name used for creating the driver pack object</param>
        /// <param name="newDriverPackVersion">Version used for creating the driver pack object</param>
        /// <param name="newDriverPackDesc">Description used for creating the driver pack object</param>
        /// <param name="driverCategory">Category to be used for the driver.</param>
        /// <param name="infPathList">List of inf paths and their associated properties, mainly softpaq numbers</param>
        /// <param name="useSPInfoAsLoc">Defines if SP# is used as location in repository</param>
        /// <param name="useHttps">Flag indicating if https is used instead of ftp when downloading or not.</param>
        public ImportDriverPack(string driverPackFilePath, string baseDriverSharePath, string baseDriverPackSharePath,
            ProgressDialog progressDialog,
            DoWorkEventArgs workerThreadArgs,
            List<string> distributionPoints = null,
            string newDriverPackName = "",
            string newDriverPackVersion = "",
            string newDriverPackDesc = "",
            string driverCategory = "",
            List<KeyValuePair<String, String>> infPathList = null,
            bool useSPInfoAsLoc = false
            ,bool useHttps = false)
        {
            this.driverPackFilePath = driverPackFilePath;
            this.progressDialog = progressDialog;
            Error = null;
            this.workerThreadArgs = workerThreadArgs;
            // A trailing separator is trimmed because the share paths are later joined with one
            // explicit separator.
            baseDriverSourcePath = baseDriverSharePath.TrimEnd(Path.DirectorySeparatorChar);
            baseDriverPackPath = baseDriverPackSharePath.TrimEnd(Path.DirectorySeparatorChar);
            selectedDistributionPoints = distributionPoints;
            ImportedDriverPack = null;
            DriverCI_IDsAdded_x86 = new List<int>();
            DriverCI_IDsAdded_x64 = new List<int>();
            WinPEDriverImport = false;
            this.newDriverPackName = newDriverPackName;
            this.newDriverPackVersion = newDriverPackVersion;
            this.newDriverPackDesc = newDriverPackDesc;
            this.driverCategory = driverCategory;
            this.infPathList = infPathList;
            this.useSPInfoAsLoc = useSPInfoAsLoc;
            this.useHttps = useHttps;
            CurrentStep = string.Empty;
            IsCustomDriverPack = false;
            checkDriverPackExistence = true;
        }

        /// <summary>
        /// Driver Package Info values used to create actual driver package
        /// </summary>
        public IXVEVO.Client.SccmCommon.InfoFileDriverPack DriverPackInfo { get; private set; }

        /// <summary>
        /// Indicates whether the importing driver pack is a WinPE driver pack.
        /// </summary>
        public bool WinPEDriverImport { get; set; }

        /// <summary>
        /// Indicates whether the driver pack being imported is a custom driver pack
        /// </summary>
        public bool IsCustomDriverPack { get; set; }

        /// <summary>
        /// Indicates whether the driver pack should be created as SP number
        /// </summary>
        public bool DoCreateDPasSP { get; set; }


        /// <summary>
        /// Indicates whether the category should be the SoftPaq number for IP3
        /// </summary>
        public bool UseSPNumberAsCategory { get; set; }

        /// <summary>Newly created/imported/loaded Driver Pack</summary>
        public IResultObject ImportedDriverPack { get; private set; }

        /// <summary>List of Driver CI_ID's added</summary>
        public List<int> DriverCI_IDsAdded_x86 { get; private set; }

        /// <summary>Created driver pack ID</summary>
        public string DriverPackID { get; set; }

        /// <summary>List of Driver CI_ID's added</summary>
        public List<int> DriverCI_IDsAdded_x64 { get; private set; }

        /// <summary>Driver Pack name that was imported.</summary>
        public string DriverPackName { get; private set; }

        /// <summary>
        /// The flag to indicate if the driver pack existence will checked during driver pack creation.  Defaults to true.
        /// </summary>
        public bool CheckDriverPackExistence { get => checkDriverPackExistence; set => checkDriverPackExistence = value; }



        /// <summary>Import type enumeration</summary>
        public enum ImportType
        {
            /// <summary>Winpe driver pack type</summary>
            WinPEDriverPack = 1,
            /// <summary>Platform or sdm driver pack type</summary>
            PlatformOrSDMDriverPack = 2,
            /// <summary>Custom driver pack type</summary>
            CustomDriverPack = 3,
            /// <summary>Driver only driver pack type</summary>
            DriverOnly = 4
        }

        /// <summary>
        /// Class to encapsulate driver pack properties
        /// </summary>
        public class DriverPackageParams
        {
            /// <summary>Class constructors</summary>
            public DriverPackageParams()
            {
                IsWinPEDriver = false;
                WinPEArchitecture = string.Empty;
            }

            /// <summary>New package name</summary>
            public string NewPackageName { get; set; }
            /// <summary>New package description</summary>
            public string NewPackageDescription { get; set; }
            /// <summary>New package source path</summary>
            public string NewPackageSourcePath { get; set; }
            /// <summary>Package version</summary>
            public string PackageVersion { get; set; }

            /// <summary>Flag indicating if driver pack is a win pe driver pack</summary>
            public bool IsWinPEDriver { get; set; }

            /// <summary>Win pe architecture associated with the win pe driver pack</summary>
            public string WinPEArchitecture { get; set; }
        }

        /// <summary>Executes the Driver Pack import operation in a separate, non-blocking background thread</summary>
        public override void DoWork()
        {
            CurrentStep = ImportDriverPackStrings.currentStepGeneric;

            DriverCI_IDsAdded_x86.Clear();
            DriverCI_IDsAdded_x64.Clear();

            Log.Information("Beginning the import process.");
            updates = new BlockingCollection<ProgressDialogUpdateEventArgs>();

            if (WinPEDriverImport)
            {
                Log.Information("Expecting WinPE Driver Pack.");
            }
            else if (IsCustomDriverPack)
            {
                Log.Information("Expecting custom driver pack.");
            }
            else
            {
                Log.Information("Expecting IXVEVO Client Driver Pack.");
            }

            /* Create a new task, start it, and detach it to the thread pool      */
            Task.Factory.StartNew(() =>
            {
                string targetSourcePath = string.Empty;
                string sccmDriverPackPath = string.Empty;
                bool reusedPackageSource = false;

                try
                {
                    kitUtilities = new KitUtilities();
                    IResultObject existingDriverPackObj = null;
                    DriverPackageParams driverPackParams = null;
                    SetServerAndSiteCodeStrings();

                    Log.Information($"serverName={serverName}, siteCode={siteCode}, IsCustomDriverPack={IsCustomDriverPack}, WinPEDriverImport={WinPEDriverImport}, checkDriverPackExistence={checkDriverPackExistence}.");

                    // Get a list of valid driver info files within
                    // the target temp directory
                    List<string> oemDriverInfoFiles;
                    List<string> infDriverInfoFiles;
                    int fileCount;
                    int tempCount;
                    string previousDriverCategoryName;


                    if (!IsCustomDriverPack)
                    {
                        Log.Information("Beginning the driver pack import process.");
                        tempDirPath = KitUtilities.GenerateTargetTempFolder(true);

                        AddUpdate(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(-1, ProgressBarStyle.Marquee)));

                        driverPackFileInfo = new FileInfo(driverPackFilePath);

                        CurrentStep = ImportDriverPackStrings.currentStepReadingDriverPackInfo;

                        Log.Information("Validating the information file, the softpaq and getting the info from the information file for driver pack creation.");

                        DriverPackInfo = KitUtilities.ValidateDriverPackAndGetInfoFile(driverPackFileInfo, tempDirPath, !WinPEDriverImport, useHttps);

                        if (DriverPackInfo == null)
                        {
                            Log.Information("Selected softpaq does not contain a valid information file.");
                            throw new WELTETRAException(IXVEVO.Client.Sccm2012.IntegrationKit.Properties.Resources.errorDriverPackInvalidInfoFile);
                        }

                        // pack has to be extracted before checking if is winpe, etc.
                        CurrentStep = ImportDriverPackStrings.currentStepExtractingDriverPack;

                        Log.Information("Verifying the signature of the SoftPaq, and extracting it if valid.");

                        AddUpdate(new ProgressDialogUpdateEventArgs(Resources.extractingSoftpaq));
                        AddUpdate(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(-1, ProgressBarStyle.Continuous)));
                        kitUtilities.VerifySignatureAndExtractDriverPack(driverPackFilePath, tempDirPath, ExtractProgressHandler);

                        Log.Information("Driver pack extraction complete.");

                        if (DriverPackInfo.IsCVA)
                        {
                            Log.Information("Selected driver pack:" + driverPackFileInfo.Name);
                            // For CVA-based packs the softpaq id is taken from the file name;
                            // otherwise the whole file name is used, and it later names the share
                            // subfolders.
                            softpaqId = kitUtilities.GetSoftpaqIdFromFileName(driverPackFileInfo);
                        }
                        else
                        {
                            softpaqId = driverPackFileInfo.Name;
                        }

                        // Stops the import before anything is copied or created when the pack type
                        // does not match the chosen option.
                        HandleWinPEDriverPacks();

                        driverPackParams = CreateDriverPackageParams();
                        DriverPackName = driverPackParams.NewPackageName + " " + driverPackParams.PackageVersion;

                        CurrentStep = ImportDriverPackStrings.currentStepCreatingDriverPackObject;

                        // If there's an existing package, use it
                        existingDriverPackObj = ImportDriverPackCommon.GetExistingDriverPack(driverPackParams.NewPackageName, driverPackParams.PackageVersion, sccmServerConnection);

                        if (existingDriverPackObj != null)
                        {
                            Log.Information("Existing driver pack detected, and it will be over-written.");
                        }

                        ProgressDialogUpdateEventArgs dlgUpdateArgs = new ProgressDialogUpdateEventArgs();
                        dlgUpdateArgs.LabelDetailsText = String.Format(ImportDriverPackStrings.usingDriverPackTemplate, DriverPackName);

                        updates.Add(dlgUpdateArgs);

                        CurrentStep = ImportDriverPackStrings.currentStepCopyingFiles;
                        targetSourcePath = SetDriverPackSharePath();
                        sccmDriverPackPath = SetDriverSourceSharePath();

                        Log.Information("Target drivers source path:" + sccmDriverPackPath);

                        if (existingDriverPackObj == null)
                        {
                            Log.Information("New driver pack object; verifying if desired driver pack path can be used.");

                            // can't use pre-existing path.
                            targetSourcePath = GetUseablePathForDriverPackShare(targetSourcePath);
                        }
                        else
                        {
                            targetSourcePath = existingDriverPackObj["PkgSourcePath"].StringValue;
                            reusedPackageSource = true;
                        }

                        Log.Information("Target driver pack path:" + targetSourcePath);

                        driverPackParams.NewPackageSourcePath = targetSourcePath;

                        //Update progress dialog to show copy progress
                        AddUpdate(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(-1,
                                                                                                   ProgressBarStyle.Continuous)));

                        //Get the file count in the temp directory
                        tempCount = IODirectoryHelper.GetFileCountInDirectory(tempDirPath);

                        if (!Directory.Exists(sccmDriverPackPath))
                        {
                            Directory.CreateDirectory(sccmDriverPackPath);
                        }

                        // Copying goes to the extended-length form of the path so that deep driver
                        // trees are not cut off by the normal path length limit.
                        string sccmDriverPackExtDirPath = KitUtilities.GetExtendedLengthPath(sccmDriverPackPath);
                        DirectoryCopy dirCopyHelper = new DirectoryCopy(tempDirPath, sccmDriverPackExtDirPath);

                        //Add events
                        dirCopyHelper.OnFileCopyStart += OnFileCopyStartEvent;
                        dirCopyHelper.OnProgressUpdate += OnFileCopyProgressEvent;
                        dirCopyHelper.OnFileCopyEnd += OnFileCopyEndEvent;
                        // Read-only files in the extracted pack would otherwise block overwriting
                        // files left by an earlier import into the same folder.
                        dirCopyHelper.OverrideReadOnlyFiles = true;

                        // A false result means the copy failed; the Win32 error from the copy is
                        // rethrown when there is one, otherwise an internal error is raised.
                        bool success = dirCopyHelper.Start();
                        if (!success)
                        {
                            Log.Information("Error occured while copying files: " + DriverPackInfo?.ToString());
                            //Throw the exception message
                            if (dirCopyHelper.ThrownWin32Exception != null)
                            {
                                throw dirCopyHelper.ThrownWin32Exception;
                            }
                            else
                            {
                                string errorMessage = Resources.internalError;
                                errorMessage = string.Format(Resources.errorMessageInternalErrorTemplate, errorMessage);
                                throw new WELTETRAException(errorMessage);
                            }
                        }

                        //Success!

                    }
                    else
                    {
                        // Custom driver pack.

                        sccmDriverPackPath = baseDriverSourcePath;
                        Log.Information("Target drivers source path:" + sccmDriverPackPath);

                        if (newDriverPackName.Length > 0)
                        {
                            // Package name specified.  Use specified title,version, description
                            Log.Information("Setting driver package parameters for the custom driver pack.");

                            driverPackParams = CreateDriverPackageParams(newDriverPackName, newDriverPackDesc, newDriverPackVersion);

                            // If there's an existing package, use it
                            existingDriverPackObj = ImportDriverPackCommon.GetExistingDriverPack(driverPackParams.NewPackageName, driverPackParams.PackageVersion, sccmServerConnection);

                            if (existingDriverPackObj == null)
                            {
                                targetSourcePath = baseDriverPackPath;
                            }
                            else
                            {
                                targetSourcePath = existingDriverPackObj["PkgSourcePath"].StringValue;
                                reusedPackageSource = true;

                                // A reused custom pack is emptied first so it ends up holding only
                                // the drivers imported now.
                                RemoveDriversFromDriverPack(existingDriverPackObj);
                            }

                            Log.Information("Target driver pack path:" + targetSourcePath);

                            driverPackParams.NewPackageSourcePath = targetSourcePath;
                        }
                    }

                    // if driver import only
                    if (IsDriverImportOnly())
                    {
                        Log.Information("Importing drivers only - no driver pack is created.");
                    }
                    else if (existingDriverPackObj == null)
                    {
                        CurrentStep = ImportDriverPackStrings.currentStepCreatingDriverPackObject;

                        // Create the actual driver pack object
                        Log.Information("Creating driver pack object...");

                        updates.Add(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(-1, ProgressBarStyle.Marquee), ImportDriverPackStrings.creatingDriverPack));

                        // A new package has to exist before the driver loops, because
                        // AddDriverToDriverPack looks it up again by name and version.
                        existingDriverPackObj = CreateDriverPackObject(driverPackParams);

                        // Fatal error if here.
                        if (existingDriverPackObj == null)
                        {
                            throw new WELTETRAException(IXVEVO.Client.Sccm2012.IntegrationKit.Properties.Resources.errorCreateDriverPackObject);
                        }
                    }
                    else
                    {
                        Log.Information("Using existing driver pack object.");

                        // Has description of pack been updated?
                        if (!existingDriverPackObj["Description"].StringValue.Trim().ToLower().Equals(driverPackParams.NewPackageDescription.Trim().ToLower()))
                        {
                            UpdateDriverPackDescription(driverPackParams, existingDriverPackObj);
                        }
                    }

                    // for each .INF file in temp folder, add to driver pack class container.               

                    CurrentStep = ImportDriverPackStrings.currentStepCreatingAddingDrivers;

                    // get list of all applicable info files in temp folder
                    if (useSPInfoAsLoc)
                    {
                        oemDriverInfoFiles = KitUtilities.GetDriverInfoFilesInDirectories(infPathList, true);
                        infDriverInfoFiles = KitUtilities.GetDriverInfoFilesInDirectories(infPathList, false);
                    }
                    else
                    {
                        oemDriverInfoFiles = KitUtilities.GetDriverInfoFilesInDirectory(sccmDriverPackPath, true);
                        infDriverInfoFiles = KitUtilities.GetDriverInfoFilesInDirectory(sccmDriverPackPath, false);
                    }

                    fileCount = oemDriverInfoFiles.Count + infDriverInfoFiles.Count;

                    Log.Information("Driver info file count: " + fileCount);

                    // An empty pack is an error, which also keeps fileCount from ever being zero
                    // in the progress division below.
                    if (fileCount == 0)
                    {
                        throw new WELTETRAException(ImportDriverPackStrings.errorNoDriversToImport);
                    }

                    int incCounter = 1;

                    updates.Add(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(0, ProgressBarStyle.Continuous), String.Format(ImportDriverPackStrings.nowImportingDriverMessage, String.Empty)));

                    previousDriverCategoryName = string.Empty;

                    // two passes through infs.  The 2 pass approach deals with issue of 
                    // BIOS txtSetup.oem file specifying a value not yet scanned by setupapi from a corresponding .inf
                    // We solve this by doing 2 passes over the same inf.
                    Log.Information("Processing txtsetup.oem files, if any.");

                    foreach (string file in oemDriverInfoFiles)
                    {
                        AddUpdate(new ProgressDialogUpdateEventArgs(ImportDriverPackStrings.nowImportingOEMFileDriver));

                        // Each txtsetup.oem file is sent to the server twice; the second pass
                        // picks up values the first pass only made known, as the comment above
                        // describes. Both passes add categories and pack content.
                        for (int pass = 1; pass <= 2; pass++)
                        {

                            Log.Information($"Pass {pass} for current txtsetup.oem file");

                            bool invalidInfoFile = false;
                            // A null list means a driver instance could not be created or looked
                            // up; the invalid flag is checked first so an invalid file gets its
                            // own error message.
                            List<IResultObject> driverObjects = CreateDriverObjectsFromOEMFile(file, out invalidInfoFile); // invalid could be set in here
                            if (invalidInfoFile)
                            {
                                Log.Information("Error - invalid driver info file: " + file);
                                throw new WELTETRAException(ImportDriverPackStrings.errrorTxtSetupOEM);
                            }

                            if (driverObjects == null)
                            {
                                Log.Information("Error - unable to create driver pack object: " + file);
                                throw new WELTETRAException(ImportDriverPackStrings.errorCreateDriverObject);
                            }

                            if (driverObjects.Count == 0)
                            {
                                Log.Information("Error - no driver objects created from specified txtsetup.oem file: " + file);
                                throw new WELTETRAException(ImportDriverPackStrings.errorCreateDriverObject);
                            }

                            Log.Information("Number of driver objects created from OEM api call:" + driverObjects.Count);

                            foreach (IResultObject driverObject in driverObjects)
                            {
                                Log.Information((driverObject == null).ToString());

                                //Add the categories for these drivers
                                previousDriverCategoryName = AddDriverCategory(file, driverObject, true);

                                //Add the driver to the driver pack
                                if (existingDriverPackObj != null)
                                {
                                    AddDriverToDriverPack(driverPackParams.NewPackageName, driverPackParams.PackageVersion, previousDriverCategoryName, driverObject, Path.GetFileName(file));
                                }
                            }

                        }

                        //Move this update here to improve performance
                        var progressPercentage = (int)(((double)incCounter / (double)fileCount) * 1000);
                        // Progress is scaled to 0..1000 rather than 0..100; e.g. file 3 of 8 gives
                        // (3/8)*1000 = 375. The counter is shared with the inf loop below, so both
                        // loops together reach 1000 on the last file.
                        incCounter++;

                        // Update progress dialog.

                        updates.Add(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(progressPercentage)));

                    }

                    // txtsetup.oem bios/chipset driver drop import, now do rest of .inf import

                    Log.Information("Processing inf files...");

                    foreach (string file in infDriverInfoFiles)
                    {
                        AddUpdate(new ProgressDialogUpdateEventArgs(String.Format(ImportDriverPackStrings.nowImportingDriverMessage, Path.GetFileName(file))));

                        bool invalidInfoFile = false;
                        IResultObject driverObject = CreateDriverObjectFromInfFile(file, out invalidInfoFile);

                        // skip file if non-driver .inf
                        if (!invalidInfoFile)
                        {
                            // at this point it is known that it should be a good .inf/driver
                            if (driverObject == null)
                            {
                                Log.Information("Error - unable to create driver object: " + file);
                                throw new WELTETRAException(ImportDriverPackStrings.errorCreateDriverObject);
                            }

                            //Add the categories for these drivers                        
                            previousDriverCategoryName = AddDriverCategory(file, driverObject);

                            //Add the driver to the driver pack
                            if (existingDriverPackObj != null)
                            {
                                AddDriverToDriverPack(driverPackParams.NewPackageName, driverPackParams.PackageVersion, previousDriverCategoryName, driverObject, Path.GetFileName(file));
                            }
                        }

                        // update progress dialog.

                        //Move this update here to improve performance
                        var progressPercentage = (int)((double)incCounter / (double)fileCount * 1000);
                        incCounter++;
                        updates.Add(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(progressPercentage)));

                    } // next .inf


                    //If a custom driver pack, we're done
                    if (IsCustomDriverPack && newDriverPackName.Length == 0)
                    {
                        Log.Information("Done importing drivers.");
                    }
                    else
                    {
                        Log.Information("Done adding drivers to the driver pack object.");

                        // Set import information.
                        ImportedDriverPack = ImportDriverPackCommon.GetExistingDriverPack(driverPackParams.NewPackageName, driverPackParams.PackageVersion, sccmServerConnection);

                        if (ImportedDriverPack == null)
                        {
                            // driver pack has to be there at this point
                            throw new WELTETRAException(string.Format(ImportDriverPackStrings.errorDriverPackMissing, DriverPackName));
                        }

                        //Final driver pack accounting - Refresh Driver Pack source
                        CurrentStep = ImportDriverPackStrings.currentStepFinalizingDriverPack;
                        Log.Information("Finalizing driver pack object...");

                        Dictionary<string, object> inputParms = new Dictionary<string, object>();

                        // Refreshing the source makes the server pick up all content added with
                        // bRefreshDPs false during the loops.
                        ImportedDriverPack.ExecuteMethod("RefreshPkgSource", inputParms);

                        DriverPackID = ImportedDriverPack["PackageID"].StringValue;

                        if (selectedDistributionPoints == null)
                        {
                            Log.Information("The distribution point list is null.");
                        }
                        else
                        {
                            string pkgID = SccmOperations.GetPackageIdFromPackageInstance(ImportedDriverPack);

                            if (pkgID == null)
                            {
                                Log.Information("Failed to retrieve the package ID information of the imported driver pack to assign the selected distribution point(s).");
                            }
                            else
                            {
                                foreach (string dp in selectedDistributionPoints)
                                {
                                    Log.Information($"Assign the package {pkgID} to distribution point {dp}.");
                                    // Distribution points are assigned one at a time; a failure
                                    // throws into the catch below and stops the remaining
                                    // assignments.
                                    SccmOperations.AssignPackageToDistributionPoint(sccmServerConnection, pkgID, dp, siteCode);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Error = e;
                    Log.Error("Failed to import the driver pack. " + e.Message);

                    // On failure the driver pack share folder is deleted. Its path is still empty
                    // if the failure happened before it was set, and a reused package's existing
                    // source path is kept.
                    string cleanupString = KitUtilities.GetExtendedLengthPath(targetSourcePath);

                    if (!reusedPackageSource && Directory.Exists(cleanupString))
                    {
                        try
                        {
                            IO.DirectoryDelete(cleanupString);
                        }
                        catch (Exception ex)
                        {
                            Log.Information("Warning, after error unable to cleanup temp folder:" + ex.ToString());
                        }
                    }
                }
                finally
                {
                    // The temp extraction folder is removed on both success and failure.
                    AddUpdate(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(-1, ProgressBarStyle.Marquee), Resources.cleaningUp));
                    if (Directory.Exists(tempDirPath))
                    {
                        try
                        {
                            IO.DirectoryDelete(tempDirPath);
                        }
                        catch (Exception e)
                        {
                            Log.Error("Warning, after error unable to cleanup temp folder:" + e.ToString());
                        }
                    }

                    // Ends the consuming loop on the calling thread; without it the loop below
                    // would never finish.
                    updates.CompleteAdding();

                }

            });

            // Process all updates on the main calling thread to ensure UI updates
            foreach (var update in updates.GetConsumingEnumerable())
            {
                if (progressDialog != null)
                {
                    progressDialog.UpdateProgress(update);
                }
            }

            // Disposed only after the task has called CompleteAdding, so nothing adds to it after
            // disposal.
            updates.Dispose();

        }

        /// <summary>
        /// If we are doing simple driver import from a folder, we are basically doing a driver-only import.
        /// </summary>
        /// <returns>True if driver import only.</returns>
        private bool IsDriverImportOnly()
        {
            bool ret = false;

            if (IsCustomDriverPack && newDriverPackName.Length == 0)
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>Progress handler for extracting driverpack</summary>
        /// <param name="source">Object indicating the source of the event</param>
        /// <param name="e">Driver pack archive progress event arguments containing information about the current progress status</param>
        private void ExtractProgressHandler(object source, ArchiveProgressEventArgs e)
        {
            if (e.ProgressType == ArchiveProgressType.StartFile)
            {
                // Update label with associated file
                string status = string.Format(Resources.extractingFileFromSoftpaq, e.CurrentFileName);
                // Bytes processed over total bytes, scaled to 0..1000; e.g. 250 of 1000 bytes
                // gives 250. A zero total gives NaN or infinity, and the int cast of that is
                // unspecified.
                int progressPercentage = (int)(((float)e.CurrentArchiveBytesProcessed / (float)e.CurrentArchiveTotalBytes) * 1000);
                updates.Add(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(progressPercentage, ProgressBarStyle.Continuous), status));
            }
        }

        /// <summary>
        /// Determines if the currently processed driver pack is either win pe 2.0 or win pe 3.0 specific.
        /// </summary>
        /// <exception cref="WELTETRAException">Exception will be thrown when the selected driver pack is win pe 3.0 based or not meant for boot image customization.</exception>
        private void HandleWinPEDriverPacks()
        {
            // get winpe info for verification
            bool isWinPEAny = KitUtilities.IsWinPEDriverPack(tempDirPath, string.Empty);
            bool isWinPE30OS = KitUtilities.IsWinPEDriverPack(tempDirPath, "3");

            // check
            if (WinPEDriverImport)
            {
                // WinPE .DriverPack.exe option

                // #1 check and if *.30* say no longer supported
                if (isWinPE30OS)
                {
                    Log.Information("WinPE 3.0 driver packs are not supported by the CIK.");
                    throw new WELTETRAException(ImportDriverPackStrings.errorWinPE30);
                }

                // #2 check for proper superset (all win pe) OK.
                if (!isWinPEAny)
                {
                    // not even WinPE driver pack
                    Log.Information("Selected driver pack is not a valid WinPE driver pack.");
                    throw new WELTETRAException(ImportDriverPackStrings.errorNotWinPEDriverPack);
                }

                // #3 if yes also check against what boot image can support.
                string minWinPEBootimageVersion = string.Empty;
                string maxWinPEBootimageVersion = string.Empty;
                KitSccmOperations.GetBootImageVersionForCustomization((WqlConnectionManager)sccmServerConnection, out minWinPEBootimageVersion, out maxWinPEBootimageVersion);

                // convert WinPE F number to version number for comparability with bootimage base numbers.
                string targetVersion = KitUtilities.GetTargetWinPEVersionFromWinPEDriverPack(tempDirPath);
                string targetWinPEVersion = KitSccmOperations.GetWinPEVersion(targetVersion);

                Log.Information($"Customizable WinPE min version ={minWinPEBootimageVersion} and max version ={maxWinPEBootimageVersion}, WinPE driver pack target version ={targetWinPEVersion} ({targetVersion})");

                // The pack's WinPE version must lie within the boot image min..max range, both
                // ends included.
                if (IXVEVO.Client.Common.VersionInfoHelper.CompareVersion(targetWinPEVersion, minWinPEBootimageVersion) < 0 || IXVEVO.Client.Common.VersionInfoHelper.CompareVersion(targetWinPEVersion, maxWinPEBootimageVersion) > 0)
                {
                    // not supported for customization - do not try to import
                    Log.Information("Selected WinPE driver pack is NOT supported for boot image customization with this ConfigMgr version.");
                    throw new WELTETRAException(ImportDriverPackStrings.errorNotSupportedForCustomization);
                    }
                }
            else
            {
                // standard .SoftPaq driver pack option
                if (isWinPEAny || isWinPE30OS)
                {
                    // can't import any WinPE driver pack via this option
                    Log.Information("Selected driver pack is a WinPE driver pack; cannot import.");
                    throw new WELTETRAException(ImportDriverPackStrings.errorImportWinPEAsPlatform);
                }
            }
        }

        /// <summary>
        /// Gets the useable path for driver pack share.
        /// </summary>
        /// <param name="driverPackSharePath">The driver pack share path.</param>
        /// <returns>Returns the usable path to use for the driver pack share path.</returns>
        /// <exception cref="WELTETRAException">Throws WELTETRAException if the package folder can not be used.</exception>
        private string GetUseablePathForDriverPackShare(string driverPackSharePath)
        {

            // try originally-desired path.

            SccmOperations.CheckDriverPackSourceFolderResult result = SccmOperations.CheckDriverPackSourceFolderResult.FAILURE_OTHER;

            string triedDriverPackSourcePath = driverPackSharePath;
            // The folder is created before the first check so the server check has a real
            // directory to validate.
            if (!Directory.Exists(triedDriverPackSourcePath)) { Directory.CreateDirectory(triedDriverPackSourcePath); }

            int tryNumber = 0;

            // #1 generate candidate source path to work with offline mode constraints.
            while ((result = SccmOperations.CheckDriverPackSourceFolder(sccmServerConnection, triedDriverPackSourcePath)) != SccmOperations.CheckDriverPackSourceFolderResult.SUCCESS) // if not good.
            {
                Log.Information("Attempted path to use:" + triedDriverPackSourcePath);
                Log.Information("Error when trying to use driver package source path");
                Log.Information("Error:" + SccmOperations.CheckDriverPackSourceFolderResultString(result));

                // The loop stops after the try with tryNumber 6 fails, so at most eight paths are
                // checked: the original plus seven suffixed ones. A failure after the last try is
                // reported by the check below.
                if (tryNumber > 5) break;

                Log.Information("Trying a new path.");

                // Failure.  Try a new path.  Must be done due to UNC limitations of Microsoft CM architecture.
                triedDriverPackSourcePath = driverPackSharePath + "-" + Guid.NewGuid().GetHashCode().ToString("x"); // hex.

                // Make directory.

                string extLenpackPath = KitUtilities.GetExtendedLengthPath(triedDriverPackSourcePath);

                if (!Directory.Exists(extLenpackPath))
                {
                    Directory.CreateDirectory(extLenpackPath);
                }


                tryNumber++;
            }

            if (result != SccmOperations.CheckDriverPackSourceFolderResult.SUCCESS)
            {
                Log.Information("Unable to create or use needed folder for driver package.");
                throw new WELTETRAException(Resources.errorDriverPackFolder);
            }

            return triedDriverPackSourcePath;
        }

        /// <summary>
        /// Sets the driver source share path
        /// </summary>
        /// <returns>Returns the source share path.</returns>
        private string SetDriverSourceSharePath()
        {
            // We'll do the best we can with desired version name, but pack name on file server side may not match what user selects at wizard.
            // Also it may not be unique.  Use SoftPAQ number as this is guaranteed to be unique.
            return baseDriverSourcePath + Path.DirectorySeparatorChar + this.softpaqId;
        }

        /// <summary>
        /// Sets the driver pack share path.
        /// </summary>
        /// <returns>Returns the driver pack share path.</returns>
        private string SetDriverPackSharePath()
        {
            // We'll do the best we can with desired version name, but pack name on file server side may not match what user selects at wizard.
            // Also it may not be unique.  Use SoftPAQ number as this is guaranteed to be unique.
            return baseDriverPackPath + Path.DirectorySeparatorChar + softpaqId;
        }

        /// <summary>
        /// Creates the driver package parameters.
        /// </summary>
        /// <param name="name">The name of the package (users can't change).</param>
        /// <param name="description">The description of the driver package.</param>
        /// <param name="version">The version of the driver package.</param>
        /// <returns>Returns newly created driver package parameter object.</returns>
        private DriverPackageParams CreateDriverPackageParams(string name = "", string description = "", string version = "")
        {
            Log.Information($"in CreateDriverPackageParams");
            DriverPackageParams driverPackParams = new DriverPackageParams();
            Log.Information("After create driverPackParams object.");
            if (driverPackParams == null)
            {
                Log.Information("driverPackParams object is null");
                return null;
            }

            // If name specified, assume user wants a custom driver pack.  Use name and description specified.
            if (name.Length > 0)
            {
                // Titles are cut to 50 characters and descriptions to 512; a custom description is
                // not shortened.
                driverPackParams.NewPackageName = TruncateDriverPackageStringIfNeeded(name, SccmOperations.MAX_PACKAGE_NAME_LENGTH, "title");
                driverPackParams.NewPackageDescription = description;
                driverPackParams.PackageVersion = version;
            }
            else
            {
                // use IXVEVO Client driver pack info file to create name and description
                if (DriverPackInfo == null) { return null; }

                driverPackParams.NewPackageName = TruncateDriverPackageStringIfNeeded(DriverPackInfo.Title, SccmOperations.MAX_PACKAGE_NAME_LENGTH, "title");
                driverPackParams.NewPackageDescription = TruncateDriverPackageStringIfNeeded(DriverPackInfo.Description, 512, "description");
                driverPackParams.PackageVersion = DriverPackInfo.Version;
            }

            Log.Information("Name:" + driverPackParams.NewPackageName);
            Log.Information("Description:" + driverPackParams.NewPackageDescription);
            Log.Information("Package Version:" + driverPackParams.PackageVersion);

            Log.Information("exit CreateDriverPackageParams");
            return driverPackParams;
        }

        /// <summary>
        /// Truncates a string with a specified length limit.
        /// </summary>
        /// <param name="packageString">The package string.</param>
        /// <param name="maxLength">Maximum length of the package string.</param>
        /// <param name="stringLogDescription">The string log description.</param>
        /// <returns>Returns the string with the specified length limit.</returns>
        private string TruncateDriverPackageStringIfNeeded(string packageString, int maxLength, string stringLogDescription)
        {
            if (packageString.Length > maxLength)
            {
                Log.Information($"Warning {stringLogDescription} is > {maxLength} characters in length; truncating...");
                return packageString.Substring(0, maxLength);
            }
            else
            {
                return packageString;
            }
        }

        // support for driver category (used in non-WinPE).
        private string AddDriverCategory(string singleInfFile, IResultObject driverObject, bool oemFile = false)
        {
            string driverCategoryName = string.Empty;

            // hp client winpe driver pack case
            if (WinPEDriverImport)
            {
                // WinPE (PreOS) supports multiple architectures
                if (singleInfFile.Contains(KitUtilities.GetPESubDirectoryName("x86", string.Empty)))
                {
                    driverCategoryName = ImportDriverPackStrings.hpClientWinPEDriverx86Category;
                }
                else if (singleInfFile.Contains(KitUtilities.GetPESubDirectoryName("x64", string.Empty)))
                {
                    driverCategoryName = ImportDriverPackStrings.hpClientWinPEDriverx64Category;
                }
                else
                {
                    driverCategoryName = ImportDriverPackStrings.hpClientWinPEDriverCategory;
                }
            }
            // hp client pc driver pack, custom driver pack case, or driver import only
            else if (IsDriverImportOnly())
            {
                if (UseSPNumberAsCategory)
                {
                    driverCategoryName = GetSoftPaqNumberForInfPath(singleInfFile);
                }
                else
                {
                    driverCategoryName = driverCategory;
                }
            }
            // hp client pc driver pack, or custom driver pack case
            else if (IsCustomDriverPack)
            {

                driverCategoryName = GetSoftPaqNumberForInfPath(singleInfFile);

                // With no matching softpaq entry, a custom pack's drivers are put in a category
                // named after the pack.
                if (driverCategoryName.Length == 0)
                {
                    driverCategoryName = newDriverPackName;
                }
            }
            else
            {
                driverCategoryName = this.DriverPackInfo.Title;
            }


            // With an empty or all-blank category name the driver is not added to any category,
            // and the empty name is still returned.
            if (driverCategoryName.Trim().Length > 0)
            {
                Log.Information("Adding driver to driver category " + driverCategoryName);

                if (!SccmOperations.AddDriverToDriverCategory(sccmServerConnection, driverObject, driverCategoryName, oemFile))
                {
                    Log.Information("Warning, failed to add driver to driver category.");
                }
            }

            return driverCategoryName;
        }

        /// <summary>Gets the softpaq number for the inf file</summary>
        /// <param name="singleInfFile">The path to the INF file</param>
        /// <returns>The SoftPaq number associated with the INF file, otherwise empty string</returns>
        private string GetSoftPaqNumberForInfPath(string singleInfFile)
        {
            string category = string.Empty;

            Log.Information($"Use SoftPaq number as category = {this.UseSPNumberAsCategory}, inf={singleInfFile}");
            if(infPathList == null)
            {
                Log.Information("The inf path list is not defined");
            }
            else
            {
                Log.Information($"Number of inf path entries={infPathList.Count}");
                foreach(KeyValuePair<String,String> entry in infPathList)
                {
                    Log.Information($"Inf path entry: {entry.Key}={entry.Value}");
                }
            }

            if (UseSPNumberAsCategory && infPathList != null)
            {
                // Keys are matched as path prefixes, ignoring case. When several match, the last
                // one in list order wins.
                var matchingInfs = infPathList.Where(x => singleInfFile.StartsWith(x.Key, true, CultureInfo.CurrentCulture));
                
                Log.Information($"Getting SoftPaq number for {singleInfFile}");
                if (matchingInfs != null)
                {
                    foreach (KeyValuePair<String, String> matchingInf in matchingInfs)
                    {
                        if (matchingInf.Key != null)
                        {
                            category = matchingInf.Value;
                            Log.Information($"SoftPaq number for {singleInfFile} is {category}");
                        }
                    }
                }
                else
                {
                    Log.Information($"Cannot find SoftPaq number for {singleInfFile}");
                }
    }

            return category;
        }

        /// <summary>Updates the driver pack description</summary>
        /// <param name="driverPackParams">The newly assigned driver pack parameters</param>
        /// <param name="driverPackObject">The driver pack whose description will be updated</param>
        /// <returns>True if successful, false if not.</returns>
        public bool UpdateDriverPackDescription(DriverPackageParams driverPackParams, IResultObject driverPackObject)
        {
            if (driverPackObject == null || driverPackParams == null)
            {
                return false;
            }
            else
            {
                try
                {
                    driverPackObject["Description"].StringValue = driverPackParams.NewPackageDescription;
                    driverPackObject.Put();
                    driverPackObject.Get();

                    return true;
                }
                catch (Exception e)
                {
                    Log.Information($"Failed to update the description of the existing driver pack object. Error={e.Message}");
                    return false;
                }
            }
        }

        /// <summary>
        /// Creates the driver pack object.
        /// </summary>
        /// <param name="driverPackParams">The driver pack parameters.</param>
        /// <returns>Returns an initialized driver pack object or null if there was an error.</returns>
        public IResultObject CreateDriverPackObject(DriverPackageParams driverPackParams)
        {
            IResultObject driverPackObject = sccmServerConnection.CreateInstance("SMS_DriverPackage");
            string parentFolderId = String.Empty;

            driverPackObject["Name"].StringValue = driverPackParams.NewPackageName;
            driverPackObject["Description"].StringValue = driverPackParams.NewPackageDescription;

            // PkgSourceFlag 2 and PkgFlags 128 are fixed values set on every package created here.
            driverPackObject["PkgSourceFlag"].IntegerValue = 2;

            driverPackObject["PkgSourcePath"].StringValue = driverPackParams.NewPackageSourcePath;
            driverPackObject["Version"].StringValue = driverPackParams.PackageVersion;

            driverPackObject["PkgFlags"].IntegerValue = (int)SccmOperations.PackageFlags.PackageShare;

            driverPackObject.Put();
            driverPackObject.Get();

            Log.Information("Getting PackageID to add driver package to folder.");

            string driverPackageID = SccmOperations.GetObjectInstanceID(driverPackObject, SccmOperations.ContainerItemType.DriverPackage);

            IResultObject folderObject = null;

            // existingObject is never assigned in this class, so the folder step runs for every
            // package created here.
            if (existingObject == null)
            {
                if (!SccmOperations.AddObjectToFolder(sccmServerConnection, KitSccmData.FolderNameDriverPackages, driverPackageID, (int)SccmOperations.ContainerItemType.DriverPackage, out folderObject))
                {
                    Log.Information("Failed to add item to specified folder, leaving in root.");
                }
            }
            else
            {
                Log.Information("Not attempting to add to folder since driver pack is being overridden.");
            }

            CreatedFolderObject = folderObject;
            return driverPackObject;
        }

        /// <summary>
        /// Creates a IXVEVO Client driver object from a specified OEM info file.
        /// </summary>
        /// <param name="targetInfoFile">The OEM info file to create the drivers from.</param>
        /// <param name="invalidInfoFile">out variable that is set if the info file is deemed as invalid.</param>
        /// <returns>Returns the created driver object or null on error.</returns>
        public List<IResultObject> CreateDriverObjectsFromOEMFile(string targetInfoFile, out bool invalidInfoFile)
        {
            string targetInfoFileNoPrefix = KitUtilities.RemoveExtendedLengthPathPrefix(targetInfoFile);
            string dirPathNoPrefix = KitUtilities.RemoveExtendedLengthPathPrefix(Path.GetDirectoryName(targetInfoFile));
            string filename = Path.GetFileName(targetInfoFile);

            invalidInfoFile = false;

            Log.Information("Adding driver file " + targetInfoFileNoPrefix + " to SCCM.");
            Dictionary<string, object> inPars = new Dictionary<string, object>();

            // Add the driver
            Log.Information("Creating parameters with DriverPath=\"" + dirPathNoPrefix + "\"");
            inPars.Add("DriverPath", dirPathNoPrefix);

            string driverFileParamName = "OEMFile";

            string wmiMethodName = "CreateFromOEM";

            inPars.Add(driverFileParamName, filename);

            List<IResultObject> driverObjects = new List<IResultObject>();

            IResultObject outPars = null;

            try
            {
                // try to create new/updated driver obj inst.
                outPars = sccmServerConnection.ExecuteMethod("SMS_Driver", wmiMethodName, inPars);

                // Use this driver in our overall driver package
                if (outPars != null)
                {
                    foreach (object obj in (object[])outPars["Drivers"].ObjectArrayValue)
                    {
                        invalidInfoFile = false;

                        var driverObject = CreateDriverObjectInstance(obj, out invalidInfoFile);

                        if (driverObject == null)
                        {
                            Log.Information("Fatal error when trying to import " + targetInfoFileNoPrefix);
                            return null;
                        }

                        driverObjects.Add(driverObject);

                    }//Next obj
                }
            }
            catch (SmsException ex)
            {
                // check for existing object
                if (ex is SmsQueryException queryException)
                {

                    Log.Information("queryException ExtendedStatusErrorCode:" + queryException.ExtendStatusErrorCode);

                    // Extended status 183 is treated as the driver already existing; the existing
                    // instances are then looked up by the CI_UniqueID keys the server returns in
                    // ObjectInfo.
                    if (queryException.ExtendStatusErrorCode == 183)
                    {
                        // duplicate entry                        
                        Log.Information("Existing driver object found.");

                        if (queryException.InnerException is ManagementException managementException)
                        {
                            // Expect to fail creating driver instance, try to get existing instance.
                            string cikeys = (managementException.ErrorInformation["ObjectInfo"].ToString());

                            // Multiple keys may be returned.
                            string[] keyArray = cikeys.Split(new String[] { "\n" }, StringSplitOptions.None);

                            foreach (string key in keyArray)
                            {
                                string query = "select * from SMS_Driver WHERE CI_UniqueID=\"" + key + "\"";
                                Log.Information("Executing query:" + query);

                                try
                                {
                                    var queryResults = sccmServerConnection.QueryProcessor.ExecuteQuery(query);

                                    if (queryResults == null)
                                        return null;

                                    foreach (IResultObject item in queryResults)
                                    {
                                        driverObjects.Add(item);
                                        break;
                                    }
                                }
                                catch (Exception)
                                {
                                    Log.Information("Query failed to get duplicate driver object instance.");
                                    return null;
                                }
                            }
                        }
                        else
                        {
                            Log.Information("Failed to get ManagementException inner exception.");
                            return null;
                        }
                    }
                    else if (queryException.ExtendStatusErrorCode == 13)
                    {
                        // Invalid info file
                        Log.Information("Invalid info file " + targetInfoFileNoPrefix);
                        invalidInfoFile = true;
                        return null;
                    }
                }
            }

            return driverObjects;
        }


        /// <summary>Creates a driver object from the specified INF file</summary>
        /// <param name="targetInfoFile">The INF file to create the driver from.</param>
        /// <param name="invalidInfoFile">out variable that is set if the info file is deemed as invalid.</param>
        /// <returns>Returns the created driver object or null on error.</returns>
        public IResultObject CreateDriverObjectFromInfFile(string targetInfoFile, out bool invalidInfoFile)
        {
            string targetInfoFileNoPrefix = KitUtilities.RemoveExtendedLengthPathPrefix(targetInfoFile);
            string dirPathNoPrefix = KitUtilities.RemoveExtendedLengthPathPrefix(Path.GetDirectoryName(targetInfoFile));
            string filename = Path.GetFileName(targetInfoFile);

            invalidInfoFile = false;

            Log.Information("Adding driver file " + targetInfoFileNoPrefix + " to SCCM.");
            Dictionary<string, object> inPars = new Dictionary<string, object>();

            // Add the driver
            Log.Information("Creating parameters with DriverPath=\"" + dirPathNoPrefix + "\"");
            inPars.Add("DriverPath", dirPathNoPrefix);

            string driverFileParamName = "INFFile";

            string wmiMethodName = "CreateFromINF";

            inPars.Add(driverFileParamName, filename);

            IResultObject driverObject = null;

            IResultObject outPars = null;

            try
            {
                // try to create new/updated driver obj inst.
                outPars = sccmServerConnection.ExecuteMethod("SMS_Driver", wmiMethodName, inPars);

                // Use this driver in our overall driver package
                if (outPars != null)
                {
                    driverObject = CreateDriverObjectInstance(outPars["Driver"].ObjectValue, out  invalidInfoFile);
                }
            }
            catch (SmsException ex)
            {
                // check for existing object
                if (ex is SmsQueryException queryException)
                {

                    Log.Information("queryException ExtendedStatusErrorCode:" + queryException.ExtendStatusErrorCode);

                    // 183 means a duplicate; the existing driver is fetched by the key in
                    // ObjectInfo rather than failing the import.
                    if (queryException.ExtendStatusErrorCode == 183)
                    {
                        // duplicate entry                        
                        Log.Information("Existing driver object found.");

                        if (queryException.InnerException is ManagementException managementException)
                        {
                            // Expect to fail creating driver instance, try to get existing instance.
                            string driverKey = (managementException.ErrorInformation["ObjectInfo"].ToString());
                            string query = "select * from SMS_Driver WHERE CI_UniqueID=\"" + driverKey + "\"";
                            Log.Information("Executing query:" + query);

                            try
                            {
                                var queryResults = sccmServerConnection.QueryProcessor.ExecuteQuery(query);

                                if (queryResults == null)
                                    return null;

                                foreach (var item in queryResults)
                                {
                                    driverObject = (IResultObject)item;
                                    break;
                                }
                            }
                            catch (Exception)
                            {
                                Log.Information("Query failed to get duplicate driver object instnace.");
                                return null;
                            }

                        }
                        else
                        {
                            Log.Information("Failed to get ManagementException inner exception.");
                            return null;
                        }
                    }
                    else if (queryException.ExtendStatusErrorCode == 13)
                    {
                        // Invalid info file
                        invalidInfoFile = true;
                        Log.Information($"Warning: The file may not be a driver information file {targetInfoFileNoPrefix}.");
                        return null;
                    }
                }
            }


            if (driverObject == null)
            {
                Log.Information("Failed to create or retrieve driver object.");
                return null;
            }

            Log.Information("Instance returned.");

            // Configuration Manager determined that this driver is operating-system appropriate.  Enable it.
            driverObject["IsEnabled"].BooleanValue = true;
            driverObject.Put();
            driverObject.Get();

            return driverObject;
        }


        /// <summary>
        /// Creates the actual driver object instance.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns>Returns driver SMS_DRIVER object of null on error.</returns>
        public IResultObject CreateDriverObjectInstance(object obj, out bool invalidInfoFile)
        {

            // Nothing below sets this flag to true; it only returns false through this out
            // parameter.
            invalidInfoFile = false;

            Log.Information("Creating driver object instance...");

            IResultObject driverObject = null;

            try
            {
                driverObject = sccmServerConnection.CreateInstance(obj);
            }
            catch (SmsException ex)
            {
                Log.Information("SmsException thrown:");
                Log.Information(ex.ToString());

                // check for existing object
                if (ex is SmsQueryException queryException)
                {

                    Log.Information("queryException ExtendedStatusErrorCode:" + queryException.ExtendStatusErrorCode);

                    // On a duplicate, the existing instance is returned in place of the new one.
                    // Other SmsExceptions leave the result null, and the callers treat null as
                    // fatal.
                    if (queryException.ExtendStatusErrorCode == 183)
                    {
                        // duplicate entry                        
                        Log.Information("Existing driver object found.");

                        if (queryException.InnerException is ManagementException managementException)
                        {
                            // Expect to fail creating driver instance, try to get existing instance.
                            string driverKey = (managementException.ErrorInformation["ObjectInfo"].ToString());
                            string query = "select * from SMS_Driver WHERE CI_UniqueID=\"" + driverKey + "\"";
                            Log.Information("Executing query:" + query);

                            try
                            {
                                var queryResults = sccmServerConnection.QueryProcessor.ExecuteQuery(query);

                                if (queryResults == null)
                                    return null;

                                foreach (var item in queryResults)
                                {
                                    driverObject = (IResultObject)item;
                                    break;
                                }
                            }
                            catch (Exception)
                            {
                                Log.Information("Query failed to get duplicate driver object instnace.");
                                return null;
                            }

                        }
                        else
                        {
                            Log.Information("Failed to get ManagementException inner exception.");
                            return null;
                        }
                    }

                }
                else
                {
                    Log.Information("Exception while attempting to create driver from info file.\n" + ex.ToString());
                }
            }

            return driverObject;

        }

        /// <summary>
        /// Adds the driver to driver pack.
        /// </summary>
        /// <param name="driverPackName">Name of the driver pack.</param>
        /// <param name="driverPackVersion">Pack version</param>
        /// <param name="driverCategoryName">Name of the driver category.</param>
        /// <param name="driverObject">The driver object.</param>
        /// <param name="infFileName">Inf file name</param>
        public void AddDriverToDriverPack(string driverPackName, string driverPackVersion, string driverCategoryName, IResultObject driverObject, string infFileName)
        {
            int driverCI_ID = driverObject["CI_ID"].IntegerValue;

            // WinPE driver pack has x86 and x64 arch, so we need to track.
            if (WinPEDriverImport)
            {
                if (driverCategoryName == ImportDriverPackStrings.hpClientWinPEDriverx86Category)
                {
                    DriverCI_IDsAdded_x86.Add(driverCI_ID);
                }
                else if (driverCategoryName == ImportDriverPackStrings.hpClientWinPEDriverx64Category)
                {
                    DriverCI_IDsAdded_x64.Add(driverCI_ID);
                }
            }

            List<int> contentID = new List<int>();
            string query = "select * from SMS_CIToContent where CI_ID='" + driverCI_ID.ToString() + "'";

            Log.Information("Executing query:" + query);

            foreach (IResultObject item in sccmServerConnection.QueryProcessor.ExecuteQuery(query))
            {
                contentID.Add(item["ContentID"].IntegerValue);
            }

            // Add driver content to the driver pack container
            List<string> contentSourcePath = new List<string>();
            contentSourcePath.Add(driverObject["ContentSourcePath"].StringValue);

            Log.Information(contentID.Count.ToString() + " contentIDs to be added to driver pack.");

            Dictionary<string, object> inParams = new Dictionary<string, object>();
            // Distribution points are not refreshed per driver; RefreshPkgSource after the loops
            // takes care of that.
            inParams.Add("bRefreshDPs", false);

            inParams.Add("ContentIDs", contentID.ToArray());
            inParams.Add("ContentSourcePath", contentSourcePath.ToArray());

            // The package is looked up again by name and version for every driver; a missing
            // package is fatal.
            var driverPackObj = ImportDriverPackCommon.GetExistingDriverPack(driverPackName, driverPackVersion, sccmServerConnection);

            if ( driverPackObj == null )
            {
                // Should never get here, but never say never
                throw new WELTETRAException(string.Format(ImportDriverPackStrings.errorDriverPackMissing, driverPackName + " " + driverPackVersion));
            }

            try
            {
                driverPackObj.ExecuteMethod("AddDriverContent", inParams);
            }
            catch (SmsException sx)
            {                
                // When driver source is missing, the whole package is deleted before the error is
                // raised, so a failed import leaves no partial package. The overload below does
                // not delete it.
                if (SccmOperations.IsDriverSourceMissingException(sx))
                {
                    Log.Information("Failed during package creation. Proceeding with cleanup action");

                    string driverName = string.Empty;
                    string driverVersion = string.Empty;

                    if (driverObject.PropertyNames.Contains("LocalizedDisplayName"))
                    {
                        driverName = driverObject["LocalizedDisplayName"].StringValue;
                    }

                    driverVersion = driverObject["DriverVersion"].StringValue;

                    string errMsg = string.Format(ImportDriverPackStrings.errorDriverSource, driverName, driverVersion, infFileName);

                    // Delete the pack
                    var cleanupPack = ImportDriverPackCommon.GetExistingDriverPack(driverPackName, driverPackVersion, sccmServerConnection);

                    if ( cleanupPack != null )
                    {
                        cleanupPack.Delete();
                        Log.Information($"As per the cleanup process, deleting the driverpack {driverPackName} {driverPackVersion}");
                    }

                    throw new WELTETRAException(errMsg);
                }
                else
                {
                    // something else
                    throw;
                }
            }
        }


        /// <summary>
        /// Adds the driver to driver pack.
        /// </summary>
        /// <param name="driverPackObject">The driver pack object.</param>
        /// <param name="driverObject">The IXVEVO Client driver object.</param>
        /// <param name="driverCategoryName">Name of the driver category.</param>
        /// <param name="infFileName">Inf file name</param>
        public void AddDriverToDriverPack(IResultObject driverPackObject, IResultObject driverObject, string driverCategoryName, string infFileName)
        {
            int driverCI_ID = driverObject["CI_ID"].IntegerValue;

            // WinPE driver pack has x86 and x64 arch, so we need to track.
            if (WinPEDriverImport)
            {
                if (driverCategoryName == ImportDriverPackStrings.hpClientWinPEDriverx86Category)
                {
                    DriverCI_IDsAdded_x86.Add(driverCI_ID);
                }
                else if (driverCategoryName == ImportDriverPackStrings.hpClientWinPEDriverx64Category)
                {
                    DriverCI_IDsAdded_x64.Add(driverCI_ID);
                }
            }

            List<int> contentID = new List<int>();
            string query = "select * from SMS_CIToContent where CI_ID='" + driverCI_ID.ToString() + "'";

            Log.Information("Executing query:" + query);

            foreach (IResultObject item in sccmServerConnection.QueryProcessor.ExecuteQuery(query))
            {
                contentID.Add(item["ContentID"].IntegerValue);
            }

            // Add driver content to the driver pack container
            List<string> contentSourcePath = new List<string>();
            contentSourcePath.Add(driverObject["ContentSourcePath"].StringValue);

            Log.Information(contentID.Count.ToString() + " contentIDs to be added to driver pack.");

            Dictionary<string, object> inParams = new Dictionary<string, object>();
            inParams.Add("bRefreshDPs", false);

            inParams.Add("ContentIDs", contentID.ToArray());
            inParams.Add("ContentSourcePath", contentSourcePath.ToArray());

            try
            {
                driverPackObject.ExecuteMethod("AddDriverContent", inParams);
            }
            catch (SmsException sx)
            {
                if (SccmOperations.IsDriverSourceMissingException(sx))
                {
                    string driverName = string.Empty;
                    string driverVersion = string.Empty;

                    if (driverObject.PropertyNames.Contains("LocalizedDisplayName"))
                    {
                        driverName = driverObject["LocalizedDisplayName"].StringValue;
                    }

                    driverVersion = driverObject["DriverVersion"].StringValue;

                    string errMsg = string.Format(ImportDriverPackStrings.errorDriverSource, driverName, driverVersion, infFileName);

                    throw new WELTETRAException(errMsg);
                }
                else
                {
                    // something else
                    throw;
                }
            }
        }

        /// <summary>Remove existing drivers from the driver pack</summary>
        /// <param name="driverPackObject">The driver package object</param>
        public void RemoveDriversFromDriverPack(IResultObject driverPackObject)
        {
            string packageID = SccmOperations.GetObjectInstanceID(driverPackObject, SccmOperations.ContainerItemType.DriverPackage);
            List<int> contentID = new List<int>();

            string query = "SELECT SMS_PackageToContent.ContentID from SMS_PackageToContent where SMS_PackageToContent.PackageID = '" + packageID + "'";

            Log.Information("Executing query:" + query);

            foreach (IResultObject item in sccmServerConnection.QueryProcessor.ExecuteQuery(query))
            {
                contentID.Add(item["ContentID"].IntegerValue);
            }

            // An empty package skips the remove call, since there is nothing to send.
            if (contentID.Count == 0)
            {
                Log.Information("The driver pack is empty.");
                return;
            }

            Log.Information($"{contentID.Count.ToString()} contentIDs to be removed from the driver pack.");

            Dictionary<string, object> inParams = new Dictionary<string, object>();
            inParams.Add("bRefreshDPs", false);

            inParams.Add("ContentIDs", contentID.ToArray());

            // A failure to remove is only logged, so the import goes on and new drivers are added
            // next to the old content.
            try
            {
                driverPackObject.ExecuteMethod("RemoveDriverContent", inParams);
            }
            catch (Exception e)
            {
                SccmOperations.DebugLogSmsQueryException(e);
                Log.Error(e.Message);
            }
        } // RemoveDriversFromDriverPack

    }//End of class
} //End of namespace
