using System;
using System.Collections.Generic;
using System.IO;
using CabSoftPaq;
using IXVEVO.Client.Common;
using IXVEVO.Common.Utilities.DigitalSignature;
using Xunit;

namespace IXVEVO.Tests
{
    public class SignatureTests : IClassFixture<SignatureTests.Samples>
    {
        /// <summary>
        /// A signed SoftPaq and template, and their bad twins: one byte changed, signed by another
        /// company, signed under a root that is not trusted.
        /// </summary>
        public class Samples : IDisposable
        {
            public readonly string Folder = Path.Combine(Path.GetTempPath(), "signature-" + Guid.NewGuid().ToString("N"));
            public readonly long CabinetOffset;

            public Samples()
            {
                Signing signing = new Signing(Path.Combine(Folder, "keys"));
                Signing untrusted = new Signing(Path.Combine(Folder, "untrusted-keys"));
                CabinetOffset = Signing.MakeSoftPaq(Sample("good", ".exe"), new Dictionary<string, string> { ["sp12345.cva"] = "[General]\r\nVersion=1.00\r\n" });
                File.WriteAllText(Sample("good", ".xml"), "<TaskSequenceTemplates><Template Name=\"Windows XP\" /></TaskSequenceTemplates>");
                foreach (string extension in new[] { ".exe", ".xml" })
                {
                    File.Copy(Sample("good", extension), Sample("other", extension));
                    File.Copy(Sample("good", extension), Sample("untrusted", extension));
                    signing.Sign(Signing.Company, Sample("good", extension));
                    signing.Sign("Other Devices Ltd.", Sample("other", extension));
                    untrusted.Sign(Signing.Company, Sample("untrusted", extension));
                    File.Copy(Sample("good", extension), Sample("tampered", extension));
                }

                byte[] exe = File.ReadAllBytes(Sample("tampered", ".exe"));
                exe[CabinetOffset + 60] ^= 1;
                File.WriteAllBytes(Sample("tampered", ".exe"), exe);
                string xml = File.ReadAllText(Sample("tampered", ".xml"));
                File.WriteAllText(Sample("tampered", ".xml"), xml.Replace("Windows XP", "Windows 10"));
                signing.Trust();
            }

            public string Sample(string name, string extension)
            {
                Directory.CreateDirectory(Path.Combine(Folder, name));
                return Path.Combine(Folder, name, "sp12345" + extension);
            }

            public void Dispose()
            {
                Environment.SetEnvironmentVariable(Signing.TrustedRootsVariable, null);
                Directory.Delete(Folder, true);
            }
        }

        private readonly Samples samples;

        public SignatureTests(Samples samples)
        {
            this.samples = samples;
        }

        [Fact]
        public void SigningVerification_AcceptsCompanySignedSoftPaq()
        {
            Assert.True(SigningVerification.VerifyAuthenticode(samples.Sample("good", ".exe")));
            Assert.True(SigningVerification.VerifySignedByHP(samples.Sample("good", ".exe")));
        }

        [Theory]
        [InlineData("tampered", false)]
        [InlineData("untrusted", false)]
        [InlineData("other", true)]
        public void SigningVerification_RefusesTamperedUntrustedAndForeignSigned(string sample, bool validSignature)
        {
            Assert.Equal(validSignature, SigningVerification.VerifyAuthenticode(samples.Sample(sample, ".exe")));
            Assert.False(SigningVerification.VerifySignedByHP(samples.Sample(sample, ".exe")));
        }

        [Fact]
        public void PeEmbeddedSignature_AcceptsCompanySignedSoftPaq()
        {
            Assert.True(new PeEmbeddedSignature().ValidSignedByHp(samples.Sample("good", ".exe"), false));
        }

        [Theory]
        [InlineData("tampered")]
        [InlineData("untrusted")]
        [InlineData("other")]
        public void PeEmbeddedSignature_RefusesTamperedUntrustedAndForeignSigned(string sample)
        {
            Assert.False(new PeEmbeddedSignature().ValidSignedByHp(samples.Sample(sample, ".exe"), false));
        }

        [Fact]
        public void ValidateXmlFileSignature_AcceptsCompanySignedTemplate()
        {
            Assert.True(XMLHelper.ValidateXmlFileSignature(samples.Sample("good", ".xml")));
        }

        [Theory]
        [InlineData("tampered")]
        [InlineData("untrusted")]
        [InlineData("other")]
        public void ValidateXmlFileSignature_RefusesTamperedUntrustedAndForeignSigned(string sample)
        {
            Assert.False(XMLHelper.ValidateXmlFileSignature(samples.Sample(sample, ".xml")));
        }

        [Fact]
        public void CabSoftPaqOffset_FindsTheAppendedCabinet()
        {
            string error;
            Assert.Equal(samples.CabinetOffset, CabSoftPaqOffset.GetOffset(samples.Sample("good", ".exe"), out error));
            Assert.Equal(string.Empty, error);
        }
    }
}
