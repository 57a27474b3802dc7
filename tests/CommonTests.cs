/*
 * Tests for the kit's common client helpers: version comparison, reading CVA files, writing
 * silent-install batch files, and unpacking zip and cabinet archives. Each test instance works in
 * its own temporary folder. The constructor creates that folder and Dispose removes it with its
 * contents. MakeArchive builds the same two-file tree into whichever archive form a test asks for.
 * The cabinet forms are made by running the external gcab program, so those tests need it on the
 * path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using IXVEVO.Client.Common;
using Xunit;

namespace IXVEVO.Tests
{
    public class CommonTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID per instance, and xUnit builds a new instance for each test, so no two
        /// tests share a folder.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "common-" + Guid.NewGuid().ToString("N"));

        public CommonTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void CompareVersion_IsNumericPerPartAndToleratesMissingParts()
        {
            // Parts compare as numbers: 8239 is greater than 7900 in the third part, so the result
            // is 1.
            Assert.Equal(1, VersionInfoHelper.CompareVersion("5.00.8239.1000", "5.00.7900.0000"));
            // 10 against 9 is compared as numbers; a character comparison would rank "1" below "9"
            // and give -1.
            Assert.Equal(1, VersionInfoHelper.CompareVersion("10.0", "9.9"));
            // An empty version ranks below 5.00.7900.0000.
            Assert.Equal(-1, VersionInfoHelper.CompareVersion("", "5.00.7900.0000"));
            // Missing parts count as zero, so 6.1 equals 6.1.0.0.
            Assert.Equal(0, VersionInfoHelper.CompareVersion("6.1", "6.1.0.0"));
        }

        [Fact]
        public void CvaFile_ReadsSectionsKeysAndLanguages()
        {
            string cvaPath = Path.Combine(dir, "sp12345.cva");
            // The file is written in code page 932 with no byte-order mark, so the Japanese
            // description has to be decoded from the raw bytes.
            Encoding shiftJis = Encoding.GetEncoding(932);
            // The content tests the reader with spaces around "=" in Category, a comment line and
            // a blank line, a section name in lower case, a description whose second line is
            // indented, and a quoted install command.
            File.WriteAllBytes(cvaPath, shiftJis.GetBytes(
                "[General]\r\nCategory = Manageability - Driver Pack\r\nVersion=1.00\r\nRevision=A\r\nPass=2\r\n" +
                "; a comment\r\n\r\n[software title]\r\nUS=Sample DP\r\nJP=Sample JP\r\n" +
                "[US.Software Description]\r\nFirst line\r\n   second line.\r\n[JP.Software Description]\r\n日本語\r\n" +
                "[System Information]\r\nSysName1=Model A,Model B\r\nSysId1=0x8079\r\n" +
                "[SupportedLanguages]\r\nLanguages=US,JP\r\n[Install Execution]\r\nSilentInstall=\"sp12345.exe /s\"\r\n"));

            CvaFile cva = new CvaFile(cvaPath);

            Assert.Equal("Manageability - Driver Pack", cva.GetCategory());
            // Version, Revision and Pass are joined with dots: 1.00, A and 2 give 1.00.A.2.
            Assert.Equal("1.00.A.2", cva.GetVersionStandardStyle());
            // Language codes match without regard to case: "us" finds the US entry.
            Assert.Equal("Sample DP", cva.GetTitle("us"));
            // Description lines are joined with one space after their leading spaces are trimmed.
            Assert.Equal("First line second line.", cva.GetDescription("us"));
            Assert.Equal("日本語", cva.GetDescription("jp"));
            Assert.Equal("0x8079", cva.GetSysIds()["SysId1"]);
            // SysName1 holds a comma-separated list, which is split into its model names.
            Assert.Equal(new[] { "Model A", "Model B" }, cva.GetSysNames());
            Assert.Equal(new[] { "US", "JP" }, cva.Languages());
            // The quotes around the SilentInstall value are dropped.
            Assert.Equal("sp12345.exe /s", cva.GetSilentInstallCommand(true, true));
            // A missing key gives an empty string, not null.
            Assert.Equal("", cva.GetCVAValue("General", "Missing"));
            // The expected URI is built from the SoftPaq number in the file name, under the folder
            // for the range 12001-12500 that contains 12345.
            Assert.Equal("http://ftp.vendor.example/pub/softpaq/sp12001-12500/sp12345.cva", cva.GetOriginalUri(SoftPaqFileType.CvaFile));
            // A file without a byte-order mark is read as it is, not rewritten.
            Assert.Single(Directory.GetFiles(dir));
        }

        [Fact]
        public void SilentInstallBatch_WritesInstallCmdFromTemplateAndInstallAll()
        {
            string packageDir = Path.Combine(dir, "sp12345");
            Directory.CreateDirectory(packageDir);
            // One package whose return-code table maps the code 3010 to a text that the batch file
            // records.
            BatchFileArgs args = new BatchFileArgs
            {
                SoftpaqName = "sp12345",
                SoftpaqPath = packageDir,
                SilentInstallCommand = "sp12345.exe /s",
                ReturnCodesTable = new Hashtable { { "3010", "3010:SUCCESS:REBOOT" } }
            };

            // Writes install.cmd into the package folder and returns the path of the root file
            // that runs the packages.
            string installAll = new SilentInstallBatchGenerator(dir, new List<BatchFileArgs> { args }).GenerateSilentInstallRootFile();

            string install = File.ReadAllText(Path.Combine(packageDir, "install.cmd"));
            // The silent command stands on its own CRLF-terminated line.
            Assert.Contains("\r\nsp12345.exe /s\r\n", install);
            // The return codes follow an ERRORLEVEL rem line, separated by a bare line feed rather
            // than CRLF.
            Assert.Contains("rem ERRORLEVEL\nrem 3010=3010:SUCCESS:REBOOT", install);
            // The root file changes into the package folder by name before it calls that folder's
            // install.cmd.
            Assert.Contains("pushd \"sp12345\"" + Environment.NewLine + "call install.cmd", File.ReadAllText(installAll));
        }

        /// <summary>
        /// Each form holds the same tree from MakeArchive. In the .exe form the cabinet comes after
        /// 3000 leading bytes, so the helper has to find it inside the file.
        /// </summary>
        [Theory]
        [InlineData("pack.zip")]
        [InlineData("pack.cab")]
        [InlineData("sp12345.exe")]
        public void ExtractAll_UnpacksZipCabAndCabinetInsideExe(string archiveName)
        {
            string archive = MakeArchive(archiveName);
            string target = Path.Combine(dir, "out");

            // The name asked for is a middle folder of an entry path, not a whole entry name.
            Assert.True(new CompressedFileHelper().DoesArchiveContain(archive, "x64_winpe10"));
            Assert.True(new CompressedFileHelper().ExtractAll(archive, target));

            Assert.Equal("[General]", File.ReadAllText(Path.Combine(target, "sp12345.cva")));
            // The folder structure inside the archive is kept on extraction.
            Assert.True(File.Exists(Path.Combine(target, "Top", "x64_winpe10", "drv.inf")));
        }

        [Fact]
        public void ExtractAllFromListOfPaths_TakesOnlyListedFolders()
        {
            string archive = MakeArchive("pack.cab");
            string target = Path.Combine(dir, "out");

            // A list that matches no entry gives false.
            Assert.False(CompressedFileHelper.ExtractAllFromListOfPaths(archive, new[] { "Nowhere" }, target, true));
            // The listed path uses backslashes, although gcab was given forward slashes.
            Assert.True(CompressedFileHelper.ExtractAllFromListOfPaths(archive, new[] { "Top\\x64_winpe10" }, target, true));

            Assert.True(File.Exists(Path.Combine(target, "Top", "x64_winpe10", "drv.inf")));
            // Files outside the listed folders, such as the CVA at the root, are left out.
            Assert.False(File.Exists(Path.Combine(target, "sp12345.cva")));
        }

        [Fact]
        public void ExtractAll_FailsOnAFileWithoutArchive()
        {
            string notArchive = Path.Combine(dir, "sp12345.exe");
            // 4096 bytes under an .exe name, with no cabinet in them.
            File.WriteAllBytes(notArchive, new byte[4096]);

            Assert.False(new CompressedFileHelper().ExtractAll(notArchive, Path.Combine(dir, "out")));
        }

        /// <summary>
        /// Makes sp12345.cva and Top/x64_winpe10/drv.inf into a .zip, a .cab (gcab), or an .exe
        /// made of some bytes with the cabinet appended.
        /// </summary>
        private string MakeArchive(string name)
        {
            string source = Path.Combine(dir, "src");
            Directory.CreateDirectory(Path.Combine(source, "Top", "x64_winpe10"));
            File.WriteAllText(Path.Combine(source, "sp12345.cva"), "[General]");
            File.WriteAllText(Path.Combine(source, "Top", "x64_winpe10", "drv.inf"), "[Version]");
            string archive = Path.Combine(dir, name);

            if (name.EndsWith(".zip"))
            {
                // CreateFromDirectory stores the paths relative to source.
                ZipFile.CreateFromDirectory(source, archive);
                return archive;
            }

            string cab = Path.Combine(dir, "made.cab");
            // gcab runs in source, so the names it stores are the relative paths given, including
            // the Top folder.
            ProcessStartInfo gcab = new ProcessStartInfo("gcab", "-c \"" + cab + "\" sp12345.cva Top/x64_winpe10/drv.inf")
            {
                WorkingDirectory = source,
                UseShellExecute = false
            };
            using (Process process = Process.Start(gcab))
            {
                process.WaitForExit();
                // A failed gcab run fails the test here rather than later during extraction.
                Assert.Equal(0, process.ExitCode);
            }

            // A 3000-byte prefix that starts with the MZ executable signature, followed by zeros.
            byte[] stub = new byte[3000];
            stub[0] = (byte)'M';
            stub[1] = (byte)'Z';
            // For .cab the prefix is empty, so the file is the cabinet itself; for .exe the
            // cabinet starts at byte 3000.
            File.WriteAllBytes(archive, (name.EndsWith(".exe") ? stub : new byte[0]).Concat(File.ReadAllBytes(cab)).ToArray());
            return archive;
        }
    }
}
