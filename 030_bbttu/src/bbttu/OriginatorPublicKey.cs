/*
 * Holds an algorithm identifier and a public key as a two-child structure that is decoded and
 * encoded through dghzq. It follows the same pattern as IssuerAndSerialNumber: a tag check against
 * txldd.jjqjw, index 0 for the AlgorithmIdentifier and index 1 for the vkcao key, null checks in
 * puphh, and a two-element write in pujiw.
 */
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace bbttu
{
    internal class OriginatorPublicKey : dghzq
    {
        private AlgorithmIdentifier algorithm;

        private vkcao publicKey;

        public AlgorithmIdentifier cbpbs => algorithm;

        /// <summary>
        /// If the object was never decoded, publicKey is null and this getter throws
        /// NullReferenceException.
        /// </summary>
        public byte[] qecix => publicKey.gvcgy;

        void dghzq.uwbbg(txldd tag, bool constructed, int position)
        {
            DerDecoder.livxh(txldd.jjqjw, tag, constructed);
        }

        dghzq dghzq.imspx(txldd tag, bool constructed, int index)
        {
            switch (index)
            {
                case 0:
                    algorithm = new AlgorithmIdentifier();
                    return algorithm;
                case 1:
                    publicKey = new vkcao();
                    return publicKey;
                default:
                    return null;
            }
        }

        void dghzq.jadec(byte[] buffer, int offset, int count)
        {
        }

        void dghzq.puphh()
        {
            if (algorithm == null)
            {
                throw new CryptographicException("Originator identifier does not contain an algorithm.");
            }

            if (publicKey == null)
            {
                throw new CryptographicException("Originator identifier does not contain a public key.");
            }
        }

        void dghzq.pujiw(DerEncoder writer)
        {
            // The order here must match the indexes in imspx, so that encoded output decodes back
            // into the same fields.
            writer.mdejv(txldd.jjqjw, new dghzq[2] { algorithm, publicKey });
        }

        public OriginatorPublicKey()
        {
        }
    }
}
