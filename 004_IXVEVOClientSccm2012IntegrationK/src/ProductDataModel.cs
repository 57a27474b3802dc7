using System.Collections.Generic;
using System.Linq;
using IXVEVO.Client.Catalog;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// Holds the chosen OS and platforms; with delay loading each product fetches its data the
    /// first time it is read by index, otherwise all are loaded in InitProductCollection.
    /// </summary>
    public class ProductDataModel
    {
        private Provider DataProvider;
        private IList<ProductData> selectedProducts; //Holds selected list of platforms of users selection
        public OperatingSystem OSobject { get; set; }
        private IList<OperatingSystem> OSList;
        private IList<Platform> platformList;
        public bool IsCollectionInitialised { get; set; }
        public bool IsCollectionUpdated { get; set; }
        private bool doDelayLoad;

        /// <summary>
        /// Product collection model, provides objects to index and get the rquired objects 
        /// dataProvider    Provider class from CatalogLibrary:The link to underlying cmpdata DLL which actually performs most decent operations
        /// </summary>
        public ProductDataModel(Provider dataProvider, bool delayload=true)
        {
            DataProvider = dataProvider;
            doDelayLoad = delayload;
        }

        /// <summary>
        /// Gets the OS object list from the underlying cmpdata dll, which appears as selectable list in an application to user; populated while initialisation.
        /// </summary>
        public IList<OperatingSystem> GetOSList()
        {
            // Cached after the first call, so the catalog is initialised only once per model.
            if (OSList == null)
            {
                OSList = new List<OperatingSystem>();
                DataProvider.InitCatalog();
                
                
                    // The default workflow value asks the provider for the list with true, any
                    // other workflow with false.
                    if (GlobalSettingsHelper.Workflow == default(OSDWorkflow))
                    {
                        OSList = DataProvider.GetOSList(true);
                    }
                    else
                    {
                        OSList = DataProvider.GetOSList(false);
                    }
                
            }
            return OSList;
        }

        /// <summary>
        /// get list of platform product for a given operating system
        /// </summary>
        /// <param name="selectedOs">selected OS object , check IXVEVO.Client.Catalog.OperatingSystem object</param>
        /// <returns>list of platform matching the selection OS</returns>
        public IList<Platform> GetPlatformList(OperatingSystem selectedOs)
        {
            platformList = new List<Platform>();
            // Must run before InitProductCollection, which builds each product from OSobject.
            OSobject = selectedOs;
            // Fills a missing ID from the Name, changing the caller's object, because the ID is
            // used as the lookup key below.
            if (selectedOs.ID == null)
            {
                selectedOs.ID = selectedOs.Name;
            }
            Dictionary<string, List<Platform>> platformDictionary = DataProvider.GetPlatformList(selectedOs.ID);
            // The indexer throws KeyNotFoundException if the provider returns no entry keyed by
            // this ID.
            platformList = platformDictionary[selectedOs.ID];
            
            return platformList;
        }

        /// <summary>
        /// Gets the list of drivers for the selected OS and platforms
        /// </summary>
        /// <param name="selectedOS">selected OS</param>
        /// <param name="selectedProduts">list of platform ID which has been selected by the user to filter the drivers</param>
        /// <returns>driver SoftPaqs keyed by platform</returns>
        public Dictionary<string, List<SoftpaqObject>> GetDriverList(string selectedOS, List<string> selectedProduts)
        {
            return DataProvider.GetDriverList(selectedOS, selectedProduts);
        }


        /// <summary>
        /// Initialises the product collection , i.e creates ProductData object list with empty datalists 
        /// (DriversList and SoftwareList objects inside ProductData) for the user selected platform list with user selected OS object
        /// </summary>
        /// <param name="platformList">User selected platform collection</param>
        public bool InitProductCollection(List<Platform> platformList)
        {
            // Replaces any earlier collection, so ticks made on the previous products are lost.
            selectedProducts = new List<ProductData>();
            foreach (Platform value in platformList)
            {
                ProductData prodData = new ProductData(value, OSobject);
                selectedProducts.Add(prodData);
            }
            // Eager mode makes one provider round trip per platform here, so the cost falls on
            // this call rather than on GetProductAtIndex.
            if (!doDelayLoad)
            {
                foreach (ProductData productData in selectedProducts)
                {
                    productData.PopulateProductData(DataProvider);
                }
            }
            return IsCollectionInitialised=true;
        }

        /// <summary>
        /// gets the product object at the given index. In DELAYED loading mode triggers the load of the data and returns the initialised object.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public ProductData GetProductAtIndex(int index)
        {
            // Throws ArgumentOutOfRangeException for an index outside 0 to count minus 1, and
            // throws if InitProductCollection has not run.
            ProductData prodData = selectedProducts.ElementAt(index);                      
            if (doDelayLoad)
            {
                // Safe to call on every read, since PopulateProductData loads only the first time.
                prodData.PopulateProductData(DataProvider);
            }
            return prodData;
        }

        /// <summary>
        /// number of products in the collection
        /// </summary>
        /// <returns></returns>
        public int GetProductCount()
        {
            // Throws if InitProductCollection has not run yet.
            return selectedProducts.Count();
        }
    }
}
