/*
 * Tests of driver-pack validation and extraction in the SCCM common library, for a zip pack and
 * for a signed SoftPaq executable. Pack describes the file tree both forms share. MakeZipPack
 * writes that tree into a zip. MakeSignedSoftPaq builds it into an executable through the Signing
 * helper, signs it, marks its root with Trust, and can spoil it in one of three ways.
 * AssertValidatedAndExtracted runs the two kit entry points on a good pack. The theory checks that
 * both entry points refuse each spoiled SoftPaq before anything is extracted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using IXVEVO.Client.SccmCommon;
using Xunit;

namespace IXVEVO.Tests
{
    public class SccmCommonTests : IDisposable
    {
        /// <summary>
        /// A CVA with a title, version, one system ID and one operating system; PackWithDamagedCva
        /// removes its Version line.
        /// </summary>
        private const string Cva =
            "[General]\r\nCategory=Manageability - Driver Pack\r\nVersion=1.00\r\nRevision=A\r\nPass=1\r\n" +
            "[Software Title]\r\nUS=Sample 800 G1 Driver Pack\r\n[US.Software Description]\r\nDrivers for the Sample 800 G1.\r\n" +
            "[System Information]\r\nSysName1=Sample 800 G1\r\nSysId1=0x8079\r\n[Operating Systems]\r\nWT64_2004=Windows 10 64-bit\r\n";

        /// <summary>
        /// A minimal INF body shared by both drivers.
        /// </summary>
        private const string Inf = "[Version]\r\nSignature=\"$WINDOWS NT$\"\r\n";

        private readonly string dir = Path.Combine(Path.GetTempPath(), "sccmcommon-" + Guid.NewGuid().ToString("N"));

        public SccmCommonTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // Clears the variable named by Signing.TrustedRootsVariable so no value set during
            // this test reaches the next one, then removes the scratch folder.
            Environment.SetEnvironmentVariable(Signing.TrustedRootsVariable, null);
            Directory.Delete(dir, true);
        }

        // A driver pack: the CVA at its root and the drivers below one top-level folder.
        private static Dictionary<string, string> Pack(string cva)
        {
            Dictionary<string, string> files = new Dictionary<string, string>
            {
                ["sp12345/x64/win10/audio/audio.inf"] = Inf,
                ["sp12345/x64/win10/net/net.inf"] = Inf,
            };
            // With null the pack has no CVA, as PackWithoutCva_IsRefused needs.
            if (cva != null)
                files["sp12345.cva"] = cva;
            return files;
        }

        private FileInfo MakeZipPack(string cva)
        {
            string zip = Path.Combine(dir, "SamplePack.zip");
            // The entries keep the forward-slash paths from Pack.
            using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                foreach (KeyValuePair<string, string> file in Pack(cva))
                {
                    using (StreamWriter writer = new StreamWriter(archive.CreateEntry(file.Key).Open()))
                        writer.Write(file.Value);
                }
            }
            return new FileInfo(zip);
        }

        // A SoftPaq signed by the company under a test root trusted for this test; with a fault,
        // one byte of its cabinet is changed after signing, or it is signed under a root that is
        // not trusted, or by another company.
        private FileInfo MakeSignedSoftPaq(string fault = null)
        {
            string exe = Path.Combine(dir, "sp12345.exe");
            // MakeSoftPaq returns the offset of the cabinet inside the executable, which is used
            // below to pick a byte to change.
            long cabinet = Signing.MakeSoftPaq(exe, Pack(Cva));
            // The other-root fault uses a separate key folder, and Trust is not called for it
            // below.
            Signing signing = new Signing(Path.Combine(dir, fault == "signed under another root" ? "other-keys" : "keys"));
            // In the other-company fault only the signer name differs.
            signing.Sign(fault == "signed by another company" ? "Other Devices Ltd." : Signing.Company, exe);
            if (fault != "signed under another root")
            {
                signing.Trust();
            }
            if (fault == "changed after signing")
            {
                byte[] bytes = File.ReadAllBytes(exe);
                // Flips the lowest bit of the byte 60 past the cabinet start after signing, so the
                // file no longer matches its signature.
                bytes[cabinet + 60] ^= 1;
                File.WriteAllBytes(exe, bytes);
            }
            return new FileInfo(exe);
        }

        private string NewTemp()
        {
            return Path.Combine(dir, "t" + Guid.NewGuid().ToString("N"));
        }

        private void AssertValidatedAndExtracted(FileInfo pack)
        {
            // Validation works in a fresh temporary folder and reads the CVA.
            InfoFileDriverPack info = KitUtilities.ValidateDriverPackAndGetInfoFile(pack, NewTemp(), false);

            Assert.Equal("Sample 800 G1 Driver Pack", info.Title);
            Assert.Equal("1.00", info.Version);
            Assert.True(info.IsCVA);
            // The description has three CRLF-separated lines: the SoftPaq number, the download
            // URI, and a WMI query that matches the baseboard product on the system ID's digits,
            // so 0x8079 gives '%8079%'.
            Assert.Equal("sp12345\r\nhttp://ftp.vendor.example/pub/softpaq/sp12001-12500/sp12345.exe\r\n" +
                "select * from win32_baseboard where product like '%8079%'", info.Description);

            string target = NewTemp();
            // Extraction goes to a second folder, and both INF files are found under it.
            new KitUtilities().VerifySignatureAndExtractDriverPack(pack.FullName, target, null);
            Assert.Equal(2, KitUtilities.GetDriverInfoFilesInDirectory(target).Count);
            // The pack is not taken for a WinPE pack.
            Assert.False(KitUtilities.IsWinPEDriverPack(target));
        }

        [Fact]
        public void ZipDriverPack_IsValidatedAndExtracted()
        {
            AssertValidatedAndExtracted(MakeZipPack(Cva));
        }

        [Fact]
        public void SignedSoftPaq_IsValidatedAndExtracted()
        {
            AssertValidatedAndExtracted(MakeSignedSoftPaq());
        }

        [Theory]
        [InlineData("changed after signing")]
        [InlineData("signed under another root")]
        [InlineData("signed by another company")]
        public void SoftPaqNotSignedByCompanyUnderTrustedRoot_IsRefusedBeforeExtraction(string fault)
        {
            FileInfo softPaq = MakeSignedSoftPaq(fault);
            string target = NewTemp();

            // Both entry points throw with the same message.
            Assert.Contains("is not an IXVEVO driver", Assert.Throws<WELTETRAException>(() => KitUtilities.ValidateDriverPackAndGetInfoFile(softPaq, target, false)).Message);
            Assert.Contains("is not an IXVEVO driver", Assert.Throws<WELTETRAException>(() => new KitUtilities().VerifySignatureAndExtractDriverPack(softPaq.FullName, target, null)).Message);
            // The refusal comes before extraction: the target folder is never created.
            Assert.False(Directory.Exists(target));
        }

        [Fact]
        public void PackWithoutCva_IsRefused()
        {
            // A pack without a CVA gives null rather than an exception.
            Assert.Null(KitUtilities.ValidateDriverPackAndGetInfoFile(MakeZipPack(null), NewTemp(), false));
        }

        [Fact]
        public void PackWithDamagedCva_IsRefused()
        {
            // Dropping the Version line damages the CVA, and validation then throws with a message
            // naming the missing version.
            FileInfo pack = MakeZipPack(Cva.Replace("Version=1.00\r\n", ""));

            SccmCommonException e = Assert.Throws<SccmCommonException>(() => KitUtilities.ValidateDriverPackAndGetInfoFile(pack, NewTemp(), false));
            Assert.Contains("has no version information", e.Message);
        }
    }
}
