using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IXVEVO.Client.Catalog;
using IXVEVO.Client.Common;
using IXVEVO.Client.Sccm2012.IntegrationKit;
using IXVEVO.Client.SccmCommon;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Xunit;

namespace IXVEVO.Tests
{
    /// <summary>
    /// The driver-pack wizard's finish (J1, J2, J3): its workers joined as the dialog joins them,
    /// against the in-memory site, with the sample SoftPaqs of stubs/DownloadServer made and signed
    /// for the tests and published in a catalog that carries their SHA-256.
    /// </summary>
    public class DriverPackJobTests : IClassFixture<DriverPackJobTests.SampleServer>, IDisposable
    {
        private const string OS = "W11_23H2_x64";

        /// <summary>The download server's samples, made once: stubs/DownloadServer/make-softpaqs.sh.</summary>
        public class SampleServer : IDisposable
        {
            public readonly string Dir = Path.Combine(Path.GetTempPath(), "softpaqs-" + Guid.NewGuid().ToString("N"));

            public SampleServer()
            {
                string script = Path.Combine(Path.GetDirectoryName(typeof(SampleServer).Assembly.Location), "..", "stubs", "DownloadServer", "make-softpaqs.sh");
                var start = new ProcessStartInfo("bash", "\"" + script + "\" \"" + Path.Combine(Dir, "server") + "\" \"" + Path.Combine(Dir, "keys") + "\"") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
                using (Process process = Process.Start(start))
                {
                    string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    Assert.True(process.ExitCode == 0, output);
                }
            }

            public void Dispose()
            {
                Directory.Delete(Dir, true);
            }
        }

        private readonly string dir = Path.Combine(Path.GetTempPath(), "driverpackjobs-" + Guid.NewGuid().ToString("N"));
        private readonly string server;
        private readonly WqlConnectionManager connection;

