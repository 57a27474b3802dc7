/*
 * Defines the driver-package step of a task sequence. The base class's GetStep creates the
 * embedded object, sets the common properties, then calls SetStepProperties here to add the
 * package ID.
 */
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;

namespace IXVEVO.SCCM.SDK.TaskSequence.DriversSteps
{
    /// <summary>
    /// Applies the drivers of a driver package (SMS_TaskSequence_ApplyDriverPackageAction).
    /// </summary>
    public class ApplyDriverPackage : TaskSequenceStep
    {
        public ApplyDriverPackage(WqlConnectionManager connection) : base(connection, "SMS_TaskSequence_ApplyDriverPackageAction")
        {
        }

        public string DriverPackageID { get; set; }

        protected override void SetStepProperties(IResultObject step)
        {
            // Runs last in GetStep, after Name, Description, ContinueOnError, Enabled and any
            // Condition are set.
            step["DriverPackageID"].StringValue = DriverPackageID;
        }
    }
}
