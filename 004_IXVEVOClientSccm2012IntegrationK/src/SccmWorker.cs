using AdminUI.DialogFoundation;
using IXVEVO.Client.Common;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Serilog;
using IXVEVO.Client.Sccm2012.IntegrationKit.Properties;
using System.Collections.Generic;
using IXVEVO.Client.SccmCommon;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// Base class for the workers: shared SCCM connection state, per-run package options and the
    /// producer/consumer progress queue the subclasses fill.
    /// </summary>
    public abstract class SccmWorker
    {
        protected string driverPackFilePath;
        protected string tempDirPath;
        protected string softpaqId;
        protected FileInfo driverPackFileInfo;
        protected ConnectionManagerBase sccmServerConnection;
        protected List<string> selectedDistributionPoints;
        protected string newDriverPackName;
        protected string newDriverPackVersion;
        protected string newDriverPackDesc;
        protected string driverCategory;
        protected bool useSPInfoAsLoc = false;
        protected bool doCreateDPasSP = false;
        protected bool useSPNumAsCategory = false;
        protected bool useHttps = false;
        protected string serverName;
        protected string siteCode;
        protected string peVersion = "4";
        protected KitUtilities kitUtilities;
        protected BlockingCollection<ProgressDialogUpdateEventArgs> updates;
        protected ProgressDialog progressDialog;
        protected DoWorkEventArgs workerThreadArgs;

        public abstract void DoWork();

        public ConnectionManagerBase SccmServerConnection { set { this.sccmServerConnection = value; } }

        /// <summary>
        /// Gets the current step of the workflow. Used by child classes
        /// </summary>
        public string CurrentStep { get; protected set; }

        /// <summary>
        /// Gets an IResultObject referring to the container that the driver pack is moved to.
        /// </summary>
        public IResultObject CreatedFolderObject { get; protected set; }

        public List<string> DriverPackIDList { get; set; }

        public List<string> SoftwarePackIDList { get; set; }

        /// <summary>
        /// Stores the exception that may have been thrown on the background workers thread.
        /// </summary>
        public Exception Error { get; protected set; }

        /// <summary>
        /// Sets the server and site code strings given the server name and connection manager.
        /// </summary>
        protected void SetServerAndSiteCodeStrings()
        {
            // Both entries are cast directly, so a non-string value throws InvalidCastException.
            // The values are read again for each config.
            serverName = (string) sccmServerConnection.NamedValueDictionary["ServerName"];
            siteCode = (string) sccmServerConnection.NamedValueDictionary["ConnectedSiteCode"];
        }

        /// <summary>
        /// Adds a <see cref="ProgressDialogUpdateEventArgs"/> instance to the <see cref="updates"/> collection instantly.
        /// This should always be used instead of the updateEvents.Add method in order to
        /// add an update to the BlockingCollection instance.
        /// </summary>
        /// <param name="args">The <see cref="ProgressDialogUpdateEventArgs"/> instance to add.</param>
        protected void AddUpdate(ProgressDialogUpdateEventArgs args)
        {
            // Updates are silently dropped when no queue exists yet.
            if (updates != null)
            {
                updates.Add(args);
            }
        }

        /// <summary>
        /// Single-file copies reuse the directory handler; the sender is not used there.
        /// </summary>
        protected void OnSingleFileCopyProgressEvent(FileCopy sender, Int64 totalBytes, Int64 transferredBytes)
        {
            OnFileCopyProgressEvent(null, totalBytes, transferredBytes);
        }

        protected void OnFileCopyProgressEvent(DirectoryCopy sender, Int64 totalBytes, Int64 transferredBytes)
        {
            Log.Debug("transferredBytes: " + transferredBytes.ToString() + " total bytes: " + totalBytes.ToString());
            // The scale is 0 to 1000, not a percentage. Example: 250 of 1000 bytes gives 250. When
            // totalBytes is 0 the double division gives NaN or infinity before the int cast.
            int bv = (int)(((double)transferredBytes / (double)totalBytes) * 1000);
            AddUpdate(new ProgressDialogUpdateEventArgs(new ProgressBarUpdateEventArgs(bv)));
        }

        protected void OnFileCopyStartEvent(DirectoryCopy sender, Int32 totalFiles, Int32 copiedFiles, String currentFileName)
        {
            FileInfo currentFileInfo = new FileInfo(currentFileName);
            Log.Debug("Copying file " + currentFileInfo.Name);
            string logStr = string.Format(Properties.ImportDriverPackStrings.copyingFileMessageTemplate, currentFileInfo.Name);
            AddUpdate(new ProgressDialogUpdateEventArgs(logStr));
        }

        protected void OnFileCopyEndEvent(DirectoryCopy sender, Int32 totalFiles, Int32 copiedFiles, String currentFileName, bool isSuccess, String errorMessage)
        {
            FileInfo currentFileInfo = new FileInfo(currentFileName);
            if(isSuccess)
            {
                Log.Debug("Finished copying file " + currentFileName);
            }
            else
            {
                Log.Error("Error occured while copying file " + currentFileInfo.Name + ":" + errorMessage);
            }
        }

        /// <summary>
        /// A partial download counts as success, so callers go on to import whatever did arrive.
        /// </summary>
        public bool IsSuccessDownload(DownloadImportStatus downloadImportStatus)
        {
            if (downloadImportStatus == DownloadImportStatus.SUCCESS ||
            downloadImportStatus == DownloadImportStatus.DOWNLOAD_PARTIAL_SUCCESS)
            {
                return true;
            }
            return false;
        }
    }
}
