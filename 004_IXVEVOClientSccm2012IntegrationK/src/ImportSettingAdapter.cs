/*
 * Builds the ImportSettings the workers take from the wizard's recorded pages. Each page gives a
 * (page kind, List<object>) pair. Driver and software pages hold their setting in data[0] and a
 * product index in data[1], which places the config in an array slot for that product. The
 * settings page holds the SettingsPageSetting and the TaskSequenceArgument. A second pass then
 * fills every empty slot, so both lists end up with exactly GetProductCount() entries in product
 * order. The status window relies on that index pairing.
 */
using System.Collections.Generic;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// Turns the wizard's page settings into the ImportSettings the workers take: one driver and
    /// one software config per product, in product order.
    /// </summary>
    public class ImportSettingAdapter
    {
        private ProductDataModel dataModel;
        private WizardNavigationControl navigation;

        public ImportSettingAdapter(ProductDataModel dataModel, WizardNavigationControl navigation)
        {
            this.dataModel = dataModel;
            this.navigation = navigation;
        }

        public ImportSettings GetImportSettings()
        {
            var settings = new ImportSettings { OperatingSystemObj = dataModel.OSobject };
            int productCount = dataModel.GetProductCount();
            var driverConfigs = new DriverConfig[productCount];
            var softwareConfigs = new SoftwareConfig[productCount];

            // data[1] must be below GetProductCount(), or writing the array slot throws. If two
            // pages name the same product, the later one replaces the earlier one's config.
            for (int i = 0; i < navigation.Count(); i++)
            {
                var page = navigation.GetPageSettingAt(i);
                var data = page.Item2 as List<object>;
                switch ((NavigationIndex)page.Item1)
                {
                    case NavigationIndex.DriverPage:
                        {
                            var setting = (DriverPageSetting)data[0];
                            var product = dataModel.GetProductAtIndex((int)data[1]);
                            // An empty package name is stored as null, whereas the software page
                            // below keeps its name as entered.
                            driverConfigs[(int)data[1]] = new DriverConfig
                            {
                                platform = product.PlatformObj,
                                DriverList = product.GetSelectedDriverList(),
                                DoCreateDriverpaq = setting.ImportOptn,
                                DriverPackageName = string.IsNullOrEmpty(setting.Name) ? null : setting.Name,
                                DriverPackageVersion = setting.Version,
                                DriverPackageDescription = setting.Comment,
                                UseSPNumAsCategory = setting.UseSoftpaqNumber,
                                UseSPInfoAsLoc = setting.UseDriverCat
                            };
                            break;
                        }
                    case NavigationIndex.SoftwarePage:
                        {
                            var setting = (SoftwarePageSetting)data[0];
                            var product = dataModel.GetProductAtIndex((int)data[1]);
                            softwareConfigs[(int)data[1]] = new SoftwareConfig
                            {
                                platform = product.PlatformObj,
                                SoftwareList = product.GetSelectedSoftwareList(),
                                DoCreateSoftpaq = setting.ImportOptn,
                                SoftwarePackageName = setting.Name,
                                SoftwarePackageVersion = setting.Version,
                                SoftwarePackageDescription = setting.Comment
                            };
                            break;
                        }
                    // The settings page leaves the product arrays alone. If there is no such page,
                    // SettingsPage and taskSequenceArgument stay null.
                    case NavigationIndex.ImportSettingsPage:
                        settings.SettingsPage = (SettingsPageSetting)data[0];
                        settings.taskSequenceArgument = (TaskSequenceArgument)data[1];
                        break;
                }
            }

            // A product without a driver page (DCDP) still gets a config, with nothing to make.
            for (int i = 0; i < productCount; i++)
            {
                var platform = dataModel.GetProductAtIndex(i).PlatformObj;
                // For example, with three products and driver pages for products 0 and 2, index 1
                // gets a DriverConfig holding only its platform. Its DoCreateDriverpaq is false
                // and its status is Pending.
                settings.DriverConfigs.Add(driverConfigs[i] ?? new DriverConfig { platform = platform });
                settings.SoftwareConfigs.Add(softwareConfigs[i] ?? new SoftwareConfig { platform = platform });
            }
            return settings;
        }
    }
}
