using System.Security.Cryptography;
using bbttu;

namespace BclCrypto
{
    internal class BCryptAesEcbAlgorithm : ruszt
    {
        /// <summary>
        /// Default AES algorithm in ECB chaining mode.
        /// </summary>
        internal BCryptAesEcbAlgorithm()
            : base(ooipp.nfcli, CipherMode.ECB)
        {
        }

        internal BCryptAesEcbAlgorithm(pgxrq bCryptSymmetricAlgorithmDescriptor)
            : base(bCryptSymmetricAlgorithmDescriptor)
        {
        }

        internal override ICryptoTransform riylp(azwxy operation, byte[] key, byte[] iv)
        {
            // ECB uses no IV, so any IV the caller passes is dropped here.
            return base.riylp(operation, key, null);
        }
    }
}
