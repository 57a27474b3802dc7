/*
 * Holds the settings for one softpaq batch step as plain settable properties with no checks; each
 * list and the table start out null until assigned.
 */
using System.Collections.Generic;
using System.Collections;
namespace IXVEVO.Client.Common
{
    public class BatchFileArgs
    {
        public string SoftpaqName { get; set; }
        public string SilentInstallCommand { get; set; }
        public string SoftpaqPath { get; set; }
        public List<string> SoftpaqReturnCodes { get; set; }
        public List<string> SoftpaqDependencies { get; set; }
        /// <summary>
        /// Set separately from SoftpaqReturnCodes; this class does not keep the two in step.
        /// </summary>
        public System.Collections.Hashtable ReturnCodesTable { get; set; }
    }
}
