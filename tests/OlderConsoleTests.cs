/*
 * Runs the kit's dialogs and its BIOS Configuration installer call against an in-memory site made
 * for each test, then reads back what they wrote. The constructor makes a scratch folder, runs the
 * sample script to fill it with an install folder and keys, trusts those keys and points two HKLM
 * values into it; Dispose deletes the folder. Each test must call MakeSite first, because
 * connection stays null until then. Dialogs open through DialogDriver with the shared messages
 * list, which records every message box text, and the answer field, which every box returns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IXVEVO.Client.SccmCommon;
using IXVEVO.Client.SccmIntegrationKit;
using IXVEVO.Client.SccmIntegrationKit.Package;
using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Microsoft.Win32;
using Xunit;
using static IXVEVO.Tests.DialogDriver;

namespace IXVEVO.Tests
{
    /// <summary>
    /// The older console's kit (006), each dialog run the way the console runs it against a site
    /// made for the test: a task sequence from the signed template and a driver-pack SoftPaq imported
    /// as a driver package, and the installer's BIOS Configuration package call.
    /// The samples come from 006's Samples/make-samples.sh.
    /// </summary>
    public class OlderConsoleTests : IDisposable
    {
        /// <summary>
        /// Both IDs are written into the site by MakeSite and checked against the steps of the
        /// created task sequence.
        /// </summary>
        private const string ImagePackageId = "ABC00010";
        private const string SupportToolsPackageId = "ABC00011";

        /// <summary>
        /// GetFullPath folds the ".." into the test assembly's parent folder. The same path is also
        /// the anchor for the Templates folder in the template-fault test.
        /// </summary>
        private static readonly string Samples = Path.GetFullPath(Path.Combine(
            Path.GetDirectoryName(typeof(OlderConsoleTests).Assembly.Location), "..", "006_IXVEVOClientSccmIntegrationKit", "Samples", "make-samples.sh"));

        /// <summary>
        /// xUnit makes a new instance for each test case, so each test gets its own random folder,
        /// which Dispose removes.
        /// </summary>
        private readonly string scratch = Path.Combine(Path.GetTempPath(), "ixvevo006" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Tests compare this list with an exact sequence, so one extra or reordered message box
        /// fails them.
        /// </summary>
        private readonly List<string> messages = new List<string>();
        private WqlConnectionManager connection;
        /// <summary>
        /// Defaults to Yes. The overwrite test sets No before its second import to decline the
        /// overwrite prompt.
        /// </summary>
        private DialogResult answer = DialogResult.Yes;

        public OlderConsoleTests()
        {
            Directory.CreateDirectory(scratch);
            // Passes the script the install folder, the scratch folder and the key folder. Install
            // and Template both point into what it leaves behind.
            Run("bash", Samples, Install, scratch, Path.Combine(scratch, "keys"));
            new Signing(Path.Combine(scratch, "keys")).Trust();

            // Writes under HKLM, so the test process needs rights to create these keys.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\SMS\Deployment\IXVEVO\Client"))
            {
                key.SetValue("InstallationDirectory", Install);
            }
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\ConfigMgr\AdminUI"))
            {
                key.SetValue("AdminUILog", Path.Combine(scratch, "logs"));
            }
        }

        private string Install => Path.Combine(scratch, "install");

        /// <summary>
        /// The site the dialogs work on. The driver-package share (\\server\SMS_ABC\...) lands
        /// below scratch when the server name is that folder written with backslashes.
        /// </summary>
        private void MakeSite(string server)
        {
            string siteFile = Path.Combine(scratch, "site.xml");
            // The server name is concatenated straight into a single-quoted attribute. The third
            // package, ABC00012, is the BIOS Configuration package that the task sequence and
            // installer tests look up.
            File.WriteAllText(siteFile, "<site server='" + server + "' code='ABC'>"
                + "<SMS_ImagePackage><PackageID>" + ImagePackageId + "</PackageID><Name>Windows XP image</Name><PkgFlags type='int'>0</PkgFlags></SMS_ImagePackage>"
                + "<SMS_Package><PackageID>" + SupportToolsPackageId + "</PackageID><Name>IXVEVO Client Support Tools</Name><PkgFlags type='int'>0</PkgFlags></SMS_Package>"
                + "<SMS_Package><PackageID>ABC00012</PackageID><Name>IXVEVO Client BIOS Configuration</Name><PkgFlags type='int'>0</PkgFlags></SMS_Package>"
                + "</site>");
            // All later Open and Query calls use this connection.
            connection = InMemorySite.Load(siteFile).Connect();
        }

        private string Template => Path.Combine(Install, "templates", "WELTETRATaskSequenceTemplates.xml");

        public void Dispose()
        {
            Directory.Delete(scratch, true);
        }

        [Fact]
        public void CreateTaskSequence_FromSignedTemplate_HoldsChosenImageAndAccount()
        {
            MakeSite("SITESRV");
            HPClientCreateTaskSequenceDialog dialog = Open<HPClientCreateTaskSequenceDialog>("Windows XP");
            // Waits until the dialog enables Create, which is the sign that it has accepted the
            // template.
            Pump(() => Field<Button>(dialog, "createButton").Enabled);

            Field<TextBox>(dialog, "taskSequenceName").Text = "Deploy XP";
            Field<TextBox>(dialog, "accountName").Text = @"CONTOSO\deploy";
            Field<TextBox>(dialog, "passwordBox").Text = "secret";
            Field<TextBox>(dialog, "password2Box").Text = "secret";
            // Index 1 is the second entry in the list; the assertions below expect the first step
            // to carry ImagePackageId.
            Field<ComboBox>(dialog, "packageSelection").SelectedIndex = 1;
            // Checking the first hardware-configuration entry goes with the Set BIOS Configuration
            // step expected below, which uses package ABC00012.
            Field<CheckedListBox>(dialog, "hwConfigCheckListBox").SetItemChecked(0, true);
            Field<Button>(dialog, "createButton").PerformClick();

            Assert.Equal(new[] { "Task sequence Deploy XP was created." }, messages);
            IResultObject package = Query("SELECT * FROM SMS_TaskSequencePackage WHERE Name='Deploy XP'").Single();
            // Steps flattens any groups, so the indexes below count only leaf steps in order.
            List<IResultObject> steps = Steps(package.GetSingleItem("Sequence")).ToList();
            Assert.Equal(new[] { "Apply Operating System Image", "Apply Storage Driver pack", "Set BIOS Configuration", "Restart Computer" }, steps.Select(s => s["Name"].StringValue));
            Assert.Equal(ImagePackageId, steps[0]["ImagePackageID"].StringValue);
            Assert.Equal("ABC00012", steps[2]["PackageID"].StringValue);
            Assert.Equal(SupportToolsPackageId, steps[3]["PackageID"].StringValue);
            Assert.Equal(@"CONTOSO\deploy", steps[3]["UserAccount"].StringValue);
            // The account and password typed above must reach step 3, the step that uses the
            // Support Tools package.
            Assert.Equal("secret", steps[3]["UserPassword"].StringValue);
        }

        [Theory]
        [InlineData("changed after signing")]
        [InlineData("signed under another root")]
        [InlineData("signed by another company")]
        public void CreateTaskSequence_RefusesTemplateNotSignedByCompanyUnderTrustedRoot(string fault)
        {
            MakeSite("SITESRV");
            if (fault == "changed after signing")
            {
                // Editing text after signing must break the signature, even though the company and
                // root are unchanged.
                File.WriteAllText(Template, File.ReadAllText(Template).Replace("XXX00001", "XXX00002"));
            }
            else
            {
                // Overwrites the template with the copy from the Templates folder beside Samples,
                // then signs it with the wrong key folder or the wrong company name.
                File.Copy(Path.Combine(Path.GetDirectoryName(Samples), "..", "Templates", Path.GetFileName(Template)), Template, true);
                new Signing(Path.Combine(scratch, fault == "signed under another root" ? "other-keys" : "keys"))
                    .Sign(fault == "signed by another company" ? "Other Devices Ltd." : Signing.Company, Template);
            }

            HPClientCreateTaskSequenceDialog dialog = Open<HPClientCreateTaskSequenceDialog>("Windows 7");
            // Waits for the first message box instead of the Create button, because Create must
            // stay disabled.
            Pump(() => messages.Count > 0);

            Assert.Equal(new[] { "The task sequence template is not valid." }, messages);
            Assert.False(Field<Button>(dialog, "createButton").Enabled);
            // The dialog stays open after the refusal, so it is closed here.
            dialog.Close();
        }

        [Fact]
        public void ImportDriverPack_MakesDriverPackageAndAsksBeforeOverwriting()
        {
            // The server name is scratch written with backslashes. The share \\server\SMS_ABC\...
            // therefore resolves to scratch/SMS_ABC/..., which is the path built on the next line.
            MakeSite(scratch.Replace('/', '\\'));
            string share = Path.Combine(scratch, "SMS_ABC", "OSD", "Lib", "DriverPackages", "IXVEVO", "Client", "sp90001");

            Import(Path.Combine(scratch, "sp90001.exe"));

            Assert.Equal(new[] { "The driver package was imported successfully." }, messages);
            IResultObject package = Query("SELECT * FROM SMS_DriverPackage").Single();
            Assert.Equal("IXVEVO Client Sample Driver Pack", package["Name"].StringValue);
            Assert.Equal("1.00.A.1", package["Version"].StringValue);
            Assert.True(File.Exists(Path.Combine(share, "x64", "sample.inf")));
            // The new package must be filed as an item of this named folder, matched on
            // ContainerNodeID.
            IResultObject folder = Query("SELECT * FROM SMS_ObjectContainerNode WHERE Name='IXVEVO Client Driver Packages' AND ObjectType=23").Single();
            IResultObject item = Query("SELECT * FROM SMS_ObjectContainerItem WHERE InstanceKey='" + package["PackageID"].StringValue + "'").Single();
            Assert.Equal(folder["ContainerNodeID"].IntegerValue, item["ContainerNodeID"].IntegerValue);

            messages.Clear();
            answer = DialogResult.No;
            // With answer set to No, the prompt must be the only message, and the site must still
            // hold a single driver package.
            Import(Path.Combine(scratch, "sp90001.exe"));

            Assert.Equal(new[] { "A driver package with this name and version already exists. Overwrite it?" }, messages);
            Assert.Single(Query("SELECT * FROM SMS_DriverPackage"));
        }

        [Fact]
        public void ImportDriverPack_RefusesUnsignedSoftPaq()
        {
            MakeSite("SITESRV");
            string unsigned = Path.Combine(scratch, "unsigned");
            // Builds a second sample set in its own folder with the same keys plus an extra "-"
            // argument. Its import must fail and add no driver package.
            Run("bash", Samples, Path.Combine(unsigned, "install"), unsigned, Path.Combine(scratch, "keys"), "-");

            Import(Path.Combine(unsigned, "sp90001.exe"));

            Assert.Equal(new[] { "Error while processing: The SoftPaq signature is not valid." }, messages);
            Assert.Empty(Query("SELECT * FROM SMS_DriverPackage"));
        }

        [Fact]
        public void BcuPackage_InstallUpdatesPackageAndCompilesHardwareStepClass()
        {
            // The server is scratch without its leading slash, and the same string is passed to
            // InstallFromInstallShield below.
            MakeSite(scratch.TrimStart('/'));
            string source = Path.Combine(scratch, "BCU");
            Directory.CreateDirectory(Path.Combine(source, "Config"));
            File.WriteAllText(Path.Combine(source, "sp99103.cva"), "[General]\r\nVersion=4.1\r\nRevision=7\r\nPass=2\r\n");
            File.WriteAllText(Path.Combine(source, "Config", "Sample.repset"), "BIOSConfig 1.0\r\n");
            // The MOF that the build puts in the install folder; mofcomp.exe (stubs/mofcomp) beside it.
            string bin = Path.GetDirectoryName(typeof(OlderConsoleTests).Assembly.Location);
            File.Copy(Path.Combine(bin, KitSccmData.HWConfigActionMOF), Path.Combine(Install, KitSccmData.HWConfigActionMOF));
            // Putting bin first on PATH makes the process find the stub mofcomp there before any
            // other.
            Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            // The stub compiles into this folder; the classes.xml check at the end reads from it.
            Environment.SetEnvironmentVariable("WMI_REPOSITORY", Path.Combine(scratch, "wmi"));

            // The call must return 1, update ABC00012 and move its item into the Support Packages
            // folder.
            Assert.Equal(1, BCUPackage.InstallFromInstallShield(source, scratch.TrimStart('/')));

            IResultObject package = Query("SELECT * FROM SMS_Package WHERE Name='IXVEVO Client BIOS Configuration'").Single();
            Assert.Equal("4.1.7.2", package["Version"].StringValue);
            Assert.True(File.Exists(Path.Combine(package["PkgSourcePath"].StringValue, "Config", "Sample.repset")));
            IResultObject item = Query("SELECT * FROM SMS_ObjectContainerItem WHERE InstanceKey='ABC00012'").Single();
            Assert.Equal("IXVEVO Client Support Packages", Query("SELECT * FROM SMS_ObjectContainerNode WHERE ContainerNodeID=" + item["ContainerNodeID"].IntegerValue).Single()["Name"].StringValue);
            Assert.Contains("class name=\"HPClientHWConfigAction\"", File.ReadAllText(Path.Combine(scratch, "wmi", "root", "SMS", "site_ABC", "classes.xml")));
        }

        private void Import(string softPaq)
        {
            // The import dialog is opened with no form data.
            HPClientImportDriverPackDialog dialog = Open<HPClientImportDriverPackDialog>(null);
            Field<TextBox>(dialog, "textBoxPackagePath").Text = softPaq;
            // Returns once the progress dialog has closed, that is, after the import.
            Field<Button>(dialog, "buttonImport").PerformClick();
            // The import dialog stays open after the import, so each call closes it to leave
            // nothing running between imports.
            dialog.Close();
        }

        /// <summary>Opens the dialog as the console does, answering its message boxes with answer.</summary>
        private T Open<T>(string formData) where T : SmsCustomDialog, new()
        {
            // The lambda reads answer each time a box appears, so a change to the field applies to
            // dialogs opened later.
            return DialogDriver.Open<T>(connection, formData, messages, () => answer);
        }

        private List<IResultObject> Query(string wql)
        {
            // Builds the list once, so Single, Empty and the index checks all work on the same
            // snapshot of the site.
            return connection.QueryProcessor.ExecuteQuery(wql).Cast<IResultObject>().ToList();
        }

        /// <summary>
        /// Walks the steps depth first and yields only the leaf steps in their stored order. Groups
        /// themselves are never yielded.
        /// </summary>
        private static IEnumerable<IResultObject> Steps(IResultObject parent)
        {
            foreach (IResultObject step in parent.GetArrayItems("Steps"))
            {
                // Nested groups recurse, so a step inside any depth of groups keeps its place in
                // the flat order.
                if (step.ObjectClass == "SMS_TaskSequence_Group")
                {
                    foreach (IResultObject inner in Steps(step))
                    {
                        yield return inner;
                    }
                }
                else
                {
                    yield return step;
                }
            }
        }
    }
}
