/*
 * Installs and removes the package named by KitSccmData.SupportToolsPackageName on a Configuration
 * Manager site for an installer. Each static entry point logs to a file in TEMP, builds a
 * SupportToolsPackage, connects by server name, runs the base class's install or uninstall and
 * closes the connection. Unlike BCUPackage, neither path has a MOF step. The overrides fix the
 * package name and place its files in a SupportTools subfolder of the server target path.
 */
using System;
using System.Linq;
using System.IO;
using IXVEVO.Client.Common;
using IXVEVO.Client.SccmCommon;
using Microsoft.ConfigurationManagement.ManagementProvider;

namespace IXVEVO.Client.SccmIntegrationKit.Package
{
    public class SupportToolsPackage : SccmPackage
    {
        public SupportToolsPackage(SimpleLog log, string localSourcePath)
            : base(log, localSourcePath)
        {
        }

        public SupportToolsPackage(SimpleLog log)
            : base(log)
        {
        }

        public override string ExpectedPackageName
        {
            get { return KitSccmData.SupportToolsPackageName; }
        }

        public override string ServerFolderName
        {
            get { return "SupportTools"; }
        }

        public override bool IsDeploymentPackage
        {
            get { return true; }
        }

        /// <summary>
        /// Returns 0 after a new install and 1 when an equal or newer version is already present;
        /// bad source data, no connection or a failed install is logged and then thrown as an
        /// Exception with no message.
        /// </summary>
        public static int InstallFromInstallShield(string sourcePath, string serverName)
        {
            SccmBase sccmBase = new Sccm2007();
            string combinedPath = System.Environment.GetEnvironmentVariable("TEMP") + Path.DirectorySeparatorChar + KitCommon.InstallLogFileName;
            SimpleLog log = new SimpleLog(combinedPath, sccmBase.GetDebugLogValueBool());

            SimpleLog.WriteLog("InstallFromInstallShield (SupportTools) starting.", log);
            SupportToolsPackage toolsPackage = new SupportToolsPackage(log, sourcePath);
            // Source data is checked before any server connection is opened, so corrupt sources
            // fail before the site is touched.
            if (!toolsPackage.LoadCVAData())
            {
                SimpleLog.WriteLog("Error - missing or bad CVA or cfg file. Source files are possibly corrupt.", log);
                throw new System.Exception();
            }
            SimpleLog.WriteLog("Server Name:" + serverName, log);
            ConnectionManagerBase conn = toolsPackage.GetConnection(serverName);
            if (conn == null)
            {
                SimpleLog.WriteLog("Unable to get connection from server " + serverName, log);
                throw new System.Exception();
            }

            // Success, and any result other than the four listed, falls through to close the
            // connection and return 0.
            switch (toolsPackage.InstallPackage(conn, true))
            {
                case PackageActionResult.PackageActionFailure:
                    SimpleLog.WriteLog("Error encountered while trying to install Support Tools package.", log);
                    conn.Close();
                    throw new System.Exception();

                case PackageActionResult.PackageActionSuccess:
                    SimpleLog.WriteLog("Support Tools Package installed.", log);
                    break;
                case PackageActionResult.SameVersion:
                    SimpleLog.WriteLog("Currently installed Support Tools package is the same version; did not install.", log);
                    return 1;
                case PackageActionResult.NewerVersionInstalled:
                    SimpleLog.WriteLog("Currently installed Support Tools package is a newer version; did not install.", log);
                    return 1;
            }

            conn.Close();
            SimpleLog.WriteLog("Success installing from InstallShield.", log);
            return 0;
        }

        /// <summary>
        /// Returns 3 when no connection can be made, 2 when removal fails, and 1 otherwise,
        /// including when the package is missing or some of its source files were left behind.
        /// </summary>
        public static int UninstallFromInstallShield(string serverName)
        {
            SccmBase sccmBase = new Sccm2007();
            string combinedPath = System.Environment.GetEnvironmentVariable("TEMP") + Path.DirectorySeparatorChar + KitCommon.UninstallLogFileName;
            SimpleLog log = new SimpleLog(combinedPath, sccmBase.GetDebugLogValueBool());

            SimpleLog.WriteLog("UninstallFromInstallShield (SupportTools) starting.", log);
            SupportToolsPackage toolsPackage = new SupportToolsPackage(log);
            // With no source path to read, SetPackageName gives the package its name before
            // UninstallPackage runs.
            toolsPackage.SetPackageName();
            SimpleLog.WriteLog("Server Name:" + serverName, log);
            ConnectionManagerBase conn = toolsPackage.GetConnection(serverName);
            if (conn == null)
            {
                SimpleLog.WriteLog("Unable to get connection to server.", log);
                return 3;
            }
            // Only a failure ends the run early; the other listed results, and any unlisted one,
            // reach the Close and return 1 below.
            switch (toolsPackage.UninstallPackage(conn))
            {
                case PackageActionResult.PackageActionFailure:
                    SimpleLog.WriteLog("Error encountered while trying to uninstall Support Tools package.", log);
                    conn.Close();
                    return 2;

                case PackageActionResult.PackageActionSuccess:
                    SimpleLog.WriteLog("Support Tools Package succesfully uninstalled.", log);
                    break;
                case PackageActionResult.PackageSourceDeleteFail:
                    SimpleLog.WriteLog("Support Tools package object removed, but some source files may be remaining.", log);
                    break;
                case PackageActionResult.PackageNotFound:
                    SimpleLog.WriteLog("Support Tools package not found; will try to remove MOF if present.", log);
                    break;
            }

            conn.Close();
            return 1;
        }

        /// <summary>
        /// Example: for a base path P the result is P, a separator, "SupportTools" and a trailing
        /// separator, so file or folder names can be appended directly.
        /// </summary>
        protected override string GetTargetPath(ConnectionManagerBase connection)
        {
            String tempTargetPath = base.GetTargetPath(connection);
            tempTargetPath += Path.DirectorySeparatorChar + ServerFolderName + Path.DirectorySeparatorChar;
            return tempTargetPath;
        }
    }
}
