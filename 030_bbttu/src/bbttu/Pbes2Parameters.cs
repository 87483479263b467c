/*
 * Holds the two algorithm identifiers of a PBES2 parameter set, key derivation first and
 * encryption second, and links them to the DER reader and writer through the dghzq interface. When
 * decoding, the parameterless constructor leaves both fields null. imspx creates each identifier
 * when its element index is reached, and puphh then rejects the result if either one is still
 * missing. When encoding, pujiw hands both to the writer in that same order.
 */
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using Rebex.Security.Cryptography;
namespace bbttu
{
    internal class Pbes2Parameters: dghzq
    {
        private Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier keyDerivationAlgorithm;
        private Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier encryptionAlgorithm;
        public Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier frvkk
        {
            get
            {
                return keyDerivationAlgorithm;
            }
        }
        public Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier adhul
        {
            get
            {
                return encryptionAlgorithm;
            }
        }
        public Pbes2Parameters()
        {
        }
        public Pbes2Parameters(Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier keyDerivationAlgorithm, Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier encryptionAlgorithm)
        {
            this.keyDerivationAlgorithm = keyDerivationAlgorithm;
            this.encryptionAlgorithm = encryptionAlgorithm;
        }
        void dghzq.uwbbg(txldd tag, bool constructed, int index)
        {
            DerDecoder.livxh(txldd.jjqjw, tag, constructed);
        }
        dghzq dghzq.imspx(txldd tag, bool constructed, int index)
        {
            // Index 0 and index 1 each get a fresh AlgorithmIdentifier that is stored before it is
            // returned, so the values the decoder fills in end up in the fields; any later index
            // returns null.
            if (index == 0)
            {
                keyDerivationAlgorithm = new Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier();
                return keyDerivationAlgorithm;
            }
            if (index == 1)
            {
                encryptionAlgorithm = new Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier();
                return encryptionAlgorithm;
            }
            return null;
        }
        void dghzq.jadec(byte[] buffer, int offset, int count)
        {
        }
        void dghzq.puphh()
        {
            // Each missing field gets its own message, and the key derivation check runs first.
            if (keyDerivationAlgorithm == null)
            {
                throw new CryptographicException("Key derivation algorithm not found in PBES2Parameters.");
            }
            if (encryptionAlgorithm == null)
            {
                throw new CryptographicException("Key encryption algorithm not found in PBES2Parameters.");
            }
        }
        void dghzq.pujiw(DerEncoder writer)
        {
            writer.jenbj(new dghzq[] { keyDerivationAlgorithm, encryptionAlgorithm });
        }
    }
}
