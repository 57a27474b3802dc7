/*
 * Drives the driver-pack creation wizard end to end with xUnit: each test opens the dialog, fills
 * its pages through their private fields, presses Finish, and checks what the in-memory site and
 * the test folder then hold. A class fixture runs a bash script once to build the sample downloads
 * and signing keys. Each test instance copies them into its own temporary folder, trusts the keys,
 * points the kit's registry catalog location at that copy, and loads a site with one distribution
 * point and one task sequence. The Finish helpers walk the pages in the order the wizard shows
 * them, and Query, Outline and Folder read the results back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IXVEVO.Client.Catalog;
using IXVEVO.Client.Common;
using IXVEVO.Client.Sccm2012.IntegrationKit;
using IXVEVO.Client.CommonControls;
using IXVEVO.Client.SccmCommon;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Microsoft.Win32;
using Xunit;
using static IXVEVO.Tests.DialogDriver;

namespace IXVEVO.Tests
{
    /// <summary>
    /// The driver-pack wizard opened as the console opens it, its pages filled and its
    /// Finish pressed, against the in-memory site, with the sample SoftPaqs of stubs/DownloadServer
    /// made and signed for the tests and published in a catalog that carries their SHA-256.
    /// </summary>
    public class DriverPackJobTests : IClassFixture<DriverPackJobTests.SampleServer>, IDisposable
    {
        /// <summary>
        /// Operating system id chosen on the Products page, matched against each combo item's
        /// HiddenValue.
        /// </summary>
        private const string OS = "W11_23H2_x64";
        /// <summary>
        /// Form data strings that open the wizard in its create mode or its download mode.
        /// </summary>
        private const string CreateAndImport = "Create and import IXVEVO Client Driver Pack";
        private const string DownloadAndImport = "Download and import IXVEVO Client Driver Packs";

        /// <summary>The download server's samples, made once: stubs/DownloadServer/make-softpaqs.sh.</summary>
        public class SampleServer : IDisposable
        {
            /// <summary>
            /// Unique per fixture through a GUID, so separate runs do not share sample folders.
            /// </summary>
            public readonly string Dir = Path.Combine(Path.GetTempPath(), "softpaqs-" + Guid.NewGuid().ToString("N"));

            public SampleServer()
            {
                // The script lies one level above the test output, under stubs/DownloadServer, and
                // receives the server and keys folders as quoted arguments.
                string script = Path.Combine(Path.GetDirectoryName(typeof(SampleServer).Assembly.Location), "..", "stubs", "DownloadServer", "make-softpaqs.sh");
                var start = new ProcessStartInfo("bash", "\"" + script + "\" \"" + Path.Combine(Dir, "server") + "\" \"" + Path.Combine(Dir, "keys") + "\"") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
                using (Process process = Process.Start(start))
                {
                    // Both streams are read before waiting, so the assertion reports everything
                    // the script printed when it exits non-zero.
                    string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    Assert.True(process.ExitCode == 0, output);
                }
            }

            public void Dispose()
            {
                // Removes samples and keys after every test in the class has run.
                Directory.Delete(Dir, true);
            }
        }

        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own folder, server copy and
        /// site.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "driverpackjobs-" + Guid.NewGuid().ToString("N"));
        private readonly string server;
        private readonly WqlConnectionManager connection;
        private readonly List<string> messages = new List<string>();

        public DriverPackJobTests(SampleServer samples)
        {
            server = Path.Combine(dir, "server");
            // Only the softpaq subfolder is created, so the copy below needs every sample to lie
            // directly under server or under server/softpaq.
            Directory.CreateDirectory(Path.Combine(server, "softpaq"));
            foreach (string file in Directory.GetFiles(Path.Combine(samples.Dir, "server"), "*", SearchOption.AllDirectories))
            {
                // Cuts the fixture folder plus "/server/" from the path, e.g.
                // <Dir>/server/softpaq/sp140901.exe becomes softpaq/sp140901.exe under this test's
                // server folder.
                File.Copy(file, Path.Combine(server, file.Substring(samples.Dir.Length + "/server/".Length)));
            }
            // Trusts the fixture's signing keys; Dispose clears the variable named by
            // Signing.TrustedRootsVariable again.
            new Signing(Path.Combine(samples.Dir, "keys")).Trust();
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\IXVEVO\Client\ConfigMgr Integration Kit"))
            {
                // The trailing separator makes the value a folder prefix. Each test overwrites it
                // with its own server copy.
                key.SetValue("DriverPackCatalogLocation", server + Path.DirectorySeparatorChar);
            }

            string site = Path.Combine(dir, "site.xml");
            // Site ABC on SITESRV with distribution point DP1 and task sequence Deploy, whose
            // nested kit group already holds a driver step for package ABC00099. The
            // existing-task-sequence test checks that this step is replaced and its neighbours
            // kept.
            File.WriteAllText(site, "<site server='SITESRV' code='ABC'><SMS_Site><SiteCode>ABC</SiteCode><ServerName>SITESRV</ServerName></SMS_Site>"
                + "<SMS_SystemResourceList><RoleName>SMS Distribution Point</RoleName><NALPath>\\\\DP1</NALPath><ServerName>DP1</ServerName><SiteCode>ABC</SiteCode></SMS_SystemResourceList>"
                + "<SMS_TaskSequencePackage><PackageID>ABC00100</PackageID><Name>Deploy</Name><Sequence type='object'><SMS_TaskSequence><Steps type='object[]'>"
                + "<SMS_TaskSequence_Group><Name>Install Operating System</Name><Steps type='object[]'>"
                + "<SMS_TaskSequence_ApplyNetworkSettingsAction><Name>Apply Network Settings</Name></SMS_TaskSequence_ApplyNetworkSettingsAction>"
                + "<SMS_TaskSequence_Group><Name>IXVEVO Driver Packs</Name><Steps type='object[]'>"
                + "<SMS_TaskSequence_ApplyDriverPackageAction><Name>IXVEVO EliteNote 840 G9 Notebook PC Windows 11 Dri</Name><DriverPackageID>ABC00099</DriverPackageID></SMS_TaskSequence_ApplyDriverPackageAction>"
                + "</Steps></SMS_TaskSequence_Group>"
                + "<SMS_TaskSequence_SetupWindowsAndSMSAction><Name>Setup Windows and ConfigMgr</Name></SMS_TaskSequence_SetupWindowsAndSMSAction>"
                + "</Steps></SMS_TaskSequence_Group></Steps></SMS_TaskSequence></Sequence></SMS_TaskSequencePackage></site>");
            connection = InMemorySite.Load(site).Connect();
        }

        public void Dispose()
        {
            // Undoes the trust set in the constructor before the folder is removed.
            Environment.SetEnvironmentVariable(Signing.TrustedRootsVariable, null);
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Runs the wizard opened with the form data as its user does, and presses its Finish: on
        /// the Products page the OS and the platforms, and "create driver pack as software
        /// package" as asSoftware; on each platform's driver page the SoftPaqs whose id pickDriver
        /// keeps, in "&lt;platform id&gt; Drivers" 1.0 (none kept: no driver package); on its
        /// software page likewise "&lt;platform id&gt; Software" 1.0; on the settings page the
        /// shares below the test folder, every distribution point, continue on errors and the task
        /// sequence that taskSequence chooses (none: no task sequence). Returns the settings the
        /// wizard's workers ran with, once its status window shows.
        /// </summary>
        private ImportSettings Finish(string formData, bool asSoftware, Func<string, bool> pickDriver, Func<string, bool> pickSoftware, params string[] platforms)
        {
            // Defaults the task sequence choice to adding none.
            return Finish(formData, asSoftware, pickDriver, pickSoftware, page => Field<RadioButton>(page, "radioButtonDonotAdd").Checked = true, platforms);
        }

        private ImportSettings Finish(string formData, bool asSoftware, Func<string, bool> pickDriver, Func<string, bool> pickSoftware, Action<Control> taskSequence, params string[] platforms)
        {
            CreateDriverPackDialog dialog = OpenOnOS(formData, out Control products, out DoubleListBox productList);
            Button next = Field<Button>(dialog, "buttonNext");
            foreach (string platform in platforms)
            {
                Field<ListBox>(productList, "listBoxLeft").SelectedItem = productList.LeftBoxItems.Cast<CustomComboBoxItem>().Single(i => i.HiddenValue == platform);
                productList.ButtonAdd.PerformClick();
            }
            Field<CheckBox>(products, "checkBoxCreateDPasSP").Checked = asSoftware;
            next.PerformClick();

            // Driver and software pages each come once per platform, in the order the platforms
            // were added. A separate counter per page kind picks the platform for the page shown.
            int driverPages = 0, softwarePages = 0;
            Control page;
            // Exactly one of the three pages must be visible; the loop ends when the settings page
            // shows.
            while ((page = new[] { "DriverUserControl", "SoftwareUserControl", "SettingUserControl" }.Select(n => dialog.Controls.Find(n, true).Single()).Single(c => c.Visible)).Name != "SettingUserControl")
            {
                bool drivers = page.Name == "DriverUserControl";
                string platform = platforms[drivers ? driverPages++ : softwarePages++];
                ListView list = Field<ListView>(page, drivers ? "listViewDriver" : "listViewSoftware");
                // Waits until the page has filled its list and enabled Next.
                Pump(() => list.Items.Count > 0 && next.Enabled);
                foreach (ListViewItem item in list.Items)
                {
                    // An item is checked when any of its columns satisfies the pick, so tests can
                    // select by SoftPaq id, e.g. d => d == "sp140102".
                    item.Checked = item.SubItems.Cast<ListViewItem.ListViewSubItem>().Any(sub => (drivers ? pickDriver : pickSoftware)(sub.Text));
                }
                // The create box follows the checks: with no item checked, no package is made for
                // this platform.
                Field<CheckBox>(page, drivers ? "checkBoxCreateDriverPack" : "checkBoxCreateSoftPaq").Checked = list.CheckedItems.Count > 0;
                TextBox name = Field<TextBox>(page, drivers ? "textBoxDriverPackageName" : "textBoxSoftwarePackageName");
                // The name and version boxes are only filled when the page shows them.
                if (name.Visible)
                {
                    name.Text = platform + (drivers ? " Drivers" : " Software");
                    Field<TextBox>(page, drivers ? "textBoxDriverPackageVersion" : "textBoxSoftwarePackageVersion").Text = "1.0";
                }
                next.PerformClick();
            }

            Control shares = Field<Control>(page, "driverImportSettings");
            Field<TextBox>(shares, "textBoxDriverShare").Text = Share("Drivers");
            Field<TextBox>(shares, "textBoxDriverPackageShare").Text = Share("DriverPackages");
            Field<TextBox>(shares, "textBoxSoftwarePackageShare").Text = Share("SoftwarePackages");
            Field<CheckBox>(shares, "checkBoxContinueOnErrors").Checked = true;
            CheckedListBox distributionPoints = Field<CheckedListBox>(shares, "checkedListBoxDistributionPoints");
            for (int i = 0; i < distributionPoints.Items.Count; i++)
            {
                distributionPoints.SetItemChecked(i, true);
            }
            taskSequence(page);
            next.PerformClick();
            // The status window appearing marks that Finish has started the workers. Both windows
            // are then closed and the dialog's importSettings field is read.
            Pump(() => Application.OpenForms.OfType<ImportDriverPackStatus>().Any());
            Application.OpenForms.OfType<ImportDriverPackStatus>().Single().Close();
            dialog.Close();
            return Field<ImportSettings>(dialog, "importSettings");
        }

        /// <summary>The wizard opened with the form data, the OS chosen on its Products page.</summary>
        private CreateDriverPackDialog OpenOnOS(string formData, out Control products, out DoubleListBox productList)
        {
            // messages collects the texts that tests such as the product filter one assert on.
            CreateDriverPackDialog dialog = Open<CreateDriverPackDialog>(connection, formData, messages, () => DialogResult.Yes);
            products = dialog.Controls.Find("ProductUserControl", true).Single();
            ComboBox os = Field<ComboBox>(products, "comboBoxOS");
            // The OS and product lists may fill later, so each is pumped until it has items before
            // use.
            Pump(() => os.Items.Count > 0);
            os.SelectedItem = os.Items.Cast<CustomComboBoxItem>().Single(i => i.HiddenValue == OS);
            DoubleListBox available = productList = Field<DoubleListBox>(products, "doubleListBoxProduct");
            Pump(() => available.LeftBoxItems.Count > 0);
            return dialog;
        }

        /// <summary>A share as the site names it: \\tmp\x\y (under MONO_IOMAP, /tmp/x/y).</summary>
        private string Share(string name)
        {
            return "\\" + Path.Combine(dir, name).Replace('/', '\\');
        }

        private string Local(string share, params string[] parts)
        {
            // A path under this test's folder, e.g. Local("SoftwarePackages", "8a1f Software1.0")
            // gives <dir>/SoftwarePackages/8a1f Software1.0.
            return Path.Combine(new[] { dir, share }.Concat(parts).ToArray());
        }

        /// <summary>A task sequence's steps as Name(package id)[steps], a step with a condition marked "?".</summary>
        private string Outline(string name)
        {
            return Outline(Query("SELECT * FROM SMS_TaskSequencePackage WHERE Name='" + name + "'").Single().GetSingleItem("Sequence"));
        }

        /// <summary>
        /// Prints each step's name followed directly by its driver package ID, or by its package ID
        /// when it has none. A "?" is added when the step has a condition, a group's own steps
        /// follow in brackets, and steps are joined by spaces.
        /// </summary>
        private static string Outline(IResultObject parent)
        {
            return string.Join(" ", parent.GetArrayItems("Steps").Select(s => s["Name"].StringValue + (s["DriverPackageID"].StringValue ?? s["PackageID"].StringValue)
                + (s.GetSingleItem("Condition") != null ? "?" : "") + (s.ObjectClass == "SMS_TaskSequence_Group" ? "[" + Outline(s) + "]" : "")));
        }

        private List<IResultObject> Query(string wql)
        {
            // Materialises the results so callers can count, index and enumerate them more than
            // once.
            return connection.QueryProcessor.ExecuteQuery(wql).Cast<IResultObject>().ToList();
        }

        /// <summary>The package's console folder.</summary>
        private string Folder(string packageId)
        {
            // The container item links the package to a node ID; that node's name is the folder.
            int node = Query("SELECT * FROM SMS_ObjectContainerItem WHERE InstanceKey='" + packageId + "'").Single()["ContainerNodeID"].IntegerValue;
            return Query("SELECT * FROM SMS_ObjectContainerNode WHERE ContainerNodeID=" + node).Single()["Name"].StringValue;
        }

        [Fact]
        public void ProductFilter_NarrowsTheAvailableProductsAndRefusesAnUnmatchableFilter()
        {
            CreateDriverPackDialog dialog = OpenOnOS(CreateAndImport, out Control products, out DoubleListBox productList);
            StringFilter filter = Field<StringFilter>(products, "stringFilterProductName");
            Func<string[]> available = () => productList.LeftBoxItems.Cast<object>().Select(i => i.ToString()).ToArray();

            // Filter matching ignores case: "notebook" keeps both Notebook models.
            filter.Text = "notebook";
            Assert.Equal(new[] { "IXVEVO EliteNote 840 G9 Notebook PC", "IXVEVO ProNote 450 G10 Notebook PC" }, available());
            filter.Text = "elite";
            Assert.Equal(new[] { "IXVEVO Elite Compact 800 G9 Desktop PC", "IXVEVO EliteNote 840 G9 Notebook PC" }, available());
            // An unclosed parenthesis makes the filter unmatchable: one message is recorded and
            // the list from "elite" stays.
            filter.Text = "G9 (";
            Assert.Equal(new[] { "Filter by product name" }, messages);
            Assert.Equal(new[] { "IXVEVO Elite Compact 800 G9 Desktop PC", "IXVEVO EliteNote 840 G9 Notebook PC" }, available());
            dialog.Close();
        }

        [Fact]
        public void DownloadAndImport_MakesADriverPackageOfEachPlatformsDriverPack()
        {
            // Download mode for two platforms, every driver pack picked and no software.
            ImportSettings settings = Finish(DownloadAndImport, false, d => true, s => false, "8a1f", "8b3c");

            Assert.All(settings.DriverConfigs, c => Assert.Equal(DownloadImportStatus.Success, c.DriverImportStatus));
            List<IResultObject> packages = Query("SELECT * FROM SMS_DriverPackage");
            // Package names are 50 characters long, cut from the category names checked below:
            // "...Windows 11 Driver Pack" ends as "...Windows 11 Dri" for the first and "...Driv"
            // for the second.
            Assert.Equal(new[] { "IXVEVO EliteNote 840 G9 Notebook PC Windows 11 Dri", "IXVEVO ProNote 450 G10 Notebook PC Windows 11 Driv" }, packages.Select(p => p["Name"].StringValue));
            Assert.All(packages, p => Assert.Equal("IXVEVO Client Driver Packages", Folder(p["PackageID"].StringValue)));
            Assert.Equal(new[] { "IXVEVO EliteNote 840 G9 Notebook PC Windows 11 Driver Pack", "IXVEVO ProNote 450 G10 Notebook PC Windows 11 Driver Pack" },
                Query("SELECT * FROM SMS_CategoryInstance").Select(c => c["LocalizedCategoryInstanceName"].StringValue));
            // All four imported drivers belong to exactly one category.
            Assert.Equal(4, Query("SELECT * FROM SMS_Driver").Count(d => d["CategoryInstance_UniqueIDs"].StringArrayValue.Length == 1));
            Assert.Equal(2, Query("SELECT * FROM SMS_PackageToContent WHERE PackageID='" + packages[0]["PackageID"].StringValue + "'").Count);
            // The first pack, sp140901, is unpacked below DriverPackages with four INF files.
            Assert.Equal(4, Directory.GetFiles(Local("DriverPackages", "sp140901"), "*.inf", SearchOption.AllDirectories).Length);
        }

        [Fact]
        public void DownloadAndImport_RefusesADriverPackWhoseHashDiffersFromTheCatalogAndImportsTheOther()
        {
            // One appended word changes the file's hash, so it no longer matches the SHA-256 in
            // the catalog.
            File.AppendAllText(Path.Combine(server, "softpaq", "sp140901.exe"), "changed");

            ImportSettings settings = Finish(DownloadAndImport, false, d => true, s => false, "8a1f", "8b3c");

            // The first platform's only pack is refused at download. The second platform still
            // succeeds because continue-on-errors is on.
            SoftpaqObject refused = settings.DriverConfigs[0].DriverList.Single();
            Assert.Equal(DownloadImportStatus.DownloadFailed, refused.Status);
            Assert.Equal(new[] { "The driver pack download failed for an unknown reason." }, refused.Errors);
            Assert.Equal(DownloadImportStatus.Success, settings.DriverConfigs[1].DriverImportStatus);
            Assert.Equal("IXVEVO ProNote 450 G10 Notebook PC Windows 11 Driv", Query("SELECT * FROM SMS_DriverPackage").Single()["Name"].StringValue);
        }

        [Fact]
        public void DownloadAndImport_StopsAtARefusedDriverPackWhenNotToContinueOnErrors()
        {
            File.AppendAllText(Path.Combine(server, "softpaq", "sp140901.exe"), "changed");

            // Same tampered pack with continue-on-errors off: the first config errors, the second
            // never succeeds and no driver package exists.
            ImportSettings settings = Finish(DownloadAndImport, false, d => true, s => false, page =>
            {
                Field<CheckBox>(Field<Control>(page, "driverImportSettings"), "checkBoxContinueOnErrors").Checked = false;
                Field<RadioButton>(page, "radioButtonDonotAdd").Checked = true;
            }, "8a1f", "8b3c");

            Assert.Equal(DownloadImportStatus.Error, settings.DriverConfigs[0].DriverImportStatus);
            Assert.NotEqual(DownloadImportStatus.Success, settings.DriverConfigs[1].DriverImportStatus);
            Assert.Empty(Query("SELECT * FROM SMS_DriverPackage"));
        }

        [Fact]
        public void CreateDriverPack_MakesADriverPackageOfTheChosenDriversOfEachPlatform()
        {
            // Create mode keeps only SoftPaqs sp140102 and sp140104, so each platform's package
            // holds at most those two.
            ImportSettings settings = Finish(CreateAndImport, false, d => d == "sp140102" || d == "sp140104", s => false, "8a1f", "8b3c");

            Assert.All(settings.DriverConfigs, c => Assert.Equal(DownloadImportStatus.Success, c.DriverImportStatus));
            List<IResultObject> packages = Query("SELECT * FROM SMS_DriverPackage");
            Assert.Equal(new[] { "8a1f Drivers", "8b3c Drivers" }, packages.Select(p => p["Name"].StringValue));
            Assert.Equal(new[] { "Intel Chipset Driver", "Realtek Audio Driver" }, Query("SELECT * FROM SMS_Driver").Select(d => d["LocalizedDisplayName"].StringValue).OrderBy(n => n));
            Assert.Equal(2, Query("SELECT * FROM SMS_PackageToContent WHERE PackageID='" + packages[0]["PackageID"].StringValue + "'").Count);
            Assert.Equal("IXVEVO Client Driver Packages", Folder(packages[1]["PackageID"].StringValue));
            // The second platform's source folder holds one INF, the one from sp140104.
            Assert.Single(Directory.GetFiles(Path.GetFullPath(packages[1]["PkgSourcePath"].StringValue), "*.inf", SearchOption.AllDirectories), f => f.EndsWith("sp140104.inf"));
            // No task sequence: the packages are only distributed.
            Assert.Equal(packages.Select(p => p["PackageID"].StringValue), Query("SELECT * FROM SMS_DistributionPoint").Select(d => d["PackageID"].StringValue).Distinct().OrderBy(id => id));
            // Only the site's original task sequence exists.
            Assert.Equal(new[] { "Deploy" }, Query("SELECT * FROM SMS_TaskSequencePackage").Select(t => t["Name"].StringValue));
        }

        [Fact]
        public void TaskSequence_NewHoldsTheKitGroupsAndIsDistributed()
        {
            // One platform with one driver and one software SoftPaq, placed in a new task
            // sequence.
            Finish(CreateAndImport, false, d => d == "sp140102", s => s == "sp140201", page =>
            {
                Field<RadioButton>(page, "radioButtonAddNew").Checked = true;
                Field<TextBox>(page, "textBoxTaskName").Text = "New TS";
            }, "8a1f");

            string drivers = Query("SELECT * FROM SMS_DriverPackage").Single()["PackageID"].StringValue;
            string software = Query("SELECT * FROM SMS_Package").Single()["PackageID"].StringValue;
            // Expected outline: a driver group and a software group, each package step
            // conditional, with the software group ending in an unconditional restart step.
            Assert.Equal("IXVEVO Driver Packs[8a1f Drivers" + drivers + "?] IXVEVO Software Packs[8a1f Software" + software + "? Restart Computer]", Outline("New TS"));
            Assert.Contains(Query("SELECT * FROM SMS_TaskSequencePackage WHERE Name='New TS'").Single()["PackageID"].StringValue,
                Query("SELECT * FROM SMS_DistributionPoint").Select(d => d["PackageID"].StringValue));
        }

        [Fact]
        public void TaskSequence_ExistingNamesTheDriverPackItReplacesAndKeepsTheOtherSteps()
        {
            // SelectedIndex 0 picks Deploy, the site's only task sequence.
            Finish(DownloadAndImport, false, d => true, s => false, page =>
            {
                Field<RadioButton>(page, "radioButtonAddExisting").Checked = true;
                Field<ComboBox>(page, "comboBoxTaskSeq").SelectedIndex = 0;
            }, "8a1f");

            // The single recorded message names the pack whose step is replaced.
            Assert.Contains("IXVEVO EliteNote 840 G9 Notebook PC Windows 11 Driver Pack", messages.Single());
            string drivers = Query("SELECT * FROM SMS_DriverPackage").Single()["PackageID"].StringValue;
            // The existing step keeps its truncated name but now points at the new package, and
            // the steps around it stay in place.
            Assert.Equal("Install Operating System[Apply Network Settings IXVEVO Driver Packs[IXVEVO EliteNote 840 G9 Notebook PC Windows 11 Dri" + drivers + "?]"
                + " Setup Windows and ConfigMgr]", Outline("Deploy"));
        }

        /// <summary>
        /// Runs once with driver packs made as driver packages and once as software packages.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TaskSequence_GivesEachDriverPackTheModelsOfEveryPlatformThatChoseIt(bool asSoftware)
        {
            // 8a2c (between the two others in the wizard's list) shares 8a1f's driver pack, which is imported once.
            Finish(DownloadAndImport, asSoftware, d => true, s => false, page =>
            {
                Field<RadioButton>(page, "radioButtonAddNew").Checked = true;
                Field<TextBox>(page, "textBoxTaskName").Text = "New TS";
            }, "8a1f", "8a2c", "8b3c");

            // The first step of the new sequence is the driver group.
            IResultObject driverGroup = Query("SELECT * FROM SMS_TaskSequencePackage WHERE Name='New TS'").Single().GetSingleItem("Sequence").GetArrayItems("Steps").First();
            // Two conditions are expected: the shared pack's covers 8A1F, 8A20 and 8A2C joined by
            // or, the other only 8B3C. Steps without a query are skipped and the common prefix is
            // cut.
            Assert.Equal(new[] { "product like '%8A1F%' or product like '%8A20%' or product like '%8A2C%'", "product like '%8B3C%'" },
                driverGroup.GetArrayItems("Steps").Select(s => s.GetSingleItem("Condition").GetArrayItems("Operands").Single()["Query"].StringValue)
                    .Where(q => q != null).Select(q => q.Substring("select * from win32_baseboard where ".Length)));
        }

        [Fact]
        public void CreateDriverPack_MakesASoftwarePackageOfTheChosenSoftwareOfEachPlatform()
        {
            // Three software SoftPaqs picked across two platforms, no drivers.
            ImportSettings settings = Finish(CreateAndImport, false, d => false, s => s == "sp140201" || s == "sp140203" || s == "sp140204", "8a1f", "8b3c");

            Assert.All(settings.SoftwareConfigs, c => Assert.Equal(DownloadImportStatus.Success, c.SoftwareImportStatus));
            IResultObject package = Query("SELECT * FROM SMS_Package WHERE Name='8a1f Software'").Single();
            Assert.Equal("IXVEVO Software Packages", Folder(package["PackageID"].StringValue));
            Assert.Equal("InstallAll.cmd", Query("SELECT * FROM SMS_Program WHERE PackageID='" + package["PackageID"].StringValue + "'").Single()["CommandLine"].StringValue);
            // The source folder is the package name and version joined without a space.
            string source = Local("SoftwarePackages", "8a1f Software1.0");
            // InstallAll.cmd enters each SoftPaq's folder, here sp140203.
            Assert.Contains("pushd \"sp140203\"", File.ReadAllText(Path.Combine(source, "InstallAll.cmd")));
            Assert.Contains("HpFirmwareUpdRec.exe -s", File.ReadAllText(Path.Combine(source, "sp140201", "install.cmd")));
            // A nested file from sp140204 is present, so its contents were copied with their
            // folder structure.
            Assert.True(File.Exists(Path.Combine(source, "sp140204", "bin", "setup.exe")));
            Assert.Single(Query("SELECT * FROM SMS_Package WHERE Name='8b3c Software'"));
        }

        [Fact]
        public void CreateDriverPack_RefusesASoftPaqNotSignedByTheVendorAndPackagesTheRest()
        {
            // Re-signs sp140204 under another signer name, so its check against the vendor fails.
            new Signing(Path.Combine(dir, "keys")).Sign("Other Devices Ltd.", Path.Combine(server, "softpaq", "sp140204.exe"));

            ImportSettings settings = Finish(CreateAndImport, false, d => false, s => s == "sp140201" || s == "sp140204", "8a1f");

            SoftpaqObject refused = settings.SoftwareConfigs[0].SoftwareList.Single(s => s.Id == "sp140204");
            // The re-signed SoftPaq gets the not-vendor-signed failure status and its folder is
            // left out. The package is still made from sp140201.
            Assert.Equal(DownloadImportStatus.NonHPSoftPaqFailed, refused.Status);
            string source = Local("SoftwarePackages", "8a1f Software1.0");
            Assert.True(File.Exists(Path.Combine(source, "sp140201", "install.cmd")));
            Assert.False(Directory.Exists(Path.Combine(source, "sp140204")));
            Assert.Single(Query("SELECT * FROM SMS_Package WHERE Name='8a1f Software'"));
        }
    }
}
