using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using IXVEVO.Client.Catalog;
using IXVEVO.Client.CommonControls;
using IXVEVO.Client.Sccm2012.IntegrationKit;
using IXVEVO.Common.Utilities;
using Xunit;
using static IXVEVO.Tests.DialogDriver;

namespace IXVEVO.Tests
{
    /// <summary>
    /// The rules the driver-pack wizard's pages rest on: what the catalog lists for each workflow
    /// and the software page's filters.
    /// </summary>
    public class WizardTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "wizard-" + Guid.NewGuid().ToString("N"));

        private const string Catalog = @"<NewDataSet><ProductCatalog>
  <OS Id='W11' Name='Windows 11' SSMName='WT64_23H2' />
  <OS Id='W10' Name='Windows 10' SSMName='WT64_22H2' />
  <OS Id='W7' Name='Windows 7' SSMName='W7' />
  <ProductModel Id='8a1f' Name='EliteNote 840 G9' SystemId='8A1F,8A20'>
    <OS Id='W11'>
      <SP Id='sp1' S='Driver' /><SP Id='sp2' S='Driver' /><SP Id='sp3' S='Driver' />
      <SP Id='sp11' S='Software' Required='true' /><SP Id='sp12' S='Software' /><SP Id='sp13' S='Software' /><SP Id='sp14' S='Software' Required='true' /><SP Id='sp15' S='Software' />
      <SP Id='sp91' S='DriverPack' />
    </OS>
    <OS Id='W10'><SP Id='sp1' S='Driver' /></OS>
  </ProductModel>
  <ProductModel Id='8b3c' Name='ProNote 450 G10' SystemId='8B3C'>
    <OS Id='W11'><SP Id='sp1' S='Driver' /><SP Id='sp92' S='DriverPack' /></OS>
  </ProductModel>
  <ProductModel Id='8c55' Name='Elite Compact 800 G9' SystemId='8C55'>
    <OS Id='W10'><SP Id='sp1' S='Driver' /></OS>
  </ProductModel>
  <Softpaq><Name>Wireless Driver</Name><Version>22.200.0</Version><Category>Driver - Network</Category><Url>softpaq/sp1.exe</Url><CvaFileUrl>softpaq/sp1.cva</CvaFileUrl></Softpaq>
  <Softpaq><Name>Graphics Driver</Name><Version>31.0.101.4502</Version><Category>Driver - Graphics</Category><Url>softpaq/sp2.exe</Url></Softpaq>
  <Softpaq><Name>Graphics Driver</Name><Version>31.0.101.455</Version><Category>Driver - Graphics</Category><Url>softpaq/sp3.exe</Url></Softpaq>
  <Softpaq><Name>System BIOS</Name><Version>01.15.00</Version><Category>BIOS</Category><Url>softpaq/sp11.exe</Url></Softpaq>
  <Softpaq><Name>Thunderbolt Firmware</Name><Version>1.2.3</Version><Category>Firmware</Category><Url>softpaq/sp12.exe</Url></Softpaq>
  <Softpaq><Name>Dock Firmware</Name><Version>1.0.5</Version><Category>Firmware - Dock</Category><Url>softpaq/sp13.exe</Url></Softpaq>
  <Softpaq><Name>Notifications</Name><Version>1.1</Version><Category>Software - Solutions</Category><Url>softpaq/sp14.exe</Url><Keyword>alerts notifications</Keyword></Softpaq>
  <Softpaq><Name>Smart Health</Name><Version>2.0</Version><Category>Software - Diagnostics</Category><Url>softpaq/sp15.exe</Url><Keyword>battery health</Keyword></Softpaq>
  <Softpaq><Name>EliteNote 840 G9 Driver Pack</Name><Version>1.00 A 1</Version><Category>Manageability - Driver Pack</Category><Url>softpaq/sp91.exe</Url><SHA256>AB12</SHA256></Softpaq>
  <Softpaq><Name>ProNote 450 G10 Driver Pack</Name><Version>1.00 A 1</Version><Category>Manageability - Driver Pack</Category><Url>softpaq/sp92.exe</Url></Softpaq>
