using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IXVEVO.Client.SccmIntegrationKit;
using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Microsoft.Win32;
using Xunit;
using static IXVEVO.Tests.DialogDriver;

namespace IXVEVO.Tests
{
    /// <summary>
    /// The older console's kit (006) against a site made for the test: WinPE drivers added to a boot
    /// image through the image-tool stand-ins of stubs/ImageTools, with samples from its
    /// make-samples.sh, and the configure-hardware step page.
    /// </summary>
    public class WinPEAndHardwareTests : IDisposable
    {
        private static readonly string Bin = Path.GetDirectoryName(typeof(WinPEAndHardwareTests).Assembly.Location);

        // The site's server name is this folder without its leading separator, so the kit's share
        // paths (//server/SMS_ABC/... on this platform) land below it.
        private readonly string scratch = Path.Combine(Path.GetTempPath(), "winpehw" + Guid.NewGuid().ToString("N"));
        private readonly List<string> messages = new List<string>();
        private readonly WqlConnectionManager connection;

        public WinPEAndHardwareTests()
        {
            Directory.CreateDirectory(scratch);
            File.WriteAllText(Path.Combine(scratch, "site.xml"), "<site server='" + scratch.TrimStart('/') + "' code='ABC'>"
                + "<class name='HPClientHWConfigAction' properties='Name Description PackageID Script Parameter ConfigurationType'/>"
                + "<SMS_Package><PackageID>ABC00002</PackageID><Name>IXVEVO Client BIOS Configuration</Name></SMS_Package>"
                + BootImage("ABC00004", "Boot image (x86)", "0", "6.1.7601.17514")
                + BootImage("ABC00005", "Boot image (x64)", "9", "10.0.19041.1")
                + "</site>");
            connection = InMemorySite.Load(Path.Combine(scratch, "site.xml")).Connect();

            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\ConfigMgr\AdminUI"))
            {
                key.SetValue("AdminUILog", Path.Combine(scratch, "logs"));
            }
        }

        public void Dispose()
        {
            Directory.Delete(scratch, true);
        }

        private string BootImage(string id, string name, string architecture, string version)
        {
            string property = "<WIM><IMAGE Index='1'><PROPERTY name='OS version'>" + version + "</PROPERTY></IMAGE></WIM>";
            return "<SMS_BootImagePackage><PackageID>" + id + "</PackageID><Name>" + name + "</Name><Version>" + version + "</Version>"
                + "<Architecture type='int'>" + architecture + "</Architecture><PkgSourcePath>" + Path.Combine(scratch, id + ".wim") + "</PkgSourcePath>"
                + "<ImageProperty>" + System.Security.SecurityElement.Escape(property) + "</ImageProperty></SMS_BootImagePackage>";
        }

        [Fact]
        public void WinPEDriverPack_GoesIntoSupportedBootImageOnly_AsNewBootImageInKitFolder()
        {
            // The deployment kit's tools as installed and signed by their maker, and the samples.
            string tools = Path.Combine(scratch, "WAIK", "Tools");
            Directory.CreateDirectory(Path.GetDirectoryName(tools));
            Run("cp", "-r", Path.Combine(Bin, "WAIK", "Tools"), tools);
            Run("bash", Path.Combine(Bin, "..", "stubs", "ImageTools", "make-samples.sh"), scratch, Path.Combine(scratch, "keys"), tools,
                Path.Combine(scratch, "ABC00004.wim"), Path.Combine(scratch, "ABC00005.wim"));
            new Signing(Path.Combine(scratch, "keys")).Trust();
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\ComponentStudio\6.1.7600.16385"))
            {
                key.SetValue("ServicingPath", Path.Combine(tools, "Servicing"));
            }

            using (HPClientImportWinPEDriverPackDialog dialog = Open<HPClientImportWinPEDriverPackDialog>(connection, null, messages, () => DialogResult.OK))
            {
                CheckedListBox images = Field<CheckedListBox>(dialog, "checkedListBoxBootImage");
                Assert.Equal(new[] { "Boot image (x86)", "Boot image (x64) (not a supported WinPE version)" }, images.Items.Cast<object>().Select(i => i.ToString()));
                images.SetItemChecked(1, true);
                Assert.False(images.GetItemChecked(1));
                Assert.Equal(new[] { "No boot image has a supported WinPE version." }, messages);

                messages.Clear();
                Field<TextBox>(dialog, "textBoxPathWinPEDriver").Text = Path.Combine(scratch, "sp90002.exe");
                images.SetItemChecked(0, true);
                // Returns once the progress dialog has closed, that is, after the work.
                Field<Button>(dialog, "buttonCreate").PerformClick();
            }

            Assert.Equal(new[] { "The WinPE drivers were added to the boot images." }, messages);
            IResultObject image = Query("SELECT * FROM SMS_BootImagePackage WHERE Name='IXVEVO Client WinPE 1.10.A.1 x86'").Single();
            string wim = image["ImagePath"].StringValue;
            Assert.StartsWith(Path.Combine(scratch, "SMS_ABC", "OSD", "Lib", "BootImages", "IXVEVO", "Client", "x86"), Path.GetFullPath(wim));
            string files = Run("wimlib-imagex", "dir", wim, "1");
            Assert.Contains("/Windows/System32/DriverStore/FileRepository/winpenet.inf/winpenet.sys", files);
            Assert.Contains("/Windows/System32/winpeshl.ini", files);
            IResultObject item = Query("SELECT * FROM SMS_ObjectContainerItem WHERE InstanceKey='" + image["PackageID"].StringValue + "'").Single();
            IResultObject folder = Query("SELECT * FROM SMS_ObjectContainerNode WHERE ContainerNodeID=" + item["ContainerNodeID"].IntegerValue).Single();
            Assert.Equal("IXVEVO Client Boot Images", folder["Name"].StringValue);
        }

