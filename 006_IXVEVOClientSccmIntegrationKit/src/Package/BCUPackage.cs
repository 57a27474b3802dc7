/*
 * Installs and removes the package named by KitSccmData.BIOSConfigPackageName on a Configuration
 * Manager site for an installer, and registers or unregisters a MOF file with it. Each static
 * entry point builds its own log in TEMP, creates a BCUPackage, opens a connection by server name
 * and runs the base class's install or uninstall. It then reads the connected site code and closes
 * the connection before handling the MOF file. Install reports failure by throwing, while
 * uninstall uses return codes. The overrides place the package under a server subfolder and keep a
 * config folder from removal.
 */
using System;
using System.Linq;
using System.IO;
using IXVEVO.Client.Common;
using IXVEVO.Client.SccmCommon;
using System.Management;
using Microsoft.ConfigurationManagement.ManagementProvider;

namespace IXVEVO.Client.SccmIntegrationKit.Package
{
    public class BCUPackage : SccmPackage
    {
        /// <summary>
        /// Takes a local source path for installs; the one-argument constructor below serves
        /// uninstall, which has no source files and calls SetPackageName instead of LoadCVAData.
        /// </summary>
        public BCUPackage(SimpleLog log, string localSourcePath)
            : base(log, localSourcePath)
        {
        }

        public BCUPackage(SimpleLog log)
            : base(log)
        {
        }

        public override string ExpectedPackageName
        {
            get { return KitSccmData.BIOSConfigPackageName; }
        }

        /// <summary>
        /// A relative folder, HWConfigFolder then a separator then BCUFolder, which GetTargetPath
        /// appends to the base target path.
        /// </summary>
        public override string ServerFolderName
        {
            get { return KitSccmData.HWConfigFolder + Path.DirectorySeparatorChar + KitSccmData.BCUFolder; }
        }

        public override bool IsDeploymentPackage
        {
            get { return true; }
        }

        /// <summary>
        /// Returns 1 when the package is installed and its MOF registered, and also when an equal
        /// or newer version is already present; each failure is logged and then thrown as an
        /// Exception with no message, so its cause is only in the log.
        /// </summary>
        public static int InstallFromInstallShield(string sourcePath, string serverName)
        {
            SccmBase sccmBase = new Sccm2007();
            // If TEMP is unset, GetEnvironmentVariable returns null and string concatenation
            // treats it as empty, so the log path becomes the separator plus the file name, at the
            // root of the current drive.
            string combinedPath = System.Environment.GetEnvironmentVariable("TEMP") + Path.DirectorySeparatorChar + KitCommon.InstallLogFileName;
            SimpleLog log = new SimpleLog(combinedPath, sccmBase.GetDebugLogValueBool());

            SimpleLog.WriteLog("InstallFromInstallShield (BCU) starting.", log);
            BCUPackage bcuPackage = new BCUPackage(log, sourcePath);
            // Source data is loaded and checked first, so bad source files stop the run before any
            // server connection is opened.
            if (!bcuPackage.LoadCVAData())
            {
                SimpleLog.WriteLog("Error - missing or bad CVA or cfg file. Source files are possibly corrupt.", log);
                throw new System.Exception();
            }
            SimpleLog.WriteLog("Server Name:" + serverName, log);
            ConnectionManagerBase conn = bcuPackage.GetConnection(serverName);
            if (conn == null)
            {
                SimpleLog.WriteLog("Unable to get connection from server " + serverName, log);
                throw new System.Exception();
            }

            // Failure closes the connection and throws. SameVersion and NewerVersionInstalled
            // return 1 at once and skip MOF registration. Success, and any result not listed here,
            // fall through to the MOF step.
            switch (bcuPackage.InstallPackage(conn, true))
            {
                case PackageActionResult.PackageActionFailure:
                    SimpleLog.WriteLog("Error encountered while trying to install BCU package.", log);
                    conn.Close();
                    throw new System.Exception();

                case PackageActionResult.PackageActionSuccess:
                    SimpleLog.WriteLog("BCU Package installed.", log);
                    break;
                case PackageActionResult.SameVersion:
                    SimpleLog.WriteLog("Currently installed BCU package is the same version; did not install.", log);
                    return 1;
                case PackageActionResult.NewerVersionInstalled:
                    SimpleLog.WriteLog("Currently installed BCU package is a newer version; did not install.", log);
                    return 1;
            }

            SimpleLog.WriteLog("Package installed. Registering MOF file", log);
            // The site code is copied out of the connection's named values before Close; from here
            // on the MOF step uses only this string and the file path.
            string connectedSiteCode = (string)conn.NamedValueDictionary["ConnectedSiteCode"];
            conn.Close();
            // The MOF file comes from the local installation directory reported by Sccm2007, not
            // from the package source path.
            string mofFilePath = sccmBase.GetInstallationDirectory() + Path.DirectorySeparatorChar + KitSccmData.HWConfigActionMOF;
            SimpleLog.WriteLog("Install mof file " + mofFilePath, log);
            int mofInstallRetVal = 0;
            String mofInstallError = String.Empty;
            try
            {
                mofInstallRetVal = InstallMOF(mofFilePath, connectedSiteCode);
            }
            catch (Exception ex)
            {
                mofInstallRetVal = -1;
                mofInstallError = ex.ToString();
            }
            if (mofInstallRetVal != 0)
            {
                // Exception text is logged only when an exception was caught; if InstallMOF itself
                // returns -1, mofInstallError stays empty and the other branch logs "Return code
                // -1".
                if (mofInstallRetVal == -1 && !String.IsNullOrEmpty(mofInstallError))
                {
                    SimpleLog.WriteLog(String.Format("Exception thrown while trying to install mof.\n {0}", mofInstallError), log);
                }
                else
                {
                    SimpleLog.WriteLog(String.Format("Error while installing mof file. Return code {0}", mofInstallRetVal), log);
                }
                throw new Exception();
            }
            SimpleLog.WriteLog("Success installing from InstallShield.", log);
            return 1;
        }

