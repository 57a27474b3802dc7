using System;
using System.Collections.Generic;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// Holds the values a wizard page keeps between visits. Every page setting starts with
    /// ImportOptn on.
    /// </summary>
    public class PageSetting
    {
        //all the properties need to be described here, with default value or not set at all.

        public bool ImportOptn { get; set; }
        public string Name { get; set; }
        public string Comment { get; set; }
        public string Version { get; set; }
        public bool SellectAll { get; set; }


        public PageSetting()
        {
            ImportOptn = true;
        }
    }


    public class DriverPageSetting : PageSetting
    {
        //all the properties need to be described here, with default value or not set at all.
        public bool UseSoftpaqNumber { get; set; }
        public bool UseDriverCat { get; set; }
        public bool ShowlatestSoftPaq { get; set; }

        /// <summary>
        /// Driver pages start with everything selected.
        /// </summary>
        public DriverPageSetting()
        {
            UseSoftpaqNumber = true;
            UseDriverCat = true;
            SellectAll = true;
        }
    }


    public class SoftwarePageSetting : PageSetting
    {
        public int RequiredCount { get; set; }
        public int BiosCount { get; set; }
        public bool RequiredSoft { get; set; }
        public bool BIOS { get; set; }  

        public List<SoftPaqUIobject> BiosFirmList { get; set; } = new List<SoftPaqUIobject>();
        public List<SoftPaqUIobject> RequiredList { get; set; } = new List<SoftPaqUIobject>();

        /// <summary>
        /// Software pages start with nothing selected, but the required-software and BIOS groups
        /// are switched on.
        /// </summary>
        public SoftwarePageSetting()
        {
            RequiredSoft = true;
            BIOS = true;
            SellectAll = false;
        }
    }
}
