/*
 * Configures the shared BCrypt symmetric base for ECB mode and drops any IV when it creates
 * transforms.
 */
using System.Security.Cryptography;
using bbttu;

namespace BclCrypto
{
    internal class BCryptAesEcbAlgorithm : BCryptSymmetricAlgorithm
    {
        internal BCryptAesEcbAlgorithm()
            : base(ooipp.nfcli, CipherMode.ECB)
        {
        }

        internal BCryptAesEcbAlgorithm(BCryptSymmetricAlgorithmDescriptor bCryptSymmetricAlgorithmDescriptor)
            : base(bCryptSymmetricAlgorithmDescriptor)
        {
        }

        internal override ICryptoTransform CreateTransform(azwxy operation, byte[] key, byte[] iv)
        {
            // ECB uses no IV, so the caller's IV is ignored and null is passed to the base.
            return base.CreateTransform(operation, key, null);
        }
    }
}
