/*
 * Checks Windows Authenticode signatures on files and, optionally, whether the signing certificate
 * names a given organisation. VerifyFileSignature builds the trust structures in unmanaged memory
 * by hand, calls WinVerifyTrust, and frees the memory afterwards. The public methods add exception
 * handling. The company checks only read the certificate subject after the trust check succeeds.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace IXVEVO.Client.Common
{
    public class SigningVerification
    {
        private static string hpCompanyName = "Northwind Devices Inc.";
        private static string msCompanyName = "Microsoft Corporation";

        private static readonly Guid WinTrustActionGenericVerifyV2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");

        [DllImport("wintrust.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern uint WinVerifyTrust(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID, IntPtr pWVTData);

        // Builds WINTRUST_FILE_INFO and WINTRUST_DATA in unmanaged memory and asks Windows to verify the Authenticode signature and chain.
        private static bool VerifyFileSignature(string target)
        {
            // The offsets are computed for the current pointer width and rounded up to a multiple
            // of p. For p=8, unionOffset=(24+12+7)/8*8=40, stateDataOffset=(40+8+4+7)/8*8=56 and
            // dataSize=80. For p=4 they are 24, 32 and 48.
            int p = IntPtr.Size;
            int fileInfoSize = 4 * p;
            int unionOffset = (3 * p + 12 + p - 1) / p * p;
            int stateDataOffset = (unionOffset + p + 4 + p - 1) / p * p;
            int dataSize = stateDataOffset + 2 * p + 8;
            IntPtr path = Marshal.StringToHGlobalUni(target);
            IntPtr fileInfo = Marshal.AllocHGlobal(fileInfoSize);
            IntPtr data = Marshal.AllocHGlobal(dataSize);
            try
            {
                // Both blocks are zero-filled first, so every field not written below stays zero
                // rather than holding leftover heap bytes.
                Marshal.Copy(new byte[fileInfoSize], 0, fileInfo, fileInfoSize);
                Marshal.Copy(new byte[dataSize], 0, data, dataSize);
                Marshal.WriteInt32(fileInfo, 0, fileInfoSize);
                Marshal.WriteIntPtr(fileInfo, p, path);
                Marshal.WriteInt32(data, 0, dataSize);
                Marshal.WriteInt32(data, 3 * p, 2);      // WTD_UI_NONE
                Marshal.WriteInt32(data, 3 * p + 4, 0);  // WTD_REVOKE_NONE
                Marshal.WriteInt32(data, 3 * p + 8, 1);  // WTD_CHOICE_FILE
                Marshal.WriteIntPtr(data, unionOffset, fileInfo);
                // Only a status of zero counts as verified; any other returned status gives false.
                return WinVerifyTrust(IntPtr.Zero, WinTrustActionGenericVerifyV2, data) == 0;
            }
            finally
            {
                // The blocks are freed in the finally, so they are released whether the call
                // returns or throws.
                Marshal.FreeHGlobal(data);
                Marshal.FreeHGlobal(fileInfo);
                Marshal.FreeHGlobal(path);
            }
        }

        // True when the file's Authenticode signature and chain verify, whoever signed it.
        public static bool VerifyAuthenticode(string target)
        {
            try
            {
                return VerifyFileSignature(target);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// True only when the chain verifies and the certificate's organisation equals the stored
        /// name exactly.
        /// </summary>
        public static bool VerifySignedByHP(string target)
        {
            return VerifySignedByCompany(target, hpCompanyName);
        }

        public static bool VerifySignedByMicrosoft(string target)
        {
            return VerifySignedByCompany(target, msCompanyName);
        }

        static private bool VerifySignedByCompany(string target, string companyName)
        {
            bool retVal = false;
            try
            {
                // The trust check runs first, so a matching subject on an unverified file never
                // yields true.
                if (!VerifyFileSignature(target))
                {
                    return false;
                }

                X509Certificate cert = X509Certificate.CreateFromSignedFile(target);
                // Format(true) puts each name component on its own line; splitting on CR and LF
                // gives one component per entry.
                string[] subjectParts = new X509Certificate2(cert).SubjectName.Format(true)
                    .Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                // The match is exact after trimming, so a longer name or the name inside another
                // attribute does not match.
                if (!subjectParts.Any(part => part.Trim() == "O=" + companyName))
                {
                    retVal = false;
                }

                else
                {
                    retVal = true;
                }
            }
            catch (Exception)
            {
                // Any exception, such as from reading the certificate of an unsigned file, is
                // reported as not signed by the company.
                return false;
            }

            return retVal;
        }
    }
}
