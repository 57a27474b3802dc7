using IXVEVO.Client.CommonControls;
using IXVEVO.Client.SccmCommon;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Serilog;
using System;
using System.Diagnostics;
using System.IO;

namespace IXVEVO.Client.Sccm2012.IntegrationKit.Package
{
    /// <summary>
    /// Metadata and instance methods to install/update/uninstall the Support Tools package.
    /// </summary>
    public class SupportToolsPackage :
        SccmPackage
    {
        /// <summary>
        /// Create a new instance of this class.
        /// </summary>
        public SupportToolsPackage(string localSourcePath) :
             base(localSourcePath)
        {
        }

        /// <see cref="SccmPackage.ExpectedPackageName"/>
        public override string ExpectedPackageName
        {
            get
            {
                {
                    return KitSccmData.SupportToolsPackageName;
                }
            }
        }

        /// <see cref="SccmPackage.ServerFolderName"/>
        public override string ServerFolderName
        {
            get
            {
                return "SupportTools";
            }
        }

        /// <see cref="SccmPackage.IsDeploymentPackage"/>
        public override bool IsDeploymentPackage
        {
            get
            {
                // this is a deployment package - it will be advertised to device collections.
                return true;
            }
        }

        /// <summary>
        /// Support tools-specific install function called from InstallShield (client install).
        /// </summary>
        /// <param name="sourcePath">Where to look for package source.</param>
        /// <param name="serverName">Server name received from server.</param>
        /// <returns> Returns 0 for success, or a non-zero value for errors</returns>
        public static int InstallFromInstallShield(string sourcePath, string serverName)
        {
            const int SUCCESS_EXIT_CODE = 0;
            const int SUCCESS_ALREADY_INSTALLED = 1;
            // Setup exit codes: 0 means package and MOF installed, 1 means an equal or newer
            // package is already there, and 3 means the MOF step failed.
            const int MOF_ERROR_EXIT_CODE = 3;  // MOF install error
            KitRegistryInfo reg = new KitRegistryInfo();
            string logPath = string.Empty;

            // init logfile to collect debug messages
            logPath = Environment.GetEnvironmentVariable("TEMP") + $"{Path.DirectorySeparatorChar}HPClientSCCM2012Kit-setup.log";
            // The log level is Debug when the registry debug flag is set, otherwise Information.
            // Every later Log call writes to this file.
            IXVEVO.Logging.Serilog.LogInit.CreateLogger(new System.Collections.Specialized.NameValueCollection { { "logging:filePath", logPath }, { "logging:destination", "Files" }, { "logging:level", reg.GetDebugLogValueBool() ? "Debug" : "Information" } });

            Log.Information("InstallFromInstallShield (SupportTools) starting.");

            // create the package object using the source files where InstallShield installation ran
            SupportToolsPackage stPackage = new SupportToolsPackage(sourcePath);

            // load the prerequisite files - if this fails, the package could be corrupt
            if (!stPackage.LoadCVAData())
            {
                Log.Information("Error - missing or bad CVA or cfg file. Source files are possibly corrupt.");
                throw new Exception();

            }

            Log.Information("Server Name:" + serverName);

            // get a ConnectionManager object for our management point
            ConnectionManagerBase cm = stPackage.GetConnection(serverName);

            // if we couldn't connect record an error and abort
            if (cm == null)
            {
                Log.Information("Unable to get connection from server " + serverName);
                throw new Exception();

            }

            // install the package - using the flag to ignore the version on the server
            switch (stPackage.InstallPackage(cm, true))
            {
                // Failure is reported by throwing, not by an exit code, like the CVA and
                // connection checks above. The connection is closed first because the throw skips
                // the later Close.
                case PackageActionResult.PackageActionFailure:
                    Log.Information("Error encountered while trying to install Support Tools package.");
                    cm.Close();
                    throw new Exception();

                case PackageActionResult.PackageActionSuccess:
                    Log.Information("Support Tools Package installed.");
                    break;

                case PackageActionResult.SameVersion:
                    Log.Information("Currently installed Support Tools package is the same version; did not install.");
                    // Same or newer version on the server returns 1 at once, so the reboot-action
                    // MOF is not registered on this path.
                    return SUCCESS_ALREADY_INSTALLED;

                case PackageActionResult.NewerVersionInstalled:
                    Log.Information("Currently installed Support Tools package is a newer version; did not install.");
                    return SUCCESS_ALREADY_INSTALLED;
            }

            // install the custom reboot action
            Log.Information("Support Tools Package installed. Registering MOF file for IXVEVO Client Reboot Task.");

            // Read the site code while the connection is still open. It is the only server value
            // the MOF step needs, so the connection is closed right after.
            string SmsSiteCodeForMofInstall = (string)cm.NamedValueDictionary["ConnectedSiteCode"];
            cm.Close();
            string mofPath = new KitRegistryInfo().GetInstallationDirectory() + Path.DirectorySeparatorChar + KitSccmData.CustomRebootActionMOF;
            Log.Information("Install mof file " + mofPath);
            var mofResult = 0;
            string exMessage = string.Empty;
            try
            {
                mofResult = InstallMOF(mofPath, SmsSiteCodeForMofInstall);
            }
            catch (Exception ex)
            {
                // -1 marks a thrown exception. If InstallMOF itself returns -1, exMessage stays
                // empty and the plain return-code message is logged instead.
                mofResult = -1;
                exMessage = ex.ToString();
            }
            if (mofResult != 0)
            {
                if(mofResult == -1 && !string.IsNullOrEmpty(exMessage))
                {
                    Log.Error($"Exception thrown while trying to install mof.\n {exMessage}");
                }
                else
                    Log.Error($"Error while installing mof file. Return code {mofResult}");

                return MOF_ERROR_EXIT_CODE;
            }
            Log.Information("Success installing from InstallShield.");
            return SUCCESS_EXIT_CODE;
        }

        /// <summary>
        /// Platform uninstall function called from InstallShield (client uninstall).
        /// </summary>
        /// <param name="serverName">Server name received from server-side code.</param>
        /// <returns>Returns 1 for success, or another value for errors</returns>
        public static int UninstallFromInstallShield(string serverName)
        {
            // Uninstall reports success as 1, not 0 as the install path does.
            const int SUCCESS_ALREADY_GONE = 1;
            const int SCCM_ERROR_EXIT_CODE = 2; // known SCCM problem
            const int MOF_ERROR_EXIT_CODE = 3;  // MOF uninstall error

            new KitRegistryInfo();
            string logPath = string.Empty;
            string mofPath = string.Empty;

            // path of the setup log file
            logPath = Environment.GetEnvironmentVariable("TEMP") + $"{Path.DirectorySeparatorChar}HPClientSCCM2012Kit-setup.log";

            Log.Information("UninstallFromInstallShield (SupportTools) starting.");

            // create the package object - does not need source files,
            // just needs to attach to compare by name
            SupportToolsPackage stPackage = new SupportToolsPackage(logPath);

            // ensure package name set
            stPackage.SetPackageName();

            Log.Information("Server Name:" + serverName);

            // get a ConnectionManager object for our management point
            ConnectionManagerBase cm = stPackage.GetConnection(serverName);

            // if we couldn't connect record an error and abort
            if (cm == null)
            {
                Log.Error("Unable to get connection to server.");
                return MOF_ERROR_EXIT_CODE;
            }

            // uninstall the package
            switch (stPackage.UninstallPackage(cm, true))
            {
                case PackageActionResult.PackageActionFailure:
                    Log.Information("Error encountered while trying to uninstall Support Tools package.");
                    cm.Close();
                    return SCCM_ERROR_EXIT_CODE;

                case PackageActionResult.PackageActionSuccess:
                    Log.Information("Support Tools Package succesfully uninstalled.");
                    break;

                // Leftover source files are only logged; the MOF step still runs and the result
                // can still be success.
                case PackageActionResult.PackageSourceDeleteFail:
                    Log.Information("Support Tools package object removed, but some source files may be remaining.");
                    break;

                // A missing package still counts as removable, so the MOF is unregistered even
                // when the package is already gone.
                case PackageActionResult.PackageNotFound:
                    Log.Information("Support Tools package not found; will try to remove MOF if present.");
                    break;
            }

            // Uninstall the custom reboot action
            mofPath = new KitRegistryInfo().GetInstallationDirectory() + Path.DirectorySeparatorChar + KitSccmData.CustomRebootActionMOF;
            Log.Information("MOF file location:" + mofPath);

            // Read the site code before closing the connection. UninstallMOF runs only after
            // Close.
            string SmsSiteCodeForMofInstall = (string)cm.NamedValueDictionary["ConnectedSiteCode"];

            cm.Close();
            var mofResult = stPackage.UninstallMOF(mofPath, SmsSiteCodeForMofInstall);
            // Any non-zero MOF result becomes 3, even after the package itself was removed.
            if (mofResult != 0)
            {
                Log.Error($"Error while uninstalling mof file. Return code {mofResult}");
                return MOF_ERROR_EXIT_CODE;
            }
            return SUCCESS_ALREADY_GONE;
        }

        /// <see cref="SccmPackage.GetTargetPath"/>
        /// 
        protected override string GetTargetPath(ConnectionManagerBase connection)
        {
            string directory = base.GetTargetPath(connection);
            // This always ends with a separator. For example, a base of "\\srv\share" becomes
            // "\\srv\share\SupportTools\".
            return (directory + Path.DirectorySeparatorChar + ServerFolderName + Path.DirectorySeparatorChar).ToString();
        }
    }
}
