/*
 * Hashes a file by streaming its contents through SHA-256 rather than loading them whole.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace IXVEVO.Common.Utilities
{
    public static class CryptographyHelper
    {
        /// <summary>
        /// SHA-256 of a file as upper-case hex.
        /// </summary>
        public static string GetSHA256Hash(string fileSpec)
        {
            using (FileStream stream = File.OpenRead(fileSpec))
            using (SHA256 sha256 = SHA256.Create())
            {
                // BitConverter gives pairs like "3F-A0"; dropping the dashes leaves 64 hex digits.
                return BitConverter.ToString(sha256.ComputeHash(stream)).Replace("-", string.Empty);
            }
        }
    }
}
