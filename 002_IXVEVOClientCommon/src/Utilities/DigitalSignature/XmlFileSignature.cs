/*
 * Loads the XML with whitespace kept, because the signature covers the exact text, then finds its
 * single XML-DSig Signature element and verifies it. The signing certificate must come from the
 * signature's own KeyInfo, name the organisation in CompanyName and build a chain. Any exception
 * during these steps yields false.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace IXVEVO.Common.Utilities.DigitalSignature
{
    /// <summary>
    /// Checks the XML-DSig signature of an XML file (the task-sequence templates).
    /// </summary>
    internal static class XmlFileSignature
    {
        // The organisation (subject O=) that SigningVerification (IXVEVO.Client) also requires.
        private const string CompanyName = "Northwind Devices Inc.";

        /// <summary>
        /// True when the file holds one signature, over the whole document, that verifies with a
        /// certificate of its KeyInfo that is the company's and chains to a root of the platform's
        /// certificate stores.
        /// </summary>
        internal static bool ValidSignedByHp(string fileSpec)
        {
            try
            {
                XmlDocument xml = new XmlDocument { PreserveWhitespace = true };
                xml.Load(fileSpec);
                XmlNodeList signatures = xml.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
                if (signatures.Count != 1)
                {
                    return false;
                }

                SignedXml signedXml = new SignedXml(xml);
                signedXml.LoadXml((XmlElement)signatures[0]);
                foreach (Reference reference in signedXml.SignedInfo.References)
                {
                    // An empty reference URI means the whole containing document; any other
                    // reference would sign only part of it or something outside it, so the file is
                    // rejected.
                    if (reference.Uri != string.Empty)
                    {
                        return false;
                    }
                }

                X509Certificate2Collection certificates = new X509Certificate2Collection();
                foreach (KeyInfoClause clause in signedXml.KeyInfo)
                {
                    if (clause is KeyInfoX509Data data)
                    {
                        foreach (X509Certificate certificate in data.Certificates)
                        {
                            certificates.Add(new X509Certificate2(certificate));
                        }
                    }
                }

                foreach (X509Certificate2 certificate in certificates)
                {
                    // The second argument checks only the signature value, not the certificate.
                    // The first certificate that verifies decides the result, so later ones are
                    // never tried.
                    if (signedXml.CheckSignature(certificate, true))
                    {
                        return IsCompanySigner(certificate, certificates);
                    }
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        private static bool IsCompanySigner(X509Certificate2 signer, X509Certificate2Collection otherCertificates)
        {
            // Format(true) puts each subject part on its own line, as in "CN=...\r\nO=...". One
            // trimmed line must equal O= followed by the company name exactly.
            if (!signer.SubjectName.Format(true).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Any(part => part.Trim() == "O=" + CompanyName))
            {
                return false;
            }

            using (X509Chain chain = new X509Chain())
            {
                // KeyInfo certificates serve only as intermediates; Build still needs a root from
                // the platform's stores, and revocation is not checked.
                chain.ChainPolicy.ExtraStore.AddRange(otherCertificates);
                chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                return chain.Build(signer);
            }
        }
    }
}
