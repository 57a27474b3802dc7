/*
 * Loads and holds the driver and software SoftPaq lists for one platform under one operating
 * system. PopulateProductData fetches both lists once from a Provider and wraps each entry in a
 * checkable UI object. The selected-list getters then read those check states back into plain
 * SoftPaq lists.
 */
using System.Collections.Generic;
using IXVEVO.Client.Catalog;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    public class ProductData
    {
        public OperatingSystem OSobject { get; set; }
        public List<SoftPaqUIobject> DriverList { get; set; }
        public List<SoftPaqUIobject> SoftwareList { get; set; }
        public bool IsLoaded { get; set; }
        public Platform PlatformObj { get; set; }

        public ProductData(Platform platform,OperatingSystem OS)
        {
            PlatformObj = platform;
            OSobject = OS;
            IsLoaded = false;
        }

        /// <summary>
        /// Populates respective product data (Drivers and Software) which can’t be filtered in bulk
        /// </summary>
        /// <param name="dataProvider"></param>
        public void PopulateProductData(Provider dataProvider)
        {
            // The flag makes repeat calls return without refetching, so user check states made
            // after the first load are kept.
            if (!IsLoaded)
            {
                #region WinPE
                // In the WinPE workflow, drivers are looked up by the platform and OS Name and
                // start checked. Other workflows use the ID and start unchecked, so the platform
                // key passed to the converter must match the one used in the lookup.
                if (GlobalSettingsHelper.Workflow == OSDWorkflow.WinPE)
                {
                     List<string> platformIds = new List<string>() { PlatformObj.Name };
                     Dictionary<string, List<SoftpaqObject>> driverDict = dataProvider.GetDriverList(OSobject.Name, platformIds);
                     DriverList = ConvertSoftPaqToUIobject(driverDict, PlatformObj.Name,true);
                }
                else 
                #endregion WinPE
                #region OS-11
                {
                    List<string> platformIds = new List<string>() { PlatformObj.ID };
                    Dictionary<string, List<SoftpaqObject>> driverDict = dataProvider.GetDriverList(OSobject.ID, platformIds);
                    DriverList = ConvertSoftPaqToUIobject(driverDict, PlatformObj.ID);
                }
                #endregion OS-11

                // Software is always looked up by ID, whatever the workflow, with the workflow
                // passed to the provider.
                List<string> softwarePlatformIds = new List<string>() { PlatformObj.ID };
                Dictionary<string, List<SoftpaqObject>> softwareDict = dataProvider.GetSoftwareList(OSobject.ID, softwarePlatformIds, GlobalSettingsHelper.Workflow);
                SoftwareList = ConvertSoftPaqToUIobject(softwareDict,PlatformObj.ID);
            }
            IsLoaded = true;
        }

        /// <summary>
        /// Returns only the entries stored under the given platform key. A null dictionary or a
        /// missing key gives an empty list. For example, {"A": [p1 with IsLatest 0, p2 with
        /// IsLatest 1]} with platform "A" gives one UI object, for p1.
        /// </summary>
        private List<SoftPaqUIobject> ConvertSoftPaqToUIobject(Dictionary<string, List<SoftpaqObject>> driverDict, string platform,bool isChecked=false)
        {
            List<SoftpaqObject> paqlist = new List<SoftpaqObject>();
            List<SoftPaqUIobject> listUIobject = new List<SoftPaqUIobject>();
            if (driverDict != null && driverDict.ContainsKey(platform))
            {
                paqlist = driverDict[platform];
            }
            foreach (SoftpaqObject paq in paqlist)
            {
                if (paq.IsLatest == 0)
                {
                    listUIobject.Add(new SoftPaqUIobject(paq, isChecked));
                }
            }
            return listUIobject;
        }

        public List<SoftPaqUIobject> GetDriverList()
        {
            return DriverList;
        }

        public List<SoftPaqUIobject> GetSoftwareList()
        {
            return SoftwareList;
        }

        public List<SoftpaqObject> GetSelectedDriverList()
        {
            List<SoftpaqObject> driverList = new List<SoftpaqObject>();
            // DriverList is null until PopulateProductData has run, so this loop needs it called
            // first. The same holds for SoftwareList below.
            foreach (SoftPaqUIobject b in DriverList)
            {
                if (b.IsChecked)
                {
                    driverList.Add(b.SoftPaqObject);
                }
            }
            return driverList;
        }

        public List<SoftpaqObject> GetSelectedSoftwareList()
        {
            List<SoftpaqObject> softwareList = new List<SoftpaqObject>();
            foreach (SoftPaqUIobject b in SoftwareList)
            {
                if (b.IsChecked)
                {
                    softwareList.Add(b.SoftPaqObject);
                }
            }
            return softwareList;
        }
    }
}
