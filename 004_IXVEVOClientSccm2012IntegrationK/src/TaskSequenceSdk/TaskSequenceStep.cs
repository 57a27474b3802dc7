using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;

namespace IXVEVO.SCCM.SDK.TaskSequence
{
    /// <summary>
    /// A step or group of a task sequence. GetStep builds the site's embedded object of the step's
    /// class (SMS_TaskSequence_*) with the common step properties and those of the step itself.
    /// </summary>
    public abstract class TaskSequenceStep
    {
        protected WqlConnectionManager connection;
        private string stepClass;

        protected TaskSequenceStep(WqlConnectionManager connection, string stepClass)
        {
            this.connection = connection;
            this.stepClass = stepClass;
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public bool ContinueOnError { get; set; }
        // Steps run unless switched off, as in the task sequence editor.
        public bool Enabled { get; set; } = true;
        public IResultObject Condition { get; set; }

        public IResultObject GetStep()
        {
            IResultObject step = connection.CreateEmbeddedObjectInstance(stepClass);
            step["Name"].StringValue = Name;
            step["Description"].StringValue = Description;
            step["ContinueOnError"].BooleanValue = ContinueOnError;
            step["Enabled"].BooleanValue = Enabled;
            if (Condition != null)
            {
                step.SetSingleItem("Condition", Condition);
            }
            SetStepProperties(step);
            return step;
        }

        /// <summary>
        /// Sets the properties of the step's own class.
        /// </summary>
        protected abstract void SetStepProperties(IResultObject step);
    }
}
