using System.Collections.Generic;
using Microsoft.ConfigurationManagement.ManagementProvider;

namespace IXVEVO.SCCM.SDK.TaskSequence
{
    /// <summary>
    /// A new task sequence package of the site.
    /// </summary>
    public class Package
    {
        private ConnectionManagerBase connection;

        public Package(ConnectionManagerBase connection)
        {
            this.connection = connection;
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }

        /// <summary>
        /// Saves a new SMS_TaskSequencePackage holding the task sequence (SetSequence creates it).
        /// setSequenceResult is SetSequence's result; its SavedTaskSequencePackagePath names the
        /// package made.
        /// </summary>
        public void CreatePackage(IResultObject taskSequence, out IResultObject setSequenceResult)
        {
            IResultObject package = connection.CreateInstance("SMS_TaskSequencePackage");
            package["Name"].StringValue = Name;
            package["Description"].StringValue = Description;
            package["Category"].StringValue = Category;
            Dictionary<string, object> inParams = new Dictionary<string, object>();
            inParams.Add("TaskSequence", taskSequence);
            inParams.Add("TaskSequencePackage", package);
            setSequenceResult = connection.ExecuteMethod("SMS_TaskSequencePackage", "SetSequence", inParams);
        }
    }
}
