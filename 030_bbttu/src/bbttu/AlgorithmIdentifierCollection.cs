/*
 * A collection of AlgorithmIdentifier items built with base tag rbsae. During parsing, each
 * element passed to imspx becomes a new AlgorithmIdentifier that is appended to the list and
 * returned.
 */
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace bbttu
{
    internal class AlgorithmIdentifierCollection : CryptographicCollection<AlgorithmIdentifier>, dghzq
    {
        public AlgorithmIdentifierCollection() : base(txldd.rbsae)
        {
        }

        dghzq dghzq.imspx(txldd tag, bool constructed, int index)
        {
            AlgorithmIdentifier algorithm = new AlgorithmIdentifier();
            oueph.Add(algorithm);
            return algorithm;
        }
    }
}
