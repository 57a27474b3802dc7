/*
 * Defines the SCCM package for the BIOS configuration utility. It supplies the base SccmPackage
 * logic with an expected package name, a server folder nested under the hardware-config folder,
 * and a flag marking it as a deployment package. Two static entry points run install and
 * uninstall. Each builds a package, opens a connection to the named server, calls the base install
 * or uninstall, and turns the result into an integer code or an exception. The target-path
 * override joins the base path and the server folder, so config-file paths resolve inside that
 * folder.
 */
using System;
using System.IO;

using IXVEVO.Client.SccmCommon;


namespace IXVEVO.Client.Sccm2012.IntegrationKit.Package
{	
    public class BCUPackage : SccmPackage
    {
        public	BCUPackage(string localSourcePath) : base(localSourcePath)
		{
        }

        public override string ExpectedPackageName {
			get {
				return KitSccmData.BIOSConfigPackageName;
			}
		}

        public override string ServerFolderName
        {
            get
            {
                // Joins the two folder names with the platform separator, giving for example
                // HWConfigFolder\BCUFolder on Windows.
                return KitSccmData.HWConfigFolder + Path.DirectorySeparatorChar + KitSccmData.BCUFolder;
            }
        }

        public override bool IsDeploymentPackage
        {
            get
            {
                return true;
            }
        }

        public static int InstallFromInstallShield(string sourcePath, string serverName)
		{
			KitRegistryInfo kitRegInfo = new KitRegistryInfo();
            
            string installLogName = Environment.GetEnvironmentVariable("TEMP") + Path.DirectorySeparatorChar + "HPClientSCCM2012Kit-setup.log";

			Serilog.Log.Information("InstallFromInstallShield (BCU) starting.");

			BCUPackage bcuPackage = new BCUPackage(sourcePath);
            // CVA data must load before any server connection is attempted. On failure a bare
            // Exception with no message is thrown, so the log line is the only detail a caller
            // gets.
            if (!bcuPackage.LoadCVAData())
            {
				Serilog.Log.Information("Error - missing or bad CVA or cfg file. Source files are possibly corrupt.");

				throw new Exception();
            }

            Serilog.Log.Information("Server Name:" + serverName);

			Microsoft.ConfigurationManagement.ManagementProvider.ConnectionManagerBase connection = bcuPackage.GetConnection(serverName);
            
            if (null == connection)
            {
                Serilog.Log.Information("Unable to get connection from server " + serverName);
                throw new Exception();
            }
                                    
            PackageActionResult result = bcuPackage.InstallPackage(connection, true);

            // Only PackageActionFailure throws. Success, SameVersion and NewerVersionInstalled all
            // return 1, so the return value cannot tell an install from a skipped one. Any other
            // result value falls through to the success logging and also returns 1.
            switch (result)
            {
                case PackageActionResult.PackageActionFailure:
					Serilog.Log.Information("Error encountered while trying to install BCU package.");
					// The connection is closed before the exception leaves the method.
					connection.Close();
                    throw new Exception();
                    
                case PackageActionResult.PackageActionSuccess:
					Serilog.Log.Information("BCU Package installed.");
                    break;

                case PackageActionResult.SameVersion:
					Serilog.Log.Information("Currently installed BCU package is the same version; did not install.");
                    return 1;
                    
                case PackageActionResult.NewerVersionInstalled:
					Serilog.Log.Information("Currently installed BCU package is a newer version; did not install.");
                    return 1;
            }
                        
			Serilog.Log.Information("Package installed.");

			Serilog.Log.Information("Success installing from InstallShield.");

			return 1;
		}


        /// <summary>
        ///     Uninstall the BIOS Configuration Utility package from InstallShield
        /// </summary>
        public static int UninstallFromInstallShield(string serverName)
		{		
			KitRegistryInfo kitRegInfo = new KitRegistryInfo();
        
            string installLogName = Environment.GetEnvironmentVariable("TEMP") + Path.DirectorySeparatorChar + "HPClientSCCM2012Kit-setup.log";

			Serilog.Log.Information("UninstallBCUFromInstallShield starting.");

			BCUPackage bcuPackage = new BCUPackage(installLogName);
            // Uninstall sets only the package name rather than loading CVA data, so it does not
            // read the CVA or cfg files that install requires.
            bcuPackage.SetPackageName();

            Serilog.Log.Information("Server Name:" + serverName);

			Microsoft.ConfigurationManagement.ManagementProvider.ConnectionManagerBase connection = bcuPackage.GetConnection(serverName);

            if (null == connection)
            {
                Serilog.Log.Information("Unable to get connection to SCCM server.");
                // Unlike install, uninstall reports problems through return codes instead of
                // exceptions: 3 for no connection, 2 for a failed uninstall, 1 otherwise.
                return 3;
            }

            PackageActionResult result = bcuPackage.UninstallPackage(connection, false);

			switch (result)
            {
                case PackageActionResult.PackageActionFailure:
					Serilog.Log.Error("Error encountered while trying to uninstall BCU package.");
					connection.Close();					
					return 2;
                    
                case PackageActionResult.PackageActionSuccess:
					Serilog.Log.Information("BCU Package succesfully uninstalled.");
					break;

                // A partial source-file cleanup still counts as success and returns 1.
                case PackageActionResult.PackageSourceDeleteFail:
					Serilog.Log.Information("BCU package object removed, but some source files may be remaining.");
					break;

                // A missing package is treated as success and returns 1.
                case PackageActionResult.PackageNotFound:
					Serilog.Log.Information("BCU package not found; will try to remove MOF if present.");
					break;
            }
			
            return 1;           
		}

        /// <summary>
        ///     Get path for configuration files
        /// </summary>
        /// <returns>Configuration file folder name</returns>
        public string GetConfigurationFilesFolder(Microsoft.ConfigurationManagement.ManagementProvider.ConnectionManagerBase connection)
        {
            // GetTargetPath already ends with a separator, so this yields a Config subfolder, for
            // example base\HWConfigFolder\BCUFolder\Config.
            return GetTargetPath(connection) + "Config";
        }
        
		/// <summary>
        /// Build list of folders to leave on the system when a rollback/uninstall is done.
        /// </summary>
		protected override void InitializeDoNotRemoveDirList()
        {
            doNotRemoveDirList.Add("config");
        }

        protected override string GetTargetPath(Microsoft.ConfigurationManagement.ManagementProvider.ConnectionManagerBase connection)
        {
            // The trailing separator lets callers append a folder name directly, as
            // GetConfigurationFilesFolder does with "Config".
            return base.GetTargetPath(connection) + Path.DirectorySeparatorChar + ServerFolderName + Path.DirectorySeparatorChar;
        }
    }
}