        [Fact]
        public void HardwareConfigStep_ListsConfigFiles_AndWritesStepOnlyOnceOneIsChosen()
        {
            string config = Path.Combine(scratch, "SMS_ABC", "OSD", "Lib", "Packages", "Deployment", "IXVEVO", "Client", "HWConfig", "BCU", "Config");
            Directory.CreateDirectory(config);
            File.WriteAllText(Path.Combine(config, "Boot.repset"), "BIOSConfig 1.0\r\nBoot Order\r\n\t*Network Controller\r\n");
            File.WriteAllText(Path.Combine(config, "readme.txt"), "not a configuration file");
            IResultObject step = connection.CreateEmbeddedObjectInstance("HPClientHWConfigAction");

            using (var editor = new Form())
            {
                var page = new HPClientHWConfigActionControl(new SmsPageData { ConnectionManager = connection, ProviderObject = step });
                page.InitializePageControl();
                editor.Controls.Add(page);
                editor.Show();
                ComboBox files = Field<ComboBox>(page, "configFileDropdown");
                Assert.Equal(new[] { "Select a configuration file", "Boot.repset" }, files.Items.Cast<object>().Select(i => i.ToString()));

                Assert.False(Apply(page));
                Assert.Null(step["Script"].StringValue);

                files.SelectedIndex = 1;
                Assert.True(Apply(page));
            }

            Assert.Equal("Set BIOS Configuration", step["Name"].StringValue);
            Assert.Equal("ABC00002", step["PackageID"].StringValue);
            Assert.Equal("RunBCU.cmd", step["Script"].StringValue);
            Assert.Equal("/SetConfig:\"Config" + Path.DirectorySeparatorChar + "Boot.repset\"", step["Parameter"].StringValue);
            Assert.Equal("0", step["ConfigurationType"].StringValue);

            // Reopened, a saved step selects its file again, also one whose name holds the folder's name.
            File.WriteAllText(Path.Combine(config, "SecureBootConfig.repset"), "BIOSConfig 1.0\r\nSecure Boot\r\n\t*Enable\r\n");
            step["Parameter"].StringValue = "/SetConfig:\"Config" + Path.DirectorySeparatorChar + "SecureBootConfig.repset\"";
            using (var editor = new Form())
            {
                var page = new HPClientHWConfigActionControl(new SmsPageData { ConnectionManager = connection, ProviderObject = step });
                page.InitializePageControl();
                editor.Controls.Add(page);
                editor.Show();
                Assert.Equal("SecureBootConfig.repset", Field<ComboBox>(page, "configFileDropdown").SelectedItem.ToString());
            }
        }

        private List<IResultObject> Query(string wql)
        {
            return connection.QueryProcessor.ExecuteQuery(wql).Cast<IResultObject>().ToList();
        }

        private static bool Apply(HPClientHWConfigActionControl page)
        {
            return (bool)typeof(HPClientHWConfigActionControl).GetMethod("ApplyChanges", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[2]);
        }
    }
}
