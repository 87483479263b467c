using System.Security.Cryptography;
using bbttu;
using ruszt = bbttu.BCryptSymmetricAlgorithm;
using pgxrq = bbttu.BCryptSymmetricAlgorithmDescriptor;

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

        internal override ICryptoTransform CreateTransform(azwxy operation, byte[] key, byte[] iv)
        {
            // ECB uses no IV, so any IV the caller passes is dropped here.
            return base.CreateTransform(operation, key, null);
        }
    }
}
