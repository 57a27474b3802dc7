namespace CabSoftPaq
{
    using System.Security.Cryptography.X509Certificates;
    using IXVEVO.Client.Common;

    /// <summary>
    /// The SoftPaq library's own entry to the company-signature check; the check itself is
    /// SigningVerification's (Authenticode signature and chain, then the signer's organisation).
    /// </summary>
    public static class SoftPaqSigningVerification
    {
        public enum SigningResult
        {
            HPSigned,
            NotHPSigned
        }

        /// <summary>
        /// Checks that a file carries a valid signature of the company.
        /// </summary>
        /// <param name="fileSpec">The file to check.</param>
        /// <param name="subject">The signer's subject when the check passes; empty otherwise.</param>
        public static SigningResult IsSignedByHP(string fileSpec, out string subject)
        {
            subject = string.Empty;
            if (!SigningVerification.VerifySignedByHP(fileSpec))
            {
                return SigningResult.NotHPSigned;
            }

            subject = X509Certificate.CreateFromSignedFile(fileSpec).Subject;
            return SigningResult.HPSigned;
        }
    }
}
