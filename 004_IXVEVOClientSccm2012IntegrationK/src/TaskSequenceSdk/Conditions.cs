using System.Collections.Generic;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;

namespace IXVEVO.SCCM.SDK.TaskSequence.Conditions
{
    /// <summary>
    /// The "If" of a step's Options: its operands joined by OperatorType ("and", "or", "not").
    /// GetExpression gives the step condition (SMS_TaskSequence_Condition) holding that operator,
    /// ready for the step's Condition.
    /// </summary>
    public class IfConditionExpression
    {
        private WqlConnectionManager connection;

        public IfConditionExpression(WqlConnectionManager connection)
        {
            this.connection = connection;
        }

        public string OperatorType { get; set; }
        public List<IResultObject> Operands { get; set; }

        public IResultObject GetExpression()
        {
            IResultObject conditionOperator = connection.CreateEmbeddedObjectInstance("SMS_TaskSequence_ConditionOperator");
            conditionOperator["OperatorType"].StringValue = OperatorType;
            conditionOperator.SetArrayItems("Operands", Operands);
            IResultObject condition = connection.CreateEmbeddedObjectInstance("SMS_TaskSequence_Condition");
            condition.SetArrayItems("Operands", new List<IResultObject> { conditionOperator });
            return condition;
        }
    }

    /// <summary>
    /// True when the folder Path exists on the computer (SMS_TaskSequence_FolderConditionExpression).
    /// </summary>
    public class FolderConditionExpression
    {
        private WqlConnectionManager connection;

        public FolderConditionExpression(WqlConnectionManager connection)
        {
            this.connection = connection;
        }

        public string Path { get; set; }

        public IResultObject GetExpression()
        {
            IResultObject expression = connection.CreateEmbeddedObjectInstance("SMS_TaskSequence_FolderConditionExpression");
            expression["Path"].StringValue = Path;
            return expression;
        }
    }
}
