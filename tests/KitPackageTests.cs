/*
 * Tests of the kit's reboot step page and of the BIOS Configuration package installer. Each runs
 * against an InMemorySite loaded from a site.xml that the constructor writes into a scratch folder
 * for that instance. The site declares the HPClientRebootTask class and holds one package, whose
 * ID the saved reboot step is expected to carry. Query opens a new connection for each WQL query.
 * Apply calls the page's non-public ApplyChanges by reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IXVEVO.Client.Sccm2012.IntegrationKit;
using IXVEVO.Client.Sccm2012.IntegrationKit.Package;
using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Xunit;

namespace IXVEVO.Tests
{
    /// <summary>
    /// The kit's reboot step page and the installer's package calls, against a site made
    /// for the test.
    /// </summary>
    public class KitPackageTests : IDisposable
    {
        // The site's server name is this folder without its leading separator, so the kit's share
        // paths (//server/SMS_ABC/... on this platform) land below it.
        private readonly string scratch = Path.Combine(Path.GetTempPath(), "kitpkg" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Loaded once per test; every connection opened in the test reads and writes this one
        /// site.
        /// </summary>
        private readonly InMemorySite site;

        public KitPackageTests()
        {
            Directory.CreateDirectory(scratch);
            string siteFile = Path.Combine(scratch, "site.xml");
            // The site code ABC gives the SMS_ABC share folder. The class entry lists the step's
            // properties, and the one package is the Support Tools package that the reboot step
            // has to reference.
            File.WriteAllText(siteFile, "<site server='" + scratch.TrimStart('/') + "' code='ABC'>"
                + "<class name='HPClientRebootTask' properties='Name Description PackageID Script Action UserAccount UserPassword'/>"
                + "<SMS_Package><PackageID>ABC00007</PackageID><Name>IXVEVO Client Support Tools</Name></SMS_Package>"
                + "</site>");
            site = InMemorySite.Load(siteFile);
        }

        public void Dispose()
        {
            Directory.Delete(scratch, true);
        }

        [Fact]
        public void RebootStepPage_WritesStepWithSupportToolsPackageOnlyForValidCredentials()
        {
            WqlConnectionManager connection = site.Connect();
            // The step is an embedded object, filled below as a saved step would be.
            IResultObject step = connection.CreateEmbeddedObjectInstance("HPClientRebootTask");
            step["Name"].StringValue = "Next round";
            step["Description"].StringValue = "Counts the restarts";
            step["Action"].StringValue = "set";
            step["UserAccount"].StringValue = @"CORP\deploy";
            step["UserPassword"].StringValue = "s3cret";

            using (var editor = new Form())
            {
                // The page reads from and writes to step through ProviderObject.
                var page = new HPClientCustomRebootTaskControl(new SmsPageData { ConnectionManager = connection, ProviderObject = step });
                // Copies step's values into the controls, which the next two assertions check once
                // the page is shown inside a form.
                page.InitializePageControl();
                editor.Controls.Add(page);
                editor.Show();
                Assert.Equal("Next round", page.Controls.Find("NameBox", true)[0].Text);
                Assert.True(((RadioButton)page.Controls.Find("ActionSetButton", true)[0]).Checked);

                ((RadioButton)page.Controls.Find("ActionRebootButton", true)[0]).Checked = true;
                // Only the confirmation box differs from the stored password, so the page must
                // refuse the change.
                page.Controls.Find("CredentialsPassword2Box", true)[0].Text = "other";
                Assert.False(Apply(page));
                // A refused apply leaves the step as it was: Action is still set even though the
                // reboot button is checked.
                Assert.Equal("set", step["Action"].StringValue);

                page.Controls.Find("CredentialsPassword2Box", true)[0].Text = "s3cret";
                // With both passwords equal, the change goes through.
                Assert.True(Apply(page));
            }

            // Action follows the checked radio button.
            Assert.Equal("reboot", step["Action"].StringValue);
            // The package ID is that of the site's Support Tools package, and Script is a fixed
            // cscript command.
            Assert.Equal("ABC00007", step["PackageID"].StringValue);
            Assert.Equal(@"cscript CustomReboot\HPClientRebootScript.vbs", step["Script"].StringValue);
            // The account and password are kept as entered.
            Assert.Equal(@"CORP\deploy", step["UserAccount"].StringValue);
            Assert.Equal("s3cret", step["UserPassword"].StringValue);
        }

        [Fact]
        public void BcuPackage_InstallPutsPackageOnShareAndInFolder_UninstallTakesPackageOff()
        {
            string source = Path.Combine(scratch, "BCU");
            Directory.CreateDirectory(source);
            // A CVA with Version 4.0, Revision 25 and Pass 1, plus a command file to be copied.
            File.WriteAllText(Path.Combine(source, "sp99102.cva"), "[General]\r\nVersion=4.0\r\nRevision=25\r\nPass=1\r\n[Softpaq]\r\nSoftpaqNumber=sp99102\r\n");
            File.WriteAllText(Path.Combine(source, "RunBCU.cmd"), "BiosConfigUtility.exe %*\r\n");

            // The installer returns 1 on success here, not 0.
            Assert.Equal(1, BCUPackage.InstallFromInstallShield(source, site.ServerName));

            IResultObject package = Query("SELECT * FROM SMS_Package WHERE Name='IXVEVO Client BIOS Configuration'").Single();
            // The package version joins Version, Revision and Pass: 4.0.25.1.
            Assert.Equal("4.0.25.1", package["Version"].StringValue);
            string share = package["PkgSourcePath"].StringValue;
            // The trailing empty part makes the expected path end with a separator. The share lies
            // below the server's SMS_ABC folder, which is inside scratch.
            Assert.EndsWith(string.Join(Path.DirectorySeparatorChar.ToString(), "SMS_ABC", "OSD", "Lib", "Packages", "Deployment", "IXVEVO", "Client", "HWConfig", "BCU", ""), share);
            // The files of the source folder are copied onto the share.
            Assert.True(File.Exists(Path.Combine(share, "RunBCU.cmd")));
            // The package is placed in a console folder: its container item points to the folder
            // node by ID.
            IResultObject item = Query("SELECT * FROM SMS_ObjectContainerItem WHERE InstanceKey='" + package["PackageID"].StringValue + "'").Single();
            IResultObject folder = Query("SELECT * FROM SMS_ObjectContainerNode WHERE ContainerNodeID=" + item["ContainerNodeID"].IntegerValue).Single();
            Assert.Equal("IXVEVO Client Support Packages", folder["Name"].StringValue);

            // Uninstall also returns 1.
            Assert.Equal(1, BCUPackage.UninstallFromInstallShield(site.ServerName));

            Assert.Empty(Query("SELECT * FROM SMS_Package WHERE Name='IXVEVO Client BIOS Configuration'"));
            // Removing the package leaves its files on the share.
            Assert.True(File.Exists(Path.Combine(share, "RunBCU.cmd")));
        }

        private IResultObject[] Query(string wql)
        {
            // A new connection for each query; the site keeps its state across connections.
            return site.Connect().QueryProcessor.ExecuteQuery(wql);
        }

        private static bool Apply(HPClientCustomRebootTaskControl page)
        {
            // ApplyChanges takes two parameters, and both are passed as null. The bool it returns
            // says whether the changes were accepted.
            object[] arguments = new object[2];
            return (bool)typeof(HPClientCustomRebootTaskControl).GetMethod("ApplyChanges", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, arguments);
        }
    }
}