</ProductCatalog></NewDataSet>";

        /// <summary>
        /// Publishes the catalog as the vendor's server does (a signed archive carrying it, and the
        /// update file with the archive's SHA-256) and points the kit's catalog setting at it.
        /// </summary>
        public WizardTests()
        {
            Directory.CreateDirectory(dir);
            Signing.MakeSoftPaq(Archive, new Dictionary<string, string> { ["IXVEVOClientDriverPackCatalog.xml"] = Catalog });
            Signing signing = new Signing(Path.Combine(dir, "keys"));
            signing.Sign(Signing.Company, Archive);
            signing.Trust();
            File.WriteAllText(Path.Combine(dir, "IXVEVOClientDriverPackCatalogUpdate.xml"),
                "<NewDataSet><ProductCatalog><CatalogSha256>" + CryptographyHelper.GetSHA256Hash(Archive) + "</CatalogSha256></ProductCatalog></NewDataSet>");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\IXVEVO\Client\ConfigMgr Integration Kit"))
            {
                key.SetValue("DriverPackCatalogLocation", Archive);
            }
        }

        private string Archive => Path.Combine(dir, "IXVEVOClientDriverPackCatalog.cab");

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private Provider LoadCatalog(OSDWorkflow workflow)
        {
            GlobalSettingsHelper.Workflow = workflow;
            var provider = new Provider(CatalogType.HPClientDriver, workflow);
            provider.InitCatalog();
            return provider;
        }

        private static void Call(object control, string name, params object[] args)
        {
            control.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, args);
        }

        [Fact]
        public void Catalog_ListsOperatingSystemsWithProductsAndThePlatformsOfEach()
        {
            Provider provider = LoadCatalog(OSDWorkflow.CreateDriverPack);

            Assert.Equal(new[] { "W11", "W10" }, provider.GetOSList(false).Select(os => os.ID));
            Assert.Equal(new[] { "W11", "W10", "W7" }, provider.GetOSList(true).Select(os => os.ID));
            List<Platform> platforms = provider.GetPlatformList("W10")["W10"];
            Assert.Equal(new[] { "EliteNote 840 G9", "Elite Compact 800 G9" }, platforms.Select(p => p.Name));
            Assert.Equal("8A1F,8A20", platforms[0].SystemID);
        }

        [Fact]
        public void Catalog_CreateWorkflowListsThePlatformsSingleDriversNewestFirstRanked()
        {
            Provider provider = LoadCatalog(OSDWorkflow.CreateDriverPack);

            List<SoftpaqObject> drivers = provider.GetDriverList("W11", new List<string> { "8a1f" })["8a1f"];

            Assert.Equal(new[] { "sp1", "sp2", "sp3" }, drivers.Select(d => d.Id));
            Assert.Equal(new[] { 0, 0, 1 }, drivers.Select(d => d.IsLatest));
            Assert.Equal(new Uri(Path.Combine(dir, "softpaq", "sp1.exe")), new Uri(drivers[0].Url));
            Assert.Equal(new Uri(Path.Combine(dir, "softpaq", "sp1.cva")), new Uri(drivers[0].CvaFileUrl));
            // The WinPE-style lookup by names finds the same platform.
            Assert.Single(provider.GetDriverList("Windows 10", new List<string> { "EliteNote 840 G9" })["EliteNote 840 G9"]);
        }

        [Fact]
        public void Catalog_DownloadAndImportWorkflowListsEachPlatformsDriverPack()
        {
            Provider provider = LoadCatalog(OSDWorkflow.DownloadAndImportDriverPack);

            Dictionary<string, List<SoftpaqObject>> packs = provider.GetDriverList("W11", new List<string> { "8a1f", "8b3c" });

            Assert.Equal("sp91", packs["8a1f"].Single().Id);
            Assert.Equal("AB12", packs["8a1f"].Single().SHA256);
            Assert.Equal("sp92", packs["8b3c"].Single().Id);
            Assert.Throws<InvalidOperationException>(() => provider.GetDriverList("W11", new List<string> { "8c55" }));
        }

        [Fact]
        public void Catalog_IsRefusedWhenItsArchiveWasChangedAfterSigning()
        {
            Provider provider = LoadCatalog(OSDWorkflow.DownloadAndImportDriverPack);
            byte[] bytes = File.ReadAllBytes(Archive);
            bytes[bytes.Length - 10] ^= 1;
            File.WriteAllBytes(Archive, bytes);

            Assert.Contains("not signed", Assert.Throws<InvalidOperationException>(() => provider.InitCatalog()).Message);
        }

        [Fact]
        public void SoftwareFilters_TickBiosFirmwareAndRequiredSoftwareButNotDockFirmware()
        {
            Provider provider = LoadCatalog(OSDWorkflow.CreateDriverPack);
            var model = new ProductDataModel(provider);
            model.InitProductCollection(model.GetPlatformList(provider.GetOSList(false)[0]).Take(1).ToList());
            var page = new SoftwareUserControl(model);
            var list = Field<ListView>(page, "listViewSoftware");
            var filters = Field<SoftwareFilterUserControl>(page, "softwareFilterUserControl");
            page.Applysetting(new List<object> { new SoftwarePageSetting(), 0 });
            Call(page, "LoadSoftwareList");
            Call(page, "PopulateSoftwareList");
            Func<string[]> ticked = () => list.Items.Cast<ListViewItem>().Where(i => i.Checked).Select(i => i.Text).ToArray();

            Assert.Equal(new[] { "System BIOS", "Thunderbolt Firmware", "Notifications" }, ticked());

            filters.CheckBoxBiosFw.Checked = false;
            Assert.Equal(new[] { "Notifications" }, ticked());
            filters.CheckBoxSelectDeselect.Checked = true;
            Assert.Equal(5, ticked().Length);
        }

        [Fact]
        public void SoftwareSearch_ListsTheSoftwareWhoseKeywordsMatch()
        {
            var updates = new CheckedListBox();
            updates.Items.Add("alerts notifications", false);
            updates.Items.Add("battery health", true);
            var dialog = new SearchUpdateDialog();
            dialog.SetUpdateList(updates);
            var results = Field<CheckedListBox>(dialog, "checkedListBoxResult");

            Field<StringFilter>(dialog, "stringFilterKeyword").Text = "HEALTH";

            Assert.Equal(new object[] { "battery health" }, results.Items.Cast<object>().ToArray());
            Assert.True(results.GetItemChecked(0));
        }
    }
}
