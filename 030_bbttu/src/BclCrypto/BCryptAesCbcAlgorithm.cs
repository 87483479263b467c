using System.Security.Cryptography;
using bbttu;
using ruszt = bbttu.BCryptSymmetricAlgorithm;
using pgxrq = bbttu.BCryptSymmetricAlgorithmDescriptor;

namespace BclCrypto
{
    internal class BCryptAesCbcAlgorithm : ruszt
    {
        /// <summary>
        /// Default AES algorithm in CBC chaining mode.
        /// </summary>
        internal BCryptAesCbcAlgorithm()
            : base(ooipp.nfcli, CipherMode.CBC)
        {
        }

        /// <summary>
        /// Lets a caller supply its own algorithm descriptor instead of the CBC default.
        /// </summary>
        internal BCryptAesCbcAlgorithm(pgxrq bCryptSymmetricAlgorithmDescriptor)
            : base(bCryptSymmetricAlgorithmDescriptor)
        {
        }
    }
}
