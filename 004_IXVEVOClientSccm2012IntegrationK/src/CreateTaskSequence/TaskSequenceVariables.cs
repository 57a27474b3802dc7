/*
 * Holds task sequence variable references as static strings, kept as unexpanded percent-wrapped
 * names.
 */
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Xml.Serialization;

namespace IXVEVO.Client.Sccm2012.IntegrationKit.CreateTaskSequence
{
    class TaskSequenceVariables
    {
        public TaskSequenceVariables()
        {
        }
        public static string SMSTSMDataPath = @"%_SMSTSMDataPath%";
        public static string OSDTargetSystemDrive = @"%OSDTargetSystemDrive%";
        /// <summary>
        /// Joins a log-folder variable reference with a fixed file name.
        /// </summary>
        public static string DISMLogPath = @"%_SMSTSLogPath%\dism.log";

    }
}
