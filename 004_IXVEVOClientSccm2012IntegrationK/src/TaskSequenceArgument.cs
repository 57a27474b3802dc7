using System.Collections.Generic;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// The task-sequence choice of the settings page and the packages the workers made for it.
    /// </summary>
    public class TaskSequenceArgument
    {
        public TaskSequenceMode Mode;
        public string TaskSequenceName;
        public string TaskSequenceID;
        public string TaskSequenceDescription;
        public string Category;
        public List<SoftwarePackInput> DriverAsSoftwarePackIDList = new List<SoftwarePackInput>();
        public List<DriverStepInput> DriverPackIDList = new List<DriverStepInput>();
        public List<SoftwarePackInput> SoftwarePackIDList = new List<SoftwarePackInput>();
        public bool IsDownloadAndImportWorkflow;
    }

    /// <summary>
    /// A package step of the task sequence: the package, its programs and the platforms
    /// (baseboard ids) it applies to.
    /// </summary>
    public class SoftwarePackInput
    {
        public string StepName;
        public string SoftwarePackID;
        public string Description;
        public List<string> SelectedPlatforms = new List<string>();
        public List<string> Programs;
    }

    /// <summary>
    /// A driver-package step of the task sequence and the platforms (baseboard ids) it applies to.
    /// </summary>
    public class DriverStepInput
    {
        public string StepName;
        public string DriverPackID;
        public string Description;
        public List<string> SelectedPlatforms = new List<string>();
    }
}
