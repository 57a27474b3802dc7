using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;

namespace IXVEVO.SCCM.SDK.TaskSequence.SoftwareSteps
{
    /// <summary>
    /// Installs one program of a package (SMS_TaskSequence_InstallSoftwareAction).
    /// </summary>
    public class InstallPackage : TaskSequenceStep
    {
        public InstallPackage(WqlConnectionManager connection) : base(connection, "SMS_TaskSequence_InstallSoftwareAction")
        {
        }

        public string PackageID { get; set; }
        public string ProgramName { get; set; }

        protected override void SetStepProperties(IResultObject step)
        {
            step["PackageID"].StringValue = PackageID;
            step["ProgramName"].StringValue = ProgramName;
        }
    }

    /// <summary>
    /// Downloads the content of packages (SMS_TaskSequence_DownloadPackageContentAction).
    /// DownloadPackages is a comma-separated list of package IDs; DestinationLocationType is
    /// "TSCache", "CCMCache" or "Custom" (then DestinationCustomPath is the folder).
    /// </summary>
    public class DownloadPackageContent : TaskSequenceStep
    {
        public DownloadPackageContent(WqlConnectionManager connection) : base(connection, "SMS_TaskSequence_DownloadPackageContentAction")
        {
        }

        public bool ContinueDownloadOnError { get; set; }
        public string DestinationLocationType { get; set; }
        public string DestinationCustomPath { get; set; }
        public string DownloadPackages { get; set; }

        protected override void SetStepProperties(IResultObject step)
        {
            step["ContinueDownloadOnError"].BooleanValue = ContinueDownloadOnError;
            step["DestinationLocationType"].StringValue = DestinationLocationType;
            step["DestinationCustomPath"].StringValue = DestinationCustomPath;
            step["DownloadPackages"].StringValue = DownloadPackages;
        }
    }
}
