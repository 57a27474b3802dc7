using System;
using System.Collections.Generic;
using Microsoft.ConfigurationManagement.ManagementProvider;

namespace IXVEVO.SCCM.SDK.TaskSequence
{
    /// <summary>
    /// Reads the sequence of a task sequence package of the site (GetSequence) once, when it is
    /// made, and builds changed step lists from it. Saving is the caller's (SetSequence).
    /// </summary>
    public class TaskSequenceEditor
    {
        private List<IResultObject> steps;

        public TaskSequenceEditor(ConnectionManagerBase connection, IResultObject taskSequencePackage)
        {
            Dictionary<string, object> inParams = new Dictionary<string, object>();
            inParams.Add("TaskSequencePackage", taskSequencePackage);
            IResultObject taskSequence = connection.ExecuteMethod("SMS_TaskSequencePackage", "GetSequence", inParams).GetSingleItem("TaskSequence");
            steps = taskSequence.GetArrayItems("Steps");
        }

        /// <summary>
        /// The top-level steps and groups of the sequence.
        /// </summary>
        public List<IResultObject> TaskSequenceSteps
        {
            get { return steps; }
        }

        /// <summary>
        /// Whether a step of the class with the name is anywhere in the sequence, inside groups too.
        /// </summary>
        public bool IsGroupWithFilterExist(string stepClass, string name)
        {
            return Exists(steps, stepClass, name);
        }

        /// <summary>
        /// Returns the top-level step list with the new steps added. A step of the same class and
        /// name as a new step (added by an earlier run) is replaced by the new one where it stands,
        /// further copies removed; the other new steps go before or after the first step of
        /// stepClass, searched depth first, or at the end when there is none. The sequence's own
        /// steps are kept.
        /// </summary>
        public List<IResultObject> AddStepInExistingList(List<IResultObject> newSteps, string stepClass, bool addBefore)
        {
            List<IResultObject> unplaced = new List<IResultObject>(newSteps);
            List<IResultObject> result = Replace(steps, newSteps, unplaced);
            if (unplaced.Count > 0 && !Insert(result, unplaced, stepClass, addBefore))
            {
                result.AddRange(unplaced);
            }
            return result;
        }

        private static bool IsGroup(IResultObject step)
        {
            return step.ObjectClass == "SMS_TaskSequence_Group";
        }

        private static bool IsStep(IResultObject step, string stepClass, string name)
        {
            return step.ObjectClass == stepClass && string.Equals(step["Name"].StringValue, name, StringComparison.OrdinalIgnoreCase);
        }

        private static bool Exists(List<IResultObject> list, string stepClass, string name)
        {
            foreach (IResultObject step in list)
            {
                if (IsStep(step, stepClass, name) || (IsGroup(step) && Exists(step.GetArrayItems("Steps"), stepClass, name)))
                {
                    return true;
                }
            }
            return false;
        }

        private static List<IResultObject> Replace(List<IResultObject> list, List<IResultObject> newSteps, List<IResultObject> unplaced)
        {
            List<IResultObject> result = new List<IResultObject>();
            foreach (IResultObject step in list)
            {
                IResultObject newStep = newSteps.Find(n => IsStep(step, n.ObjectClass, n["Name"].StringValue));
                if (newStep == null)
                {
                    if (IsGroup(step))
                    {
                        step.SetArrayItems("Steps", Replace(step.GetArrayItems("Steps"), newSteps, unplaced));
                    }
                    result.Add(step);
                }
                else if (unplaced.Remove(newStep))
                {
                    result.Add(newStep);
                }
            }
            return result;
        }

        private static bool Insert(List<IResultObject> list, List<IResultObject> newSteps, string stepClass, bool addBefore)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].ObjectClass == stepClass)
                {
                    list.InsertRange(addBefore ? i : i + 1, newSteps);
                    return true;
                }
                if (IsGroup(list[i]))
                {
                    List<IResultObject> groupSteps = list[i].GetArrayItems("Steps");
                    if (Insert(groupSteps, newSteps, stepClass, addBefore))
                    {
                        list[i].SetArrayItems("Steps", groupSteps);
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
