using System.Collections.Generic;
using IXVEVO.Client.Catalog;
using IXVEVO.Client.Common;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// Everything the wizard's pages collected, handed to the workers. DriverConfigs[i] and
    /// SoftwareConfigs[i] belong to the same platform.
    /// </summary>
    public class ImportSettings
    {
        public List<DriverConfig> DriverConfigs = new List<DriverConfig>();
        public List<SoftwareConfig> SoftwareConfigs = new List<SoftwareConfig>();
        public SettingsPageSetting SettingsPage;
        public TaskSequenceArgument taskSequenceArgument;
        public OperatingSystem OperatingSystemObj;
    }

    /// <summary>
    /// The driver package to make for one platform.
    /// </summary>
    public class DriverConfig
    {
        public Platform platform;
        public List<SoftpaqObject> DriverList = new List<SoftpaqObject>();
        public bool DoCreateDriverpaq;
        public DownloadImportStatus DriverImportStatus = DownloadImportStatus.Pending;
        public string DriverPackageName;
        public string DriverPackageVersion;
        public string DriverPackageDescription;
        public bool UseSPInfoAsLoc;
        public bool UseSPNumAsCategory;
        public bool WillBeOverwritten;
    }

    /// <summary>
    /// The software package to make for one platform.
    /// </summary>
    public class SoftwareConfig
    {
        public Platform platform;
        public List<SoftpaqObject> SoftwareList = new List<SoftpaqObject>();
        public bool DoCreateSoftpaq;
        public DownloadImportStatus SoftwareImportStatus = DownloadImportStatus.Pending;
        public string SoftwarePackageName;
        public string SoftwarePackageVersion;
        public string SoftwarePackageDescription;
        public bool WillBeOverwritten;
    }
}
