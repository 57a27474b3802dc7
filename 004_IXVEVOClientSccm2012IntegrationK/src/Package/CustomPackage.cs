using System.Collections.Generic;
using System.IO;
using IXVEVO.Client.SccmCommon;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Serilog;
using static IXVEVO.Client.SccmCommon.SccmOperations;

namespace IXVEVO.Client.Sccm2012.IntegrationKit.Package
{
    /// <summary>
    /// Result of CustomPackage.InstallPackage; Success is 0.
    /// </summary>
    public enum InstallStatus
    {
        Success = 0,
        Failed
    }

    /// <summary>
    /// A package the wizard makes on the site from a folder it has filled (SMS_Package whose
    /// source is that folder), with one program per given command file, filed in the console
    /// folder FolderLocation.
    /// </summary>
    public class CustomPackage
    {
        private readonly string localSourcePath;
        private readonly List<KeyValuePair<string, string>> programFiles;

        public CustomPackage(string localSourcePath) : this(localSourcePath, null)
        {
        }

        /// <param name="programFiles">(program name, command file) pairs; null for none.</param>
        public CustomPackage(string localSourcePath, List<KeyValuePair<string, string>> programFiles)
        {
            this.localSourcePath = localSourcePath;
            this.programFiles = programFiles ?? new List<KeyValuePair<string, string>>();
        }

        public string Name { get; set; }
        public string Version { get; set; }
        public string Description { get; set; }
        public string FolderLocation { get; set; }
        public string PackageID { get; private set; }

        /// <summary>
        /// Creates the package, or updates the site's package of the same name and version
        /// (forceInstall is not needed for that), and its programs; Failed when the site refuses one.
        /// </summary>
        public InstallStatus InstallPackage(ConnectionManagerBase connection, bool forceInstall)
        {
            IResultObject package = ImportDriverPackCommon.GetExistingSoftwarePack(Name, Version, connection);
            if (package == null)
            {
                package = connection.CreateInstance("SMS_Package");
            }
            package["Name"].StringValue = Name;
            package["Version"].StringValue = Version ?? string.Empty;
            package["Description"].StringValue = Description ?? string.Empty;
            package["PkgSourceFlag"].IntegerValue = 2;
            package["PkgSourcePath"].StringValue = localSourcePath;
            try
            {
                package.Put();
                package.Get();
                PackageID = package["PackageID"].StringValue;

                foreach (KeyValuePair<string, string> programFile in programFiles)
                {
                    IResultObject program = connection.CreateInstance("SMS_Program");
                    program["PackageID"].StringValue = PackageID;
                    program["ProgramName"].StringValue = programFile.Key;
                    program["CommandLine"].StringValue = Path.GetFileName(programFile.Value);
                    program.Put();
                }
            }
            catch (SmsException e)
            {
                Log.Error($"The site refused package {Name} {Version} or one of its programs: {e.Message}");
                return InstallStatus.Failed;
            }

            IResultObject folder;
            if (!string.IsNullOrEmpty(FolderLocation) && !AddObjectToFolder(connection, FolderLocation, PackageID, (int)ContainerItemType.Package, out folder))
            {
                Log.Information($"Warning, unable to place package {Name} ({PackageID}) in folder {FolderLocation}");
            }
            Log.Information($"Package {Name} {Version} ({PackageID}) made from {localSourcePath}.");
            return InstallStatus.Success;
        }
    }
}
