/*
 * Configures the shared BCrypt symmetric base for CBC, either from ooipp.nfcli with CipherMode.CBC
 * or from a given descriptor passed on unchanged.
 */
using System.Security.Cryptography;
using bbttu;

namespace BclCrypto
{
    internal class BCryptAesCbcAlgorithm : BCryptSymmetricAlgorithm
    {
        internal BCryptAesCbcAlgorithm()
            : base(ooipp.nfcli, CipherMode.CBC)
        {
        }

        internal BCryptAesCbcAlgorithm(BCryptSymmetricAlgorithmDescriptor bCryptSymmetricAlgorithmDescriptor)
            : base(bCryptSymmetricAlgorithmDescriptor)
        {
        }
    }
}
