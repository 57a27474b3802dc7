/*
 * Lets a user pick an HP driver softpaq and one or more Configuration Manager boot images, then
 * builds new boot images that add the softpaq's WinPE drivers and a fixed set of WinPE feature
 * packages, copies them to the site server and registers them as new boot image packages. On load,
 * every SMS_BootImagePackage is listed, and images whose WinPE OS version falls outside the 6.1
 * range are marked and refused when checked. Create copies the checked items into a list, starts a
 * BackgroundWorker with it and shows a modal progress dialog; the worker reaches that dialog only
 * through ProgressUpdateEvent and CloseProgressDialogBoxEvent. For each image the worker copies
 * the WIM locally, mounts it, injects content, unmounts, exports, uploads it under an unused
 * random name and registers it, unmounting after a failure and deleting its temp folder either
 * way. RunWorkerCompleted reports success or the error, closes the progress dialog and clears the
 * check marks.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Reflection;
using Microsoft.ConfigurationManagement.ManagementProvider;
using IXVEVO.Client.Common;
using IXVEVO.Client.SccmCommon;

namespace IXVEVO.Client.SccmIntegrationKit {
    public partial class HPClientImportWinPEDriverPackDialog : SmsHpCustomDialog {
        #region Class Level Constants
        /// <summary>
        /// Name of the log file; it is passed to GetLogFilePath in the constructor, which returns
        /// the full path used by SimpleLog.
        /// </summary>
        private const string LogFileName = "hpclient_importwinpedriverpack.log";
        /// <summary>
        /// Lower bound, inclusive: a version comparing below "6.1" is rejected, both for the
        /// installed AIK in OnClickButtonCreate and for each boot image in OnLoadDialog.
        /// </summary>
        private const string MinWinPEOSVersion = "6.1";
        /// <summary>
        /// Upper bound, exclusive: a version comparing equal to or above "6.2" is rejected, so only
        /// 6.1.x passes; for example "6.1.7600.16385" is accepted while "6.0.6001" and "6.2.9200"
        /// are not.
        /// </summary>
        private const string UnsupportedWinPEVersionNewer = "6.2";
        #endregion

        #region Private Variables
        /// <summary>
        /// A new progress dialog is created on each Create click, before the worker starts, because
        /// OnDoWork_backgroundWorkerAddPEDriver subscribes this instance's handlers to the two
        /// events.
        /// </summary>
        private ImportWinPEDriverPackProgressDialog importProgressDialog;
        /// <summary>
        /// WinPE drivers require WinPE 3.0 or later.  This list is built when the tool launches to keep track
        /// of which boot images cannot be updated with PE drivers.
        /// </summary>
        private List<string> unsupportedImages;
        /// <summary>
        /// Used only in the constructor, to find the log file path and read the debug logging
        /// setting.
        /// </summary>
        private SccmBase sccmBase;

        /// <summary>
        /// Set on the worker thread when a cleanup unmount fails after an error;
        /// OnRunWorkerCompleted_backgroundWorkerAddPEDriver logs it and resets it to empty, so a
        /// warning never carries over into the next run.
        /// </summary>
        private string warningMessageUnmount = string.Empty;
        #endregion

        public HPClientImportWinPEDriverPackDialog() {
            InitializeComponent();

            // The Sccm2007 instance must exist before the log is created, since both the log path
            // and the debug flag come from it.
            sccmBase = new Sccm2007();

            unsupportedImages = new List<string>();

            string errorText = string.Empty;
            // The errorText output is not checked; the log is built from whatever path is
            // returned.
            string logFilePath = sccmBase.GetLogFilePath(HPClientImportWinPEDriverPackDialog.LogFileName, out errorText);

            // The debug flag chosen here decides whether every later WriteDebugLog call in this
            // class writes anything.
            log = new SimpleLog(logFilePath, sccmBase.GetDebugLogValueBool());
            SimpleLog.WriteLog("WinPE Driver Pack menu item invoked.", log);
            if (log.DebugLogging) {
                SimpleLog.WriteLog("Debug logging enabled.", log);
            } else {
                SimpleLog.WriteLog("Debug logging disabled.", log);
            }

            // The file filter comes from resources, so the browse dialog offers the file types
            // defined there.
            openDriverSoftpaqDialog.Filter = Properties.Resources.softpaqOpenDialogFilter;
        }

        /// <summary>
        /// Raised from the worker thread with per-mille positions (0 to 1000) and step texts; it is
        /// cleared and resubscribed to the current progress dialog at the start of each run.
        /// </summary>
        public event EventHandler<ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs> ProgressUpdateEvent;
        /// <summary>
        /// Raised once from the completed handler to tell the progress dialog to close, which ends
        /// the modal ShowDialog in OnClickButtonCreate.
        /// </summary>
        public event EventHandler CloseProgressDialogBoxEvent;

        /// <summary>
        /// Gets the WinPE OS version number from the ImagePropery property field.
        /// </summary>
        /// <param name="xmlString">The contents of the ImagePropery property field to parse.</param>
        /// <returns>The version string (e.g. "6.1.0.0") otherwise string.Empty if not found.</returns>
        private string GetWinPEImageVersion(string xmlString) {
            // Expects ImageProperty XML whose first node is a WIM element, whose first child is an
            // IMAGE element, whose children carry a name attribute; the text of the child named
            // "OS version" is returned.
            SimpleLog.WriteDebugLog(FormatLogString.FormatMethodStart(MethodBase.GetCurrentMethod().Name), log);

            XmlDocument doc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities referenced by the
            // server-supplied string.
            doc.XmlResolver = null;

            doc.LoadXml(xmlString);

            // An empty document yields an empty string rather than an exception.
            if (doc.FirstChild == null) {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd(MethodBase.GetCurrentMethod().Name), log);
                return string.Empty;
            }

            XmlNode wim = doc.FirstChild;

            // FirstChild is the first node of any kind, so a leading XML declaration or comment
            // also leads to an empty result here.
            if (wim.Name != "WIM") {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd(MethodBase.GetCurrentMethod().Name), log);
                return string.Empty;
            }

            if (wim.FirstChild.Name != "IMAGE") {
                SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd(MethodBase.GetCurrentMethod().Name), log);
                return string.Empty;
            }

            XmlNodeList imageValues = wim.FirstChild.ChildNodes;

            // Scans the IMAGE children in order and returns on the first whose name attribute is
            // "OS version"; later matches are ignored.
            foreach (XmlNode cur in imageValues) {
                if (cur.Attributes.GetNamedItem("name").Value == "OS version") {
                    SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd(MethodBase.GetCurrentMethod().Name), log);
                    return cur.FirstChild.Value;
                }
            }

            SimpleLog.WriteDebugLog(FormatLogString.FormatMethodEnd(MethodBase.GetCurrentMethod().Name), log);
            return string.Empty;
        }

        /// <summary>
        /// Launches the "Select File to Upload" openFileDialog to locate and select the softpaq to use.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClickButtonBrowse(object sender, EventArgs e) {
            // Only shows the dialog; the chosen path reaches the text box through the FileOk
            // handler, and the return value is ignored.
            openDriverSoftpaqDialog.ShowDialog();
        }

        /// <summary>
        /// Action taken when the "Select File to Upload" openFileDialog is closed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFileOk_OpenDriverSoftpaqDialog(object sender, CancelEventArgs e) {
            // Another FileOk subscriber may already have cancelled the close; the path is then
            // left as it was.
            if (e.Cancel) {
                return;
            }

            // Setting Text raises OnTextChanged_textBoxPathWinPEDriver, which may enable the
            // Create button.
            textBoxPathWinPEDriver.Text = openDriverSoftpaqDialog.FileName;
        }

        /// <summary>
        /// Begin import of PE driver pack action when Create button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClickButtonCreate(object sender, EventArgs e) {
            // The installed AIK must itself be in the 6.1 range (at least MinWinPEOSVersion, below
            // UnsupportedWinPEVersionNewer) before any work starts, since DISM and ImageX from
            // that kit are used on the images.
            if (VersionInfoHelper.CompareVersion(WinAIK.GetLatestSupportedWindowsAIKVersion(), MinWinPEOSVersion) < 0 
                || VersionInfoHelper.CompareVersion(WinAIK.GetLatestSupportedWindowsAIKVersion(), UnsupportedWinPEVersionNewer) >= 0) {
                MessageBox.Show(Properties.Resources.peDriverErrorAIKVersion);
                return;
            }

            List<BootImage> bootImages = new List<BootImage>();

            // With no boot image checked, the click does nothing and shows no message.
            if (checkedListBoxBootImage.CheckedItems.Count == 0) {
                return;
            }

            // The checked items are copied into a plain list on the UI thread so the worker never
            // enumerates the control's collection.
            foreach (BootImage curBootImage in checkedListBoxBootImage.CheckedItems) {
                bootImages.Add(curBootImage);
            }

            // Must precede RunWorkerAsync, because DoWork reads importProgressDialog to subscribe
            // its handlers.
            importProgressDialog = new ImportWinPEDriverPackProgressDialog();

            // RunWorkerAsync throws if the worker is still busy; here the modal progress dialog
            // blocks further clicks until the run finishes.
            backgroundWorkerAddPEDriver.RunWorkerAsync(bootImages);

            // Blocks this handler until the completed handler raises CloseProgressDialogBoxEvent.
            importProgressDialog.ShowDialog(this);
        }

        /// <summary>
        /// Create is enabled only when a path has been entered and at least one boot image is
        /// checked; clearing the path always disables it.
        /// </summary>
        private void OnTextChanged_textBoxPathWinPEDriver(object sender, EventArgs e) {
            if (textBoxPathWinPEDriver.TextLength == 0) {
                buttonCreate.Enabled = false;
            } else {
                if (checkedListBoxBootImage.CheckedItems.Count > 0) {
                    buttonCreate.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Creates a new SMS_BootImagePackage WMI instance pointing at the uploaded WIM; ImageIndex
        /// is fixed at 1, matching the single image exported from index 1.
        /// </summary>
        private IResultObject CreateBootImagePackage(string name, string version, string description, string imagePath) {
            IResultObject instance = PageData.ConnectionManager.CreateInstance("SMS_BootImagePackage");

            instance["Name"].StringValue = name;
            instance["Description"].StringValue = description;
            instance["ImagePath"].StringValue = imagePath;
            instance["ImageIndex"].IntegerValue = 1;
            instance["version"].StringValue = version;

            SimpleLog.WriteDebugLog("Name:" + name + " Description:" + description + " ImagePath:" + imagePath + " Version:" + version, log);

            // Put writes the new instance to the site server; any provider error is thrown to the
            // caller and ends the whole run.
            instance.Put();

            // Call Get to get the property values back from the server
            instance.Get();

            // The returned object is refreshed by Get, and its identity is what
            // GetObjectInstanceID reads to move the package into the HP folder.
            return instance;
        }

        /// <summary>
        /// Forwards FileCopy progress to the progress dialog's action bar only; the step bar is
        /// left untouched.
        /// </summary>
        private void FileCopyProgressUpdateEventHandler(FileCopy sender, long totalBytes, long transferredBytes) {
            if(ProgressUpdateEvent != null) {
                ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs updateArgs = new ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs();

                // Scales to per-mille, matching the 0 to 1000 range used for the step bar: 250 of
                // 1000 bytes gives 250; multiplying before dividing keeps the fraction, and the
                // long math avoids int overflow on large files.
                int percent = (int)(1000 * transferredBytes / totalBytes);

                SimpleLog.WriteDebugLog("transferredBytes:" + transferredBytes + " totalBytes:" + totalBytes, log);

                updateArgs.ActionProgressBarPosition = percent;

                ProgressUpdateEvent(this, updateArgs);
            }
        }

        /// <summary>
        /// Runs on the BackgroundWorker thread: validates and extracts the softpaq, then rebuilds
        /// each selected boot image in turn; any exception ends the run and surfaces as e.Error in
        /// the completed handler.
        /// </summary>
        private void OnDoWork_backgroundWorkerAddPEDriver(object sender, DoWorkEventArgs e) {
            SimpleLog.WriteLog("Beginning WinPE driver pack import process.", log);

            // The list passed from OnClickButtonCreate; it holds at least one image, since Create
            // returns early on an empty selection.
            List<BootImage> bootImages = (List<BootImage>)e.Argument;
            
            // Clearing both events drops handlers of progress dialogs from earlier runs, so
            // updates go only to the dialog created for this run.
            CloseProgressDialogBoxEvent = null;
            ProgressUpdateEvent = null;

            ProgressUpdateEvent += new EventHandler<ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs>(importProgressDialog.OnProgressUpdateEvent);
            CloseProgressDialogBoxEvent += new EventHandler(importProgressDialog.OnCloseProgressDialogBoxEvent);

            // Everything this run writes locally lives under this folder, which is deleted at the
            // end whether the run succeeds or fails.
            string targetTempFolder = GenerateTargetTempFolder();

            SimpleLog.WriteDebugLog("Target temp folder:" + targetTempFolder, log);

            // The step bar is split into one share for the softpaq work plus one per image: with 3
            // images each share is 1000 / 4 = 250, and image n starts at n * 250.
            int percentPerStep = 1000 / (bootImages.Count + 1);

            try {
                // Server name and site code come from the console connection and build the UNC
                // upload path below, through the site's SMS_<code> share.
                string connectedServerName = (string)PageData.ConnectionManager.NamedValueDictionary["ServerName"];
                string connectedSiteCode = (string)PageData.ConnectionManager.NamedValueDictionary["ConnectedSiteCode"];
                string sccmSiteName = "SMS_" + connectedSiteCode;

                SimpleLog.WriteLog("ServerName:" + connectedServerName, log);
                SimpleLog.WriteLog("ConnectedSiteCode:" + connectedSiteCode, log);

                // One kit wrapper is reused for every image; its DISM and ImageX log file names
                // are quoted in error messages.
                WinAIK kitWinPE = new WinAIK(log, KitCommon.LogFilePrefix);
                
                // Create temp folders
                SimpleLog.WriteDebugLog("Creating temporary folders.", log);

                Directory.CreateDirectory(targetTempFolder);

                // drivers receives the CVA and the extracted softpaq; images gets one numbered
                // subfolder per boot image.
                string targetTempFolderDrivers = targetTempFolder + Path.DirectorySeparatorChar + "drivers";
                string targetTempFolderImages = targetTempFolder + Path.DirectorySeparatorChar + "images";

                Directory.CreateDirectory(targetTempFolderDrivers);
                Directory.CreateDirectory(targetTempFolderImages);

                // Make working copy of selected softpaq
                if (ProgressUpdateEvent != null) {
                    ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs updateArgs = new ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs();

                    updateArgs.StepText = Properties.Resources.peDriverSoftpaqOperation;
                    updateArgs.ActionText = Properties.Resources.cvaUpdateCheckStep;

                    ProgressUpdateEvent(this, updateArgs);
                }

                // The path is read from the text box as it was when the run started; a missing
                // file aborts before any extraction.
                FileInfo selectedDriverPack = new FileInfo(textBoxPathWinPEDriver.Text);

                if (!selectedDriverPack.Exists) {
                    throw new WELTETRAException(Properties.Resources.errorSoftpaqMissing);
                }

                // The CVA file name derived from the softpaq is used to fetch a CVA into the
                // drivers folder, and both are then passed to the verify-and-extract step.
                string cvaFilename = VerifyAndGetSoftpaqId(selectedDriverPack);

                FileInfo cvaClone = GetWebCVAUpdate(cvaFilename, targetTempFolderDrivers);

                // Update UI for step 1
                if (ProgressUpdateEvent != null) {
                    ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs updateArgs = new ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs();

                    updateArgs.StepText = Properties.Resources.peDriverSoftpaqOperation;
                    updateArgs.ActionText = Properties.Resources.peDriverExtract;

                    ProgressUpdateEvent(this, updateArgs);
                }

                // A null result is reported as a missing CVA, and no image is touched.
                FileInfo driverPackClone = SoftpaqSignedVerifyAndExtract(cvaFilename, cvaClone, selectedDriverPack, targetTempFolderDrivers);

                if (driverPackClone == null) {
                    throw new WELTETRAException(Properties.Resources.errorSoftpaqMissingCVA);
                }

                // Two separate checks must pass, one on the returned file and one on the extracted
                // drivers folder; both failures report the same not-a-WinPE-driver-pack message.
                if (!KitUtilities.IsPlatformDriverPackNew(driverPackClone.FullName, log)) {
                    SimpleLog.WriteLog("Driver pack check returned false.", log);
                    throw new WELTETRAException(Properties.Resources.errorNotWinPEDriverPack);
                }

                // Only driverInfo.Version is used later, in the new package's name and
                // description.
                CvaInfoDriverPack driverInfo = CvaInfoDriverPack.GetDriverPackInfoFromCVA(driverPackClone.FullName);

                if (!KitUtilities.IsWinPEDriverPack(targetTempFolderDrivers)) {
                    SimpleLog.WriteLog("WinPE driver pack failed.", log);
                    throw new WELTETRAException(Properties.Resources.errorNotWinPEDriverPack);
                }

                // Create image progress dialog steps
                int imageProgress = 0;
                // The first image's step starts after the softpaq share, for example at 250 with 3
                // images.
                int stepProgress = percentPerStep;

                // Create a WIM image for each selected target image
                SimpleLog.WriteLog("Selected images count:" + bootImages.Count, log);

                // Images are processed one after another; an error in one stops the run, so images
                // already uploaded and registered stay on the server.
                foreach (BootImage cur in bootImages) {
                    // One-based image number for the log; imageProgress stays zero-based and names
                    // the per-image temp folder.
                    int arch_Image = imageProgress + 1;

                    if (ProgressUpdateEvent != null) {
                        ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs updateArgs = new ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs();

                        updateArgs.StepText = String.Format(Properties.Resources.peDriverNowImporting, (imageProgress + 1), bootImages.Count);
                        updateArgs.StepProgressBarPosition = stepProgress;

                        ProgressUpdateEvent(this, updateArgs);
                    }

                    // Each image's share is split into eighths for its sub-steps: with a share of
                    // 250 each sub-step is 31, so the bar reads 250, 281, 312 and so on up to 467
                    // before the next image starts at 500.
                    int percentPerSubStep = percentPerStep / 8;
                    int stepSubProgress = stepProgress;

                    // Advanced now so the next image starts at its own share even though
                    // stepSubProgress continues within this one.
                    stepProgress += percentPerStep;

                    SimpleLog.WriteLog("Processing boot image " + arch_Image + " of " + bootImages.Count, log);
                    SimpleLog.WriteLog("Checking to see if " + cur.Name + " with PackageID " + cur.PackageID + " is still present.", log);

                    // The package is fetched again by PackageID because it may have been deleted
                    // since the dialog loaded; a null result aborts the run.
                    IResultObject bootImagePackageInstance = PageData.ConnectionManager.GetInstance("SMS_BootImagePackage" + ".PackageID='" + cur.PackageID + "'");

                    if (bootImagePackageInstance == null) {
                        throw new WELTETRAException(Properties.Resources.peDriverErrorImageObjectMissing);
                    }

                    // Get target package information
                    string packageSourcePath = bootImagePackageInstance["PkgSourcePath"].StringValue;

                    // Architecture "0" maps to x86 for both folder and DISM, "9" to the x64 folder
                    // and the amd64 DISM name; any other value aborts the run.
                    string bootImageArchitecture = bootImagePackageInstance["Architecture"].StringValue.ToLower();
                    string packageVersion = bootImagePackageInstance["Version"].StringValue;
                    
                    string arch = string.Empty;
                    string dismArch = string.Empty;

                    if (bootImageArchitecture == "0") {
                        arch = "x86";
                        dismArch = arch;
                    } else if (bootImageArchitecture == "9") {
                        arch = "x64";
                        dismArch = "amd64";
                    } else {
                        throw new WELTETRAException(String.Format(Properties.Resources.peDriverErrorImageArchitecture, arch));
                    }

                    // Find out where the extracted architecture files are
                    string driverPackArch = KitUtilities.GetPEDriverDirectory(targetTempFolderDrivers, arch);

                    if (driverPackArch == string.Empty) {
                        SimpleLog.WriteLog(arch + " is not available in extracted PE driver softpaq.", log);
                        throw new WELTETRAException(string.Format(Properties.Resources.peDriverErrorArchitecture, arch));
                    }

                    // Create image folder
                    Directory.CreateDirectory(targetTempFolderImages + Path.DirectorySeparatorChar + imageProgress);

                    // Per-image working files: temp.wim is the local copy that gets mounted and
                    // changed, temp-exported.wim the export output, and mount the DISM mount
                    // directory.
                    string targetTempFile = targetTempFolderImages + Path.DirectorySeparatorChar + imageProgress + Path.DirectorySeparatorChar + "temp.wim";
                    string targetTempFileExported = targetTempFolderImages + Path.DirectorySeparatorChar + imageProgress + Path.DirectorySeparatorChar + "temp-exported.wim";
                    string mountPoint = targetTempFolderImages + Path.DirectorySeparatorChar + imageProgress + Path.DirectorySeparatorChar + "mount";

                    SimpleLog.WriteLog("Package Source Path:" + packageSourcePath, log);
                    SimpleLog.WriteLog("Target temp folder:" + targetTempFile, log);

                    // Copy the target image file to a local working folder
                    if (ProgressUpdateEvent != null) {
                        ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs updateArgs = new ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs();

                        updateArgs.ActionText = Properties.Resources.peDriverImageCopyFromShare;
                        updateArgs.UpdateActionProgressBarStyle = true;
                        updateArgs.ActionProgressBarStyle = ProgressBarStyle.Continuous;
                        updateArgs.StepProgressBarPosition = stepSubProgress;

                        ProgressUpdateEvent(this, updateArgs);
                    }

                    // After each progress report the sub-step position moves on, so the next
                    // report shows the following eighth.
                    stepSubProgress += percentPerSubStep;

                    try {
                        SimpleLog.WriteLog("Making local copy of target image.", log);

                        // A missing source directory or file is rethrown as a kit exception with a
                        // specific message; other copy errors propagate as they are.
                        FileCopy copyPackageSourceWIM = new FileCopy(packageSourcePath, targetTempFile);

                        copyPackageSourceWIM.OnProgressUpdate += new FileCopy.ProgressUpdateHandle(FileCopyProgressUpdateEventHandler);

                        copyPackageSourceWIM.Start();
                    } catch (DirectoryNotFoundException ex) {
                        throw new WELTETRAException(Properties.Resources.peDriverErrorImageSourceMissing, ex);
                    } catch (FileNotFoundException ex) {
                        throw new WELTETRAException(Properties.Resources.peDriverErrorImageSourceMissing, ex);
                    }

                    // Tracks whether temp.wim is currently mounted so the catch below knows to
                    // unmount before rethrowing; true only after a successful mount and false
                    // again after the commit unmount.
                    bool mounted = false;
                    int result = 0;

                    try {
                        // Mount the image
                        SimpleLog.WriteDebugLog("mountPoint:" + mountPoint, log);

                        if (ProgressUpdateEvent != null) {
                            ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs updateArgs = new ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs();

                            updateArgs.ActionText = Properties.Resources.peDriverImageMount;
                            updateArgs.UpdateActionProgressBarStyle = true;
                            updateArgs.ActionProgressBarStyle = ProgressBarStyle.Marquee;
                            updateArgs.StepProgressBarPosition = stepSubProgress;

                            ProgressUpdateEvent(this, updateArgs);
                        }

                        stepSubProgress += percentPerSubStep;

                        SimpleLog.WriteLog("Mounting image.", log);
                        // Mounts image index 1 of the local copy; a nonzero DISM result aborts
                        // with the DISM log file name in the message.
                        result = kitWinPE.MountWIMImage(targetTempFile, mountPoint, 1);

                        if (result != 0) {
                            SimpleLog.WriteLog("MountWIMImage commandResult:" + result, log);
                            throw new WELTETRAException(Properties.Resources.peDriverErrorMount + String.Format(Properties.Resources.peDriverErrorDism, result, kitWinPE.DISMLogFileName));
                        } else {
                            mounted = true;
                        }

                        // Add drivers
                        if (ProgressUpdateEvent != null) {
                            ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs updateArgs = new ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs();

                            updateArgs.ActionText = String.Format(Properties.Resources.peDriverImageInjection, (imageProgress + 1), bootImages.Count);
                            updateArgs.StepProgressBarPosition = stepSubProgress;

                            ProgressUpdateEvent(this, updateArgs);
                        }

                        stepSubProgress += percentPerSubStep;

                        SimpleLog.WriteLog("Adding drivers to image.", log);
                        // Injects the architecture's driver folder into the mounted image; any
                        // nonzero result aborts while the image is mounted, so the catch unmounts
                        // it.
                        result = kitWinPE.AddWinPEDriversToImage(mountPoint, driverPackArch);

                        if (result != 0) {
                            SimpleLog.WriteLog("AddWinPEDriversToImage commandResult:" + result, log);
                            throw new WELTETRAException(Properties.Resources.peDriverErrorInjection + String.Format(Properties.Resources.peDriverErrorDism, result, kitWinPE.DISMLogFileName));
                        }

                        // Add features
                        if (ProgressUpdateEvent != null) {
                            ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs updateArgs = new ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs();

                            updateArgs.ActionText = Properties.Resources.peDriverImageFeatures;
                            updateArgs.StepProgressBarPosition = stepSubProgress;

                            ProgressUpdateEvent(this, updateArgs);
                        }

                        stepSubProgress += percentPerSubStep;

                        SimpleLog.WriteLog("Adding features to image.", log);
                        // Each feature package is followed by its en-us language package, and
                        // every add must return zero or the run aborts.
                        result = kitWinPE.AddFeatureToImage(mountPoint, "WinPE-HTA.cab", dismArch);

                        if (result != 0) {
                            SimpleLog.WriteLog("AddFeatureToImage #1 (WinPE-HTA.cab) commandResult:" + result, log);
                            throw new WELTETRAException(String.Format(Properties.Resources.peDriverErrorDism, result, kitWinPE.DISMLogFileName));
                        }

                        result = kitWinPE.AddFeatureToImage(mountPoint, @"en-us\winpe-hta_en-us.cab", dismArch);

                        if (result != 0) {
                            SimpleLog.WriteLog(@"AddFeatureToImage #1 (en-us\winpe-hta_en-us.cab) commandResult:" + result, log);
                            throw new WELTETRAException(String.Format(Properties.Resources.peDriverErrorDism, result, kitWinPE.DISMLogFileName));
                        }

                        result = kitWinPE.AddFeatureToImage(mountPoint, "WinPE-Scripting.cab", dismArch);

                        if (result != 0) {
                            SimpleLog.WriteLog("AddFeatureToImage #2 (WinPE-Scripting.cab) commandResult:" + result, log);
                            throw new WELTETRAException(String.Format(Properties.Resources.peDriverErrorDism, result, kitWinPE.DISMLogFileName));
                        }

                        result = kitWinPE.AddFeatureToImage(mountPoint, @"en-us\winpe-scripting_en-us.cab", dismArch);

                        if (result != 0) {
                            SimpleLog.WriteLog(@"AddFeatureToImage #2 (en-us\winpe-scripting_en-us.cab) commandResult:" + result, log);
                            throw new WELTETRAException(String.Format(Properties.Resources.peDriverErrorDism, result, kitWinPE.DISMLogFileName));
                        }

                        result = kitWinPE.AddFeatureToImage(mountPoint, "WinPE-WMI.cab", dismArch);

                        if (result != 0) {
                            SimpleLog.WriteLog("AddFeatureToImage #3 (WinPE-WMI.cab) commandResult:" + result, log);
                            throw new WELTETRAException(String.Format(Properties.Resources.peDriverErrorDism, result, kitWinPE.DISMLogFileName));
                        }

                        result = kitWinPE.AddFeatureToImage(mountPoint, @"en-us\winpe-wmi_en-us.cab", dismArch);

                        if (result != 0) {
                            SimpleLog.WriteLog(@"AddFeatureToImage #3 (en-us\winpe-wmi_en-us.cab) commandResult:" + result, log);
                            throw new WELTETRAException(String.Format(Properties.Resources.peDriverErrorDism, result, kitWinPE.DISMLogFileName));
                        }

                        result = kitWinPE.AddFeatureToImage(mountPoint, "winpe-mdac.cab", dismArch);

                        if (result != 0) {
                            SimpleLog.WriteLog("AddFeatureToImage #4 (winpe-mdac.cab) commandResult:" + result, log);
                            throw new WELTETRAException(String.Format(Properties.Resources.peDriverErrorDism, result, kitWinPE.DISMLogFileName));
                        }

                        result = kitWinPE.AddFeatureToImage(mountPoint, @"en-us\winpe-mdac_en-us.cab", dismArch);

                        if (result != 0) {
                            SimpleLog.WriteLog(@"AddFeatureToImage #4 (en-us\winpe-mdac_en-us.cab) commandResult:" + result, log);
                            throw new WELTETRAException(String.Format(Properties.Resources.peDriverErrorDism, result, kitWinPE.DISMLogFileName));
                        }

                        // Unmount the image
                        if (ProgressUpdateEvent != null) {
                            ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs updateArgs = new ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs();

                            updateArgs.ActionText = Properties.Resources.peDriverImageCommitUnmount;
                            updateArgs.StepProgressBarPosition = stepSubProgress;

                            ProgressUpdateEvent(this, updateArgs);
                        }

                        stepSubProgress += percentPerSubStep;

                        SimpleLog.WriteLog("Unmounting image.", log);
                        // Unmounted with the same true flag the catch uses; on failure mounted
                        // stays true, so the catch tries the unmount again before rethrowing.
                        result = kitWinPE.UnmountWIMImage(mountPoint, true);

                        if (result != 0) {
                            SimpleLog.WriteLog("UnmountWIMImage commandResult:" + result, log);
                            throw new WELTETRAException(String.Format(Properties.Resources.peDriverErrorDism, result, kitWinPE.DISMLogFileName));
                        }

                        mounted = false;

                        // Export the image
                        if (ProgressUpdateEvent != null) {
                            ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs updateArgs = new ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs();

                            updateArgs.ActionText = Properties.Resources.peDriverImageExport;
                            updateArgs.StepProgressBarPosition = stepSubProgress;

                            ProgressUpdateEvent(this, updateArgs);
                        }

                        stepSubProgress += percentPerSubStep;

                        SimpleLog.WriteLog("Exporting image.", log);
                        // Exports the changed temp.wim into a new file; failures quote the ImageX
                        // log instead of the DISM log.
                        result = kitWinPE.ExportWIMImage(targetTempFile, targetTempFileExported);

                        if (result != 0) {
                            SimpleLog.WriteLog("Export image commandResult:" + result, log);
                            throw new WELTETRAException(String.Format(Properties.Resources.peDriverErrorImageX, result, kitWinPE.ImageXLogFileName));
                        }

                        // Copy Compressed Image to Server
                        string UNCPath =
                            new string(Path.DirectorySeparatorChar, 2) + connectedServerName + Path.DirectorySeparatorChar
                            + sccmSiteName + Path.DirectorySeparatorChar
                            + KitSccmData.UNCBootImagePath + Path.DirectorySeparatorChar
                            + arch;

                        SimpleLog.WriteLog("target directory for image:" + UNCPath, log);

                        // One Random instance is kept for the whole name search so successive Next
                        // calls give different numbers.
                        Random rndNum = new Random();

                        SimpleLog.WriteDebugLog("Generating random number for image name.", log);

                        // Names follow DefaultImageNameNoExt plus "_", a non-negative random int
                        // and ".wim".
                        string newBootImageName = KitCommon.DefaultImageNameNoExt + "_" + rndNum.Next() + ".wim";

                        int loopCounter = 0;

                        if (ProgressUpdateEvent != null) {
                            ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs updateArgs = new ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs();

                            updateArgs.ActionText = Properties.Resources.peDriverImageCopyToServer;
                            updateArgs.UpdateActionProgressBarStyle = true;
                            updateArgs.ActionProgressBarStyle = ProgressBarStyle.Continuous;
                            updateArgs.StepProgressBarPosition = stepSubProgress;

                            ProgressUpdateEvent(this, updateArgs);
                        }

                        stepSubProgress += percentPerSubStep;

                        // Keep trying new numbers until one isn't already in use, with a failsafe to
                        // avoid infinite looping.
                        while (File.Exists(UNCPath + Path.DirectorySeparatorChar + newBootImageName)) {
                            newBootImageName = KitCommon.DefaultImageNameNoExt + "_" + rndNum.Next() + ".wim";
                            loopCounter++;

                            // After 100000 collisions the search gives up and the run aborts
                            // instead of looping forever.
                            if (loopCounter > 100000) {
                                throw new WELTETRAException(Properties.Resources.peDriverErrorFileName);
                            }
                        }

                        string targetCompressedImage = UNCPath + Path.DirectorySeparatorChar + newBootImageName;

                        // Ensure output folder exists
                        if (!Directory.Exists(UNCPath)) {
                            // The architecture folder on the share is created on first use.
                            Directory.CreateDirectory(UNCPath);
                        }

                        SimpleLog.WriteLog("Copying image to server.", log);
                        SimpleLog.WriteDebugLog("source file:" + targetTempFileExported, log);
                        SimpleLog.WriteDebugLog("target file:" + targetCompressedImage, log);

                        FileCopy copyFile = new FileCopy(targetTempFileExported, targetCompressedImage);

                        copyFile.OnProgressUpdate += new FileCopy.ProgressUpdateHandle(FileCopyProgressUpdateEventHandler);

                        copyFile.Start();
                        // The handler is detached once the upload has finished, so this FileCopy
                        // object no longer raises progress into this dialog.
                        copyFile.OnProgressUpdate -= new FileCopy.ProgressUpdateHandle(FileCopyProgressUpdateEventHandler);

                        // Register image with SCCM
                        string packageName = string.Format(Properties.Resources.peDriverImageName, driverInfo.Version, arch);

                        // Warning, package name field cannot be greater than 50 characters for WinPE PE boot image package.
                        if (packageName.Length > SccmOperations.MAX_PACKAGE_NAME_LENGTH) {
                            SimpleLog.WriteDebugLog("Warning, package name is > 50 characters; trimming.", log);
                            // Keeps only the first MAX_PACKAGE_NAME_LENGTH characters; the trimmed
                            // name is logged so it can be matched to the console entry.
                            packageName = packageName.Substring(0, SccmOperations.MAX_PACKAGE_NAME_LENGTH);
                            SimpleLog.WriteLog("Package name:" + packageName, log);
                        }

                        // The description records the driver pack version and the source boot
                        // image name, and the version is copied from the source package.
                        string packageDescription = string.Format(Properties.Resources.peDriverImageComment, driverInfo.Version, cur.Name);

                        if (ProgressUpdateEvent != null) {
                            ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs updateArgs = new ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs();

                            updateArgs.ActionText = Properties.Resources.peDriverImageRegister;
                            updateArgs.ActionProgressBarStyle = ProgressBarStyle.Marquee;
                            updateArgs.UpdateActionProgressBarStyle = true;
                            updateArgs.StepProgressBarPosition = stepSubProgress;

                            ProgressUpdateEvent(this, updateArgs);
                        }

                        SimpleLog.WriteLog("Registering image with SCCM server.", log);
                        // Registers the uploaded WIM as a new package; the source boot image
                        // package is left unchanged.
                        IResultObject bootImage = CreateBootImagePackage(packageName, packageVersion, packageDescription, targetCompressedImage);

                        // Add boot image to folder
                        if (bootImage != null) {
                            string instanceID = GetObjectInstanceID(bootImage, SccmOperations.ContainerItemType.BootImagePackage);

                            // Failing to move the package into the HP boot image folder is only
                            // logged; the package stays registered in the root folder and the run
                            // continues.
                            if (!AddObjectToFolder(KitSccmData.FolderNameHPBootImages, instanceID, (int)SccmOperations.ContainerItemType.BootImagePackage)) {
                                SimpleLog.WriteLog("Failed to add boot image to folder, leaving in root.", log);
                            } else {
                                SimpleLog.WriteLog("Added boot image to folder.", log);
                            }
                        }

                        SimpleLog.WriteLog("Image registered in server.", log);
                    } catch (Exception) {
                        if (mounted) {
                            SimpleLog.WriteLog("Exception was thrown and image is still mounted; trying to unmount image.", log);

                            try {
                                int unmountResult = kitWinPE.UnmountWIMImage(mountPoint, true);

                                if (unmountResult != 0) {
                                    SimpleLog.WriteLog("UnmountWIMImage commandResult:" + unmountResult, log);

                                    SimpleLog.WriteLog("Warning, temporary image is still mounted at " + mountPoint, log);
                                    // A failed cleanup unmount is kept as a warning for the
                                    // completed handler, which logs it alongside the error.
                                    warningMessageUnmount = String.Format(KitSccmData.WarningUnmount, unmountResult, mountPoint);
                                }
                            } catch (Exception ex2) {
                                SimpleLog.WriteLog("Exception thrown while trying to unmount image after exception.", log);
                                SimpleLog.WriteLog(ex2.ToString(), log);
                            }
                        }

                        throw;
                    }

                    // Counts only fully processed images and names the next image's temp folder.
                    imageProgress++;
                } // foreach (BootImage cur in bootImages)

                // Cleanup after success; a failed delete is only logged, so the run still reports
                // success.
                if (Directory.Exists(targetTempFolder)) {
                    // Clean up temp files
                    try {
                        SimpleLog.WriteLog("Trying to clean up temp files.", log);
                        IODirectoryHelper.Delete(targetTempFolder, true);
                    } catch (Exception ex) {
                        SimpleLog.WriteLog("Warning, unable to cleanup temp folder:" + ex.ToString(), log);
                    }
                }
            } catch (Exception ex) {
                SimpleLog.WriteLog("In BackgroundWorker Thread - Exception thrown!", log);
                SimpleLog.WriteLog("Exception:", log);
                SimpleLog.WriteLog(ex.ToString(), log);

                if (Directory.Exists(targetTempFolder)) {
                    // Clean up temp files
                    try {
                        SimpleLog.WriteLog("Trying to clean up temp files.", log);
                        IODirectoryHelper.Delete(targetTempFolder, true);
                    } catch (Exception ex2) {
                        SimpleLog.WriteLog("Warning, after error unable to cleanup temp folder:" + ex2.ToString(), log);
                    }
                }

                throw;
            }

            SimpleLog.WriteLog("Add PE driver process complete.", log);

            // Set progress bar to 100 percent
            if (ProgressUpdateEvent != null) {
                ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs updateArgs = new ImportWinPEDriverPackProgressDialog.ProgressDialogUpdateEventArgs();

                // 1000 is the full step bar on the per-mille scale.
                updateArgs.StepProgressBarPosition = 1000;

                ProgressUpdateEvent(this, updateArgs);
            }
        }

        /// <summary>
        /// Runs after DoWork ends, whether it succeeded or threw; reports the outcome, closes the
        /// progress dialog and resets the list's check marks.
        /// </summary>
        private void OnRunWorkerCompleted_backgroundWorkerAddPEDriver(object sender, RunWorkerCompletedEventArgs e) {
            SimpleLog.WriteLog("WinPE driver pack import process done.", log);

            if (e.Error != null) {
                string message = string.Empty;

                // Exact type match: kit and SCCM common exceptions show their own message, while
                // subclasses and any other exception show the generic internal error template,
                // with details only in the log.
                if (e.Error.GetType() == typeof(WELTETRAException) || e.Error.GetType() == typeof(SccmCommonException)) {
                    message = Properties.Resources.peDriverImageErrorPrefix + e.Error.Message;
                } else {
                    message = Properties.Resources.internalError;
                    message = String.Format(Properties.Resources.errorMessageInternalErrorTemplate, message);
                }

                if (warningMessageUnmount.Length > 0) {
                    SimpleLog.WriteLog(warningMessageUnmount, log);
                }

                warningMessageUnmount = string.Empty;

                SimpleLog.WriteLog(e.Error.ToString(), log);
                KitUtilities.ShowErrorMessageBox(null, message);
            } else {
                KitUtilities.ShowSuccessMessageBox(null, Properties.Resources.peDriverImageSuccess);
            }

            // Raising this closes the progress dialog and releases the modal ShowDialog in
            // OnClickButtonCreate.
            if (importProgressDialog != null && CloseProgressDialogBoxEvent != null) {
                CloseProgressDialogBoxEvent(this, new EventArgs());
            }

            // Remove checks from boot images after process complete.
            foreach (int index in checkedListBoxBootImage.CheckedIndices) {
                // Each uncheck raises OnItemCheck_checkedListBoxBootImage, which disables Create
                // when the last checked item is cleared.
                checkedListBoxBootImage.SetItemChecked(index, false);
            }

            // Finally clear selection.
            checkedListBoxBootImage.ClearSelected();
        }

        /// <summary>
        /// Fills the boot image list from all SMS_BootImagePackage instances, marking those outside
        /// the 6.1 WinPE range so they cannot be checked.
        /// </summary>
        private void OnLoadDialog(object sender, EventArgs e) {
            SimpleLog.WriteDebugLog("OnLoadDialog - Determining which images are WinPE 3.0 or later.", log);

            // Determine which boot images are WinPE 3.0 or later and mark them if not
            IResultObject bootImages = null;
            string queryString = "Select * From SMS_BootImagePackage";

            bootImages = PageData.ConnectionManager.QueryProcessor.ExecuteQuery(queryString);

            if (bootImages != null) {
                bootImages.GetEnumerator();

                List<BootImage> al = new List<BootImage>();

                foreach (IResultObject rs in bootImages) {
                    string imageName = rs["Name"].StringValue;
                    string packageID = rs["PackageID"].StringValue;

                    bool isSupported = true;

                    // Each package is fetched again by PackageID and ImageProperty is read from
                    // that object instead of from the query row.
                    IResultObject result = PageData.ConnectionManager.GetInstance("SMS_BootImagePackage" + "." + "PackageID" + "='" + packageID + "'");

                    if (result != null) {
                        string imageProperty = result["ImageProperty"].StringValue;

                        SimpleLog.WriteDebugLog("ImageProperty" + ":", log);
                        SimpleLog.WriteDebugLog(imageProperty, log);

                        // If parsing throws, this default stays and compares below 6.1, so the
                        // image is marked unsupported.
                        string imageVersion = "0.0.0.0";

                        try {
                            imageVersion = GetWinPEImageVersion(imageProperty);
                        } catch (Exception ex) {
                            SimpleLog.WriteLog("Exception thrown while parsing ImageProperty xml for OS version.", log);
                            SimpleLog.WriteDebugLog(ex.ToString(), log);
                        }

                        // Same range test as the AIK check in OnClickButtonCreate: at least 6.1
                        // and below 6.2.
                        if (VersionInfoHelper.CompareVersion(imageVersion, MinWinPEOSVersion) < 0
                            || VersionInfoHelper.CompareVersion(imageVersion, UnsupportedWinPEVersionNewer) >= 0) {
                            // Rejected PackageIDs are recorded here;
                            // OnItemCheck_checkedListBoxBootImage refuses to check any item whose
                            // ID is in this list.
                            unsupportedImages.Add(packageID);

                            // The display name is rewritten through a resource template to show
                            // the image as unsupported.
                            imageName = string.Format(Properties.Resources.peDriverImageUnsupported, imageName);

                            isSupported = false;
                        }
                    }

                    // When the instance could not be fetched, the image is listed as supported
                    // with its name unchanged.
                    BootImage currentBootImage = new BootImage(imageName, packageID, isSupported);

                    al.Add(currentBootImage);
                }

                if (al.Count > 0) {
                    checkedListBoxBootImage.Items.AddRange(al.ToArray());
                }
            }
        }

        /// <summary>
        /// For each selected (not checked) boot image, writes the string form of every property of
        /// its fetched instance to a fixed file on drive C, then shows a message.
        /// </summary>
        private void OnClick_ButtonDebug(object sender, EventArgs e) {
            if (checkedListBoxBootImage.SelectedItems.Count == 0) {
                return;
            }

            FileStream debugFS = null;
            StreamWriter swDebug = null;

            try {
                debugFS = new FileStream(@"C:\debug.log", FileMode.OpenOrCreate);
                swDebug = new StreamWriter(debugFS);

                // Once wrapped, the stream is owned by the writer, whose Close also closes it;
                // clearing the local leaves the stream for the finally block only if creating the
                // writer failed.
                debugFS = null;

                foreach (BootImage curImage in checkedListBoxBootImage.SelectedItems) {
                    IResultObject result = PageData.ConnectionManager.GetInstance("SMS_BootImagePackage" + "." + "PackageID" + "='" + curImage.PackageID + "'");

                    if (result != null) {
                        string output = string.Empty;

                        foreach (IResultObject prop in result.Properties) {
                            output += prop + "\r\n";
                        }

                        swDebug.WriteLine(output);
                    }
                }
            } finally {
                if (swDebug != null) {
                    swDebug.Close();
                }

                if (debugFS != null) {
                    debugFS.Close();
                }
            }

            MessageBox.Show("Debug data written.");
        }

        private void OnClick_ButtonClose(object sender, EventArgs e) {
            Close();
        }

        private void OnButtonHelp_Click(object sender, EventArgs e) {
        }

        /// <summary>
        /// ItemCheck fires before the check state changes, so CheckedItems still counts the item
        /// being unchecked, and setting e.NewValue changes the outcome.
        /// </summary>
        private void OnItemCheck_checkedListBoxBootImage(object sender, ItemCheckEventArgs e) {
            if(e.NewValue == CheckState.Checked) {
                BootImage objectBeingChecked = checkedListBoxBootImage.Items[e.Index] as BootImage;

                // Checking an unsupported image is vetoed by resetting NewValue and explained in a
                // message box; Create is left as it was.
                if(unsupportedImages.FindIndex(unsupportedImageID => { return unsupportedImageID == objectBeingChecked.PackageID; }) != -1) {
                    e.NewValue = CheckState.Unchecked;

                    MessageBox.Show(Properties.Resources.peDriverImageWinPeVersion, Properties.Resources.genericError);
                    return;
                }

                if (textBoxPathWinPEDriver.TextLength > 0) {
                    buttonCreate.Enabled = true;
                }
            } else {
                // A count of one or less before the change means this uncheck leaves nothing
                // checked, so Create is disabled.
                if(e.NewValue == CheckState.Unchecked && checkedListBoxBootImage.CheckedItems.Count <= 1) {
                    buttonCreate.Enabled = false;
                }
            }
        }

        private void ButtonPkgDebug_Click(object sender, EventArgs e) {
            // Opens a package debug dialog on the current connection and log; it is disposed in
            // finally even if ShowDialog throws.
            DebugPackageInstall packageDebugDialog = new DebugPackageInstall(this.PageData.ConnectionManager, this.log);

            try {
                packageDebugDialog.ShowDialog(this);
            } finally {
                packageDebugDialog.Dispose();
            }
        }

        /// <summary>
        /// Item type for the checked list box, pairing the display name with the PackageID that
        /// later lookups use.
        /// </summary>
        public class BootImage {
            public BootImage(string name, string packageID, bool isSupported) {
                Name = name;
                PackageID = packageID;

                // Stored for each item, but whether an item may be checked is decided by the
                // unsupportedImages list.
                IsSupported = isSupported;
            }

            public string Name { get; set; }

            public string PackageID { get; set; }

            public override string ToString() {
                // The checked list box shows each item through ToString, so this name, including
                // any unsupported marking, is what the user sees.
                return Name;
            }

            public bool IsSupported { get; set; }
        } // public class BootImage
    } // public partial class HPClientImportWinPEDriverPackDialog : SmsHpCustomDialog
} // namespace IXVEVO.Client.SccmIntegrationKit
