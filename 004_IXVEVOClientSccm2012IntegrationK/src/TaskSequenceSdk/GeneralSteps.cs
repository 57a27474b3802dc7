using System.Collections.Generic;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;

namespace IXVEVO.SCCM.SDK.TaskSequence.GeneralSteps
{
    /// <summary>
    /// A group (SMS_TaskSequence_Group) holding the given steps in order.
    /// </summary>
    public class NewGroup : TaskSequenceStep
    {
        public NewGroup(WqlConnectionManager connection) : base(connection, "SMS_TaskSequence_Group")
        {
        }

        public List<IResultObject> Steps { get; set; } = new List<IResultObject>();

        protected override void SetStepProperties(IResultObject step)
        {
            step.SetArrayItems("Steps", Steps);
        }
    }

    /// <summary>
    /// Runs a command line (SMS_TaskSequence_RunCommandLineAction). SuccessCodes is the
    /// space-separated list of exit codes that count as success, e.g. "0 3010".
    /// </summary>
    public class RunCommandLine : TaskSequenceStep
    {
        public RunCommandLine(WqlConnectionManager connection) : base(connection, "SMS_TaskSequence_RunCommandLineAction")
        {
        }

        public string CommandLine { get; set; }
        public string SuccessCodes { get; set; }

        protected override void SetStepProperties(IResultObject step)
        {
            step["CommandLine"].StringValue = CommandLine;
            step["SuccessCodes"].StringValue = SuccessCodes;
        }
    }

    /// <summary>
    /// Restarts the computer (SMS_TaskSequence_RebootAction). Target "HD" restarts into the
    /// installed operating system, "WinPE" into the boot image.
    /// </summary>
    public class Reboot : TaskSequenceStep
    {
        public Reboot(WqlConnectionManager connection) : base(connection, "SMS_TaskSequence_RebootAction")
        {
        }

        public string Message { get; set; }
        public string Target { get; set; }

        protected override void SetStepProperties(IResultObject step)
        {
            step["Message"].StringValue = Message;
            step["Target"].StringValue = Target;
        }
    }
}
