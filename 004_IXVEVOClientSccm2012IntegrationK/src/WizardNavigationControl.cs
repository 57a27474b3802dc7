/*
 * Keeps an ordered list of wizard pages as (page kind, page settings) pairs, plus a cursor for
 * moving through them. The constructor puts a kind-0 entry with null settings first.
 * InitTabSettings then appends, for each selected item, a kind-1 driver entry (left out in the
 * DCDP workflow) and a kind-2 software entry, each holding fresh page settings and the item's
 * index, and ends the list with one kind-3 summary entry. The navigation methods throw
 * InvalidOperationException until InitTabSettings has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.Client.Catalog;
using IXVEVO.Client.Sccm2012.IntegrationKit;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    public class WizardNavigationControl
    {
        private List<Tuple<int, object>> NavigationPages;
        bool IsInitialised;
        /// <summary>
        /// Starts at 0, on the initial entry, and is moved only by next and previous.
        /// </summary>
        private int currentSettingIndex;
        OSDWorkflow workFlow;

        public WizardNavigationControl(OSDWorkflow workFlow)
        {
            NavigationPages = new List<Tuple<int, object>>();
            this.workFlow = workFlow;
            var initSetting = new Tuple<int, object>(0, null);
            NavigationPages.Add(initSetting);
        }

        //we dynamically pass arguments of each page here
        public void InitTabSettings(int SelectedItems)
        {

            // Example: two items outside DCDP give the kinds 0,1,2,1,2,3 (six entries); in DCDP
            // the same two items give 0,2,2,3.
            for (int i = 0; i < SelectedItems; i++)
            {
                if ((workFlow!= OSDWorkflow.DCDP))
                {
                    var driverContainer = new List<object>();
                    driverContainer.Add(new DriverPageSetting());
                    driverContainer.Add(i);
                    var driverSetting = new Tuple<int, object>(1, driverContainer);
                    NavigationPages.Add(driverSetting);
                }


                var softwareContainer = new List<object>();
                softwareContainer.Add(new SoftwarePageSetting());
                softwareContainer.Add(i);
                var softwareSetting = new Tuple<int, object>(2, softwareContainer);
                NavigationPages.Add(softwareSetting);


            }
            
            var summaryContainer = new List<object>();
            summaryContainer.Add(new SettingsPageSetting());
            summaryContainer.Add(new TaskSequenceArgument());
            var summarySetting = new Tuple<int, object>(3, summaryContainer);
            NavigationPages.Add(summarySetting);

            IsInitialised = true;

        }

        public Tuple<int, object> GetNextPageSetting()
        {
            // Advances the cursor and returns the new entry; it throws when the cursor is already
            // on the last entry.
            if (!IsInitialised || currentSettingIndex == NavigationPages.Count - 1)
            {
                throw new InvalidOperationException("Invalid index");
            }

            return NavigationPages.ElementAt(++currentSettingIndex);
        }


        public Tuple<int, object> GetPreviousPageSetting()
        {
            if (!IsInitialised || currentSettingIndex == 0)
            {
                throw new InvalidOperationException("Invalid index");
            }

            return NavigationPages.ElementAt(--currentSettingIndex);
        }


        /// <summary>
        /// Reads any entry within range without moving the cursor.
        /// </summary>
        public Tuple<int, object> GetPageSettingAt(int index)
        {
            if (!IsInitialised || index < 0 || index > NavigationPages.Count - 1)
            {
                throw new InvalidOperationException("Invalid index");
            }

            return NavigationPages.ElementAt(index);

        }


        /// <summary>
        /// Counts every entry, including the initial one, so it returns 1 before InitTabSettings
        /// runs.
        /// </summary>
        public int Count()
        {
            return NavigationPages.Count();
        }
    }
}