        public DriverPackJobTests(SampleServer samples)
        {
            server = Path.Combine(dir, "server");
            Directory.CreateDirectory(Path.Combine(server, "softpaq"));
            foreach (string file in Directory.GetFiles(Path.Combine(samples.Dir, "server"), "*", SearchOption.AllDirectories))
            {
                File.Copy(file, Path.Combine(server, file.Substring(samples.Dir.Length + "/server/".Length)));
            }
            new Signing(Path.Combine(samples.Dir, "keys")).Trust();
            // The wizard's catalog step makes the download folder.
            Directory.CreateDirectory(KitUtilities.GetDriverPackCatalogDownloadFolder());

            string site = Path.Combine(dir, "site.xml");
            File.WriteAllText(site, "<site server='SITESRV' code='ABC'><SMS_Site><SiteCode>ABC</SiteCode><ServerName>SITESRV</ServerName></SMS_Site></site>");
            connection = InMemorySite.Load(site).Connect();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(Signing.TrustedRootsVariable, null);
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The wizard's settings for the platforms, from the published catalog: one driver and one
        /// software config each, with the SoftPaqs the pick functions keep.
        /// </summary>
        private ImportSettings Settings(OSDWorkflow workflow, Func<SoftpaqObject, bool> pickDriver, Func<SoftpaqObject, bool> pickSoftware, params string[] platforms)
        {
            GlobalSettingsHelper.Workflow = workflow;
            string catalogFolder = Path.Combine(dir, "catalog");
            Assert.True(new CompressedFileHelper().ExtractAll(Path.Combine(server, "IXVEVOClientDriverPackCatalog.cab"), catalogFolder));
            var catalog = new Provider(CatalogType.HPClientDriver, workflow);
            catalog.LoadCatalog(Path.Combine(catalogFolder, "IXVEVOClientDriverPackCatalog.xml"), new Uri(server + "/"));

            var settings = new ImportSettings
            {
                OperatingSystemObj = catalog.GetOSList(false).Single(os => os.ID == OS),
                SettingsPage = new SettingsPageSetting { DriverShare = Share("Drivers"), DriverPackageShare = Share("DriverPackages"), SoftwarePackageShare = Share("SoftwarePackages"), ContinueOnError = true },
                taskSequenceArgument = new TaskSequenceArgument { Mode = TaskSequenceMode.None },
            };
            foreach (string id in platforms)
            {
                Platform platform = catalog.GetPlatformList(OS)[OS].Single(p => p.ID == id);
                List<SoftpaqObject> drivers = catalog.GetDriverList(OS, new List<string> { id })[id].Where(pickDriver).ToList();
                List<SoftpaqObject> software = catalog.GetSoftwareList(OS, new List<string> { id }, workflow)[id].Where(pickSoftware).ToList();
                settings.DriverConfigs.Add(new DriverConfig { platform = platform, DriverList = drivers, DoCreateDriverpaq = drivers.Count > 0, DriverPackageName = id + " Drivers", DriverPackageVersion = "1.0" });
                settings.SoftwareConfigs.Add(new SoftwareConfig { platform = platform, SoftwareList = software, DoCreateSoftpaq = software.Count > 0, SoftwarePackageName = id + " Software", SoftwarePackageVersion = "1.0" });
            }
            return settings;
        }

        /// <summary>A share as the site names it: \\tmp\x\y (under MONO_IOMAP, /tmp/x/y).</summary>
        private string Share(string name)
        {
            return "\\" + Path.Combine(dir, name).Replace('/', '\\');
        }

        private string Local(string share, params string[] parts)
        {
            return Path.Combine(new[] { dir, share }.Concat(parts).ToArray());
        }

        /// <summary>The wizard, its product page's "create driver pack as software package" box unchecked.</summary>
        private static CreateDriverPackDialog DriverPackageDialog()
        {
            var dialog = new CreateDriverPackDialog();
            var products = new ProductUserControl(null) { Name = "ProductUserControl" };
            typeof(ProductUserControl).GetField("doCreateDPasSP", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(products, false);
            var page = new TabPage();
            page.Controls.Add(products);
            ((Control)typeof(CreateDriverPackDialog).GetField("wizardPages", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog)).Controls.Add(page);
            return dialog;
        }

        private List<IResultObject> Query(string wql)
        {
            return connection.QueryProcessor.ExecuteQuery(wql).Cast<IResultObject>().ToList();
        }

        /// <summary>The package's console folder.</summary>
        private string Folder(string packageId)
        {
            int node = Query("SELECT * FROM SMS_ObjectContainerItem WHERE InstanceKey='" + packageId + "'").Single()["ContainerNodeID"].IntegerValue;
            return Query("SELECT * FROM SMS_ObjectContainerNode WHERE ContainerNodeID=" + node).Single()["Name"].StringValue;
        }

        [Fact]
        public void DownloadAndImport_MakesADriverPackageOfEachPlatformsDriverPack()
        {
            ImportSettings settings = Settings(OSDWorkflow.DownloadAndImportDriverPack, d => true, s => false, "8a1f", "8b3c");

            new DownloadImportDriverPack(null, DriverPackageDialog(), null, settings) { SccmServerConnection = connection }.DoWork();

            Assert.All(settings.DriverConfigs, c => Assert.Equal(DownloadImportStatus.Success, c.DriverImportStatus));
            List<IResultObject> packages = Query("SELECT * FROM SMS_DriverPackage");
            Assert.Equal(new[] { "IXVEVO EliteNote 840 G9 Notebook PC Windows 11 Dri", "IXVEVO ProNote 450 G10 Notebook PC Windows 11 Driv" }, packages.Select(p => p["Name"].StringValue));
            Assert.All(packages, p => Assert.Equal("IXVEVO Client Driver Packages", Folder(p["PackageID"].StringValue)));
            Assert.Equal(new[] { "IXVEVO EliteNote 840 G9 Notebook PC Windows 11 Driver Pack", "IXVEVO ProNote 450 G10 Notebook PC Windows 11 Driver Pack" },
                Query("SELECT * FROM SMS_CategoryInstance").Select(c => c["LocalizedCategoryInstanceName"].StringValue));
            Assert.Equal(4, Query("SELECT * FROM SMS_Driver").Count(d => d["CategoryInstance_UniqueIDs"].StringArrayValue.Length == 1));
            Assert.Equal(2, Query("SELECT * FROM SMS_PackageToContent WHERE PackageID='" + packages[0]["PackageID"].StringValue + "'").Count);
            Assert.Equal(4, Directory.GetFiles(Local("DriverPackages", "sp140901"), "*.inf", SearchOption.AllDirectories).Length);
        }

        [Fact]
        public void DownloadAndImport_RefusesADriverPackWhoseHashDiffersFromTheCatalogAndImportsTheOther()
        {
            ImportSettings settings = Settings(OSDWorkflow.DownloadAndImportDriverPack, d => true, s => false, "8a1f", "8b3c");
            File.AppendAllText(Path.Combine(server, "softpaq", "sp140901.exe"), "changed");

            new DownloadImportDriverPack(null, DriverPackageDialog(), null, settings) { SccmServerConnection = connection }.DoWork();

            SoftpaqObject refused = settings.DriverConfigs[0].DriverList.Single();
            Assert.Equal(DownloadImportStatus.DownloadFailed, refused.Status);
            Assert.Equal(new[] { "The driver pack download failed for an unknown reason." }, refused.Errors);
            Assert.Equal(DownloadImportStatus.Success, settings.DriverConfigs[1].DriverImportStatus);
            Assert.Equal("IXVEVO ProNote 450 G10 Notebook PC Windows 11 Driv", Query("SELECT * FROM SMS_DriverPackage").Single()["Name"].StringValue);
        }

        [Fact]
        public void CreateDriverPack_MakesADriverPackageOfTheChosenDriversOfEachPlatform()
        {
            ImportSettings settings = Settings(OSDWorkflow.CreateDriverPack, d => d.Id == "sp140102" || d.Id == "sp140104", s => false, "8a1f", "8b3c");

            new CreateDriverPack(connection, null, DriverPackageDialog(), null, settings) { SccmServerConnection = connection }.DoWork();

            Assert.All(settings.DriverConfigs, c => Assert.Equal(DownloadImportStatus.Success, c.DriverImportStatus));
            List<IResultObject> packages = Query("SELECT * FROM SMS_DriverPackage");
            Assert.Equal(new[] { "8a1f Drivers", "8b3c Drivers" }, packages.Select(p => p["Name"].StringValue));
            Assert.Equal(new[] { "Intel Chipset Driver", "Realtek Audio Driver" }, Query("SELECT * FROM SMS_Driver").Select(d => d["LocalizedDisplayName"].StringValue).OrderBy(n => n));
            Assert.Equal(2, Query("SELECT * FROM SMS_PackageToContent WHERE PackageID='" + packages[0]["PackageID"].StringValue + "'").Count);
            Assert.Equal("IXVEVO Client Driver Packages", Folder(packages[1]["PackageID"].StringValue));
            Assert.Single(Directory.GetFiles(Path.GetFullPath(packages[1]["PkgSourcePath"].StringValue), "*.inf", SearchOption.AllDirectories), f => f.EndsWith("sp140104.inf"));
        }

        [Fact]
        public void CreateDriverPack_MakesASoftwarePackageOfTheChosenSoftwareOfEachPlatform()
        {
            ImportSettings settings = Settings(OSDWorkflow.CreateDriverPack, d => false, s => s.IsRequired || s.Id == "sp140203", "8a1f", "8b3c");

            new CreateDriverPack(connection, null, DriverPackageDialog(), null, settings) { SccmServerConnection = connection }.DoWork();

            Assert.All(settings.SoftwareConfigs, c => Assert.Equal(DownloadImportStatus.Success, c.SoftwareImportStatus));
            IResultObject package = Query("SELECT * FROM SMS_Package WHERE Name='8a1f Software'").Single();
            Assert.Equal("IXVEVO Software Packages", Folder(package["PackageID"].StringValue));
            Assert.Equal("InstallAll.cmd", Query("SELECT * FROM SMS_Program WHERE PackageID='" + package["PackageID"].StringValue + "'").Single()["CommandLine"].StringValue);
            string source = Local("SoftwarePackages", "8a1f Software1.0");
            Assert.Contains("pushd \"sp140203\"", File.ReadAllText(Path.Combine(source, "InstallAll.cmd")));
            Assert.Contains("HpFirmwareUpdRec.exe -s", File.ReadAllText(Path.Combine(source, "sp140201", "install.cmd")));
            Assert.True(File.Exists(Path.Combine(source, "sp140204", "bin", "setup.exe")));
            Assert.Single(Query("SELECT * FROM SMS_Package WHERE Name='8b3c Software'"));
        }

        [Fact]
        public void CreateDriverPack_RefusesASoftPaqNotSignedByTheVendorAndPackagesTheRest()
        {
            ImportSettings settings = Settings(OSDWorkflow.CreateDriverPack, d => false, s => s.IsRequired, "8a1f");
            string foreign = Path.Combine(server, "softpaq", "sp140204.exe");
            new Signing(Path.Combine(dir, "keys")).Sign("Other Devices Ltd.", foreign);
            SoftpaqObject refused = settings.SoftwareConfigs[0].SoftwareList.Single(s => s.Id == "sp140204");

            new CreateDriverPack(connection, null, DriverPackageDialog(), null, settings) { SccmServerConnection = connection }.DoWork();

            Assert.Equal(DownloadImportStatus.NonHPSoftPaqFailed, refused.Status);
            string source = Local("SoftwarePackages", "8a1f Software1.0");
            Assert.True(File.Exists(Path.Combine(source, "sp140201", "install.cmd")));
            Assert.False(Directory.Exists(Path.Combine(source, "sp140204")));
            Assert.Single(Query("SELECT * FROM SMS_Package WHERE Name='8a1f Software'"));
        }
    }
}