        /// <summary>
        /// Returns 3 when no connection can be made or MOF removal fails, 2 when package removal
        /// fails, and 1 otherwise, including when the package was not found or its source files
        /// were only partly deleted.
        /// </summary>
        public static int UninstallBCUFromInstallShield(string serverName)
        {
            SccmBase sccmBase = new Sccm2007();
            string combinedPath = System.Environment.GetEnvironmentVariable("TEMP") + Path.DirectorySeparatorChar + KitCommon.UninstallLogFileName;
            SimpleLog log = new SimpleLog(combinedPath, sccmBase.GetDebugLogValueBool());

            SimpleLog.WriteLog("UninstallBCUFromInstallShield starting.", log);
            BCUPackage bcuPackage = new BCUPackage(log);
            // No source path is given, so SetPackageName supplies the package name before
            // UninstallPackage runs.
            bcuPackage.SetPackageName();
            SimpleLog.WriteLog("Server Name:" + serverName, log);
            ConnectionManagerBase conn = bcuPackage.GetConnection(serverName);
            if (conn == null)
            {
                SimpleLog.WriteLog("Unable to get connection to SCCM server.", log);
                return 3;
            }
            // Only PackageActionFailure ends the run here; removed, partly removed, missing and
            // any unlisted results all go on to the MOF step, so a leftover MOF can still be
            // removed.
            switch (bcuPackage.UninstallPackage(conn))
            {
                case PackageActionResult.PackageActionFailure:
                    SimpleLog.WriteLog("Error encountered while trying to uninstall BCU package.", log);
                    conn.Close();
                    return 2;

                case PackageActionResult.PackageActionSuccess:
                    SimpleLog.WriteLog("BCU Package succesfully uninstalled.", log);
                    break;
                case PackageActionResult.PackageSourceDeleteFail:
                    SimpleLog.WriteLog("BCU package object removed, but some source files may be remaining.", log);
                    break;
                case PackageActionResult.PackageNotFound:
                    SimpleLog.WriteLog("BCU package not found; will try to remove MOF if present.", log);
                    break;
            }

            string mofFilePath = sccmBase.GetInstallationDirectory() + Path.DirectorySeparatorChar + KitSccmData.HWConfigActionMOF;
            SimpleLog.WriteLog("MOF file location:" + mofFilePath, log);
            string connectedSiteCode = (string)conn.NamedValueDictionary["ConnectedSiteCode"];
            conn.Close();

            int mofUninstallRetVal = bcuPackage.UninstallMOF(mofFilePath, connectedSiteCode);
            if (mofUninstallRetVal != 0)
            {
                SimpleLog.WriteLog(String.Format("Error while uninstalling mof file. Return code {0}", mofUninstallRetVal), log);
                return 3;
            }

            return 1;
        }
        /// <summary>
        /// Adds "config" to the base class list of directories kept during removal.
        /// </summary>
        protected override void InitializeDoNotRemoveDirList()
        {
            doNotRemoveDirList.Add("config");
        }
        /// <summary>
        /// GetTargetPath ends with a separator, so appending "Config" yields the config folder
        /// inside this package's server folder, with no trailing separator.
        /// </summary>
        public string GetConfigurationFilesFolder(ConnectionManagerBase connection)
        {
            return GetTargetPath(connection) + "Config";
        }

        /// <summary>
        /// Example: for a base path P the result is P, a separator, ServerFolderName and a trailing
        /// separator.
        /// </summary>
        protected override string GetTargetPath(ConnectionManagerBase connection)
        {
            String tempTargetPath = base.GetTargetPath(connection);
            tempTargetPath += Path.DirectorySeparatorChar + ServerFolderName + Path.DirectorySeparatorChar;
            return tempTargetPath;
        }
    }
}
