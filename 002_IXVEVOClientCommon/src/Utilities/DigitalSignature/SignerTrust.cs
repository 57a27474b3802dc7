using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace IXVEVO.Common.Utilities.DigitalSignature
{
    /// <summary>
    /// Decides whether a signing certificate is the company's and chains to a trusted root.
    /// </summary>
    internal static class SignerTrust
    {
        // The organisation (subject O=) that SigningVerification (IXVEVO.Client) also requires.
        internal const string CompanyName = "Northwind Devices Inc.";

        // The trusted roots: the machine's bundle plus the PEM file this environment variable names.
        private const string SystemRoots = "/etc/ssl/certs/ca-certificates.crt";
        private const string TrustedRootsVariable = "IXVEVO_TRUSTED_ROOTS";

        internal static bool IsCompanySigner(X509Certificate2 signer, X509Certificate2Collection otherCertificates, bool checkRevocation)
        {
            if (!signer.SubjectName.Format(true).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Any(part => part.Trim() == "O=" + CompanyName))
            {
                return false;
            }

            X509Certificate2Collection roots = GetTrustedRoots();
            using (X509Chain chain = new X509Chain())
            {
                chain.ChainPolicy.ExtraStore.AddRange(otherCertificates);
                chain.ChainPolicy.ExtraStore.AddRange(roots);
                chain.ChainPolicy.RevocationMode = checkRevocation ? X509RevocationMode.Online : X509RevocationMode.NoCheck;
                // The roots are given here rather than taken from the platform's store, so an
                // unknown root is no error to the chain; the root it reaches must be one of them.
                chain.ChainPolicy.VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority;
                if (!chain.Build(signer))
                {
                    return false;
                }

                byte[] root = chain.ChainElements[chain.ChainElements.Count - 1].Certificate.RawData;
                return roots.Cast<X509Certificate2>().Any(trusted => trusted.RawData.SequenceEqual(root));
            }
        }

        private static X509Certificate2Collection GetTrustedRoots()
        {
            const string begin = "-----BEGIN CERTIFICATE-----";
            const string end = "-----END CERTIFICATE-----";
            X509Certificate2Collection roots = new X509Certificate2Collection();
            foreach (string file in new[] { SystemRoots, Environment.GetEnvironmentVariable(TrustedRootsVariable) })
            {
                if (string.IsNullOrEmpty(file) || !File.Exists(file))
                {
                    continue;
                }

                string pem = File.ReadAllText(file);
                for (int start = pem.IndexOf(begin); start >= 0; start = pem.IndexOf(begin, start + 1))
                {
                    int body = start + begin.Length;
                    roots.Add(new X509Certificate2(Convert.FromBase64String(pem.Substring(body, pem.IndexOf(end, body) - body))));
                }
            }

            return roots;
        }
    }
}
