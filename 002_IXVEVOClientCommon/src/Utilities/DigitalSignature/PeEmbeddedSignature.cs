using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;

namespace IXVEVO.Common.Utilities.DigitalSignature
{
    /// <summary>
    /// Checks the Authenticode signature embedded in a PE file (a SoftPaq, for instance).
    /// </summary>
    public class PeEmbeddedSignature
    {
        private const string SpcIndirectDataContentOid = "1.3.6.1.4.1.311.2.1.4";
        private const ushort WinCertTypePkcsSignedData = 2;

        /// <summary>
        /// True when the file's embedded signature verifies (the Authenticode hash over the file,
        /// the PKCS#7 signature, the chain to a trusted root) and its signer is the company.
        /// </summary>
        /// <param name="filePath">The PE file.</param>
        /// <param name="checkRevocation">Whether the chain's revocation is checked online.</param>
        public bool ValidSignedByHp(string filePath, bool checkRevocation)
        {
            try
            {
                using (FileStream stream = File.OpenRead(filePath))
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    stream.Position = 0x3C;
                    long peHeader = reader.ReadInt32();
                    stream.Position = peHeader;
                    if (reader.ReadUInt32() != 0x00004550)
                    {
                        return false;
                    }

                    // The optional header follows the 4-byte signature and the 20-byte file header;
                    // the security entry is data directory 4, 8 bytes each.
                    long optionalHeader = peHeader + 24;
                    stream.Position = optionalHeader;
                    ushort magic = reader.ReadUInt16();
                    if (magic != 0x10B && magic != 0x20B)
                    {
                        return false;
                    }

                    long checksumField = optionalHeader + 64;
                    long securityEntry = optionalHeader + (magic == 0x20B ? 112 : 96) + 4 * 8;
                    stream.Position = securityEntry;
                    long tableOffset = reader.ReadUInt32();
                    long tableSize = reader.ReadUInt32();
                    // The certificate table must close the file, so that no byte goes unhashed.
                    if (tableOffset == 0 || tableOffset + tableSize != stream.Length)
                    {
                        return false;
                    }

                    stream.Position = tableOffset;
                    int certificateLength = reader.ReadInt32();
                    reader.ReadUInt16();
                    if (reader.ReadUInt16() != WinCertTypePkcsSignedData || certificateLength <= 8 || certificateLength > tableSize)
                    {
                        return false;
                    }

                    SignedCms signedCms = new SignedCms();
                    signedCms.Decode(reader.ReadBytes(certificateLength - 8));
                    if (signedCms.ContentInfo.ContentType.Value != SpcIndirectDataContentOid)
                    {
                        return false;
                    }

                    // Throws when a signer's signature or the signed content's digest is wrong.
                    signedCms.CheckSignature(true);
                    SignerInfo signer = signedCms.SignerInfos[0];

                    // Authenticode hashes the file without its checksum field, its security entry
                    // and the certificate table.
                    using (HashAlgorithm hash = HashAlgorithm.Create(signer.DigestAlgorithm.FriendlyName))
                    {
                        HashRange(hash, stream, 0, checksumField);
                        HashRange(hash, stream, checksumField + 4, securityEntry);
                        HashRange(hash, stream, securityEntry + 8, tableOffset);
                        hash.TransformFinalBlock(new byte[0], 0, 0);
                        if (!hash.Hash.SequenceEqual(GetSignedDigest(signedCms.ContentInfo.Content)))
                        {
                            return false;
                        }
                    }

                    return SignerTrust.IsCompanySigner(signer.Certificate, signedCms.Certificates, checkRevocation);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static void HashRange(HashAlgorithm hash, Stream stream, long from, long to)
        {
            byte[] buffer = new byte[1 << 16];
            stream.Position = from;
            while (from < to)
            {
                int read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, to - from));
                if (read <= 0)
                {
                    throw new EndOfStreamException();
                }

                hash.TransformBlock(buffer, 0, read, null, 0);
                from += read;
            }
        }

        // SpcIndirectDataContent ::= SEQUENCE { data SpcAttributeTypeAndOptionalValue,
        // messageDigest DigestInfo }, DigestInfo ::= SEQUENCE { digestAlgorithm, digest OCTET STRING }.
        private static byte[] GetSignedDigest(byte[] content)
        {
            int position = 0;
            ReadHeader(content, ref position, 0x30);
            int length = ReadHeader(content, ref position, 0x30);
            position += length;
            ReadHeader(content, ref position, 0x30);
            length = ReadHeader(content, ref position, 0x30);
            position += length;
            length = ReadHeader(content, ref position, 0x04);
            byte[] digest = new byte[length];
            Array.Copy(content, position, digest, 0, length);
            return digest;
        }

        // Reads a DER tag and length; leaves position at the value and returns its length.
        private static int ReadHeader(byte[] der, ref int position, byte tag)
        {
            if (der[position++] != tag)
            {
                throw new CryptographicException("Unexpected signed content.");
            }

            int length = der[position++];
            if (length > 0x80)
            {
                int count = length & 0x7F;
                for (length = 0; count > 0; count--)
                {
                    length = (length << 8) | der[position++];
                }
            }

            return length;
        }
    }
}
