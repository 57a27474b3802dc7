namespace IXVEVO.Client.SccmCommon
{
    /// <summary>
    /// TaskSequenceConstants defines constants used by TaskSequence related classes.
    /// </summary>
    public class TaskSequenceConstants
    {
        #region COMMON

        /// <summary>
        /// XML format for step element.
        /// </summary>
        public static string TaskSequenceNodeNameForStep {
            // XML element names are case-sensitive, so this matches "step" elements but not
            // "Step".
            get { return "step"; }
        }

        /// <summary>
        /// The common part of multiple 'steps' subpaths.
        /// </summary>
        public static string XPathContains {
            // This is the XPath function name, and XPath function names are case-sensitive, so it
            // must stay lowercase.
            get { return "contains"; }
        }

        /// <summary>
        /// XML format for name attribute.
        /// </summary>
        public static string TaskSequenceNameAttribute {
            get { return "name"; }
        }

        /// <summary>
        /// Value of BitLocker on step element.
        /// </summary>
        public static string TaskSequenceBitLockerValue {
            // Compared as an exact value, so spelling and casing must match the definition.
            get { return "BitLocker"; }
        }

        #endregion

        #region STEP CONSTANTS

        /// <summary>
        /// Task sequence step name 'Apply Operating Sytem'.
        /// </summary>
        public static string TaskSequenceStepNameApplyOSInstall { 
            // This text is the start of the "Apply Operating System Image" name below, so a prefix
            // or substring match on it also matches that step.
            get { return "Apply Operating System";}
        }

        /// <summary>
        /// Task sequence step name 'Apply Operating Sytem Image'.
        /// </summary>
        public static string TaskSequenceStepNameApplyOSImage { 
            get { return "Apply Operating System Image";}
        }

        /// <summary>
        /// Template step that applies the storage driver pack (kept for Windows XP only).
        /// </summary>
        public static string TaskSequenceStepNameStorageDriverPackage {
            get { return "Apply Storage Driver pack"; }
        }

        /// <summary>
        /// XML format for group element.
        /// </summary>
        public static string TaskSequenceNodeNameForGroup {
            get { return "group"; }
        }

        /// <summary>
        /// Template group that holds the BIOS configuration steps.
        /// </summary>
        public static string TaskSequenceGroupNameForConfigureHardware {
            get { return "Configure Hardware"; }
        }

        #endregion
        #region STEP VARIABLE CONSTANTS
        /// <summary>
        /// Task sequence step variable 'UserPassword'.
        /// </summary>
        public static string TaskSequenceStepVariablePropertyUserPassword { 
            get { return "UserPassword"; }
        }

        #endregion
    }
}
