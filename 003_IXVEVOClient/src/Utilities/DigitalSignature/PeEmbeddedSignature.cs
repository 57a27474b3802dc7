using IXVEVO.Client.Common;

namespace IXVEVO.Common.Utilities.DigitalSignature
{
    /// <summary>
    /// Checks the Authenticode signature embedded in a PE file (a SoftPaq, for instance).
    /// </summary>
    public class PeEmbeddedSignature
    {
        /// <summary>
        /// True when the file's embedded signature and its chain verify and its signer is the
        /// company: SigningVerification's check, which does not check revocation.
        /// </summary>
        /// <param name="filePath">The PE file.</param>
        /// <param name="checkRevocation">Not used: the check never asks for revocation.</param>
        public bool ValidSignedByHp(string filePath, bool checkRevocation)
        {
            return SigningVerification.VerifySignedByHP(filePath);
        }
    }
}
