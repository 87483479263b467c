/*
 * Holds a public key info and a challenge string, and reads and writes them as two elements in
 * that order through dghzq. imspx creates the key for index 0 and the challenge for index 1. puphh
 * throws CryptographicException if either was never created, and pujiw writes both back in the
 * same order.
 */
#nullable enable
using System.Security.Cryptography;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex;
using Rebex.Security.Cryptography.Pkcs;

namespace bbttu
{
    internal class PublicKeyAndChallenge : dghzq
    {
        private PublicKeyInfo? publicKey;

        private CcpString? challenge;

        internal PublicKeyAndChallenge ()
        {
        }

        public string? Challenge {
            get {
                return challenge.ToString ();
            }
        }

        /// <summary>
        /// The RSA parameters come straight from the stored public key info, so the key must have
        /// been read first.
        /// </summary>
        public RSAParameters GetRSAParameters ()
        {
            return publicKey.GetRSAParameters ();
        }

        public PublicKeyInfo? PublicKey {
            get {
                return publicKey;
            }
        }

        void dghzq.uwbbg (txldd p0, bool p1, int p2)
        {
            DerDecoder.livxh (txldd.jjqjw, p0, p1);
        }

        dghzq? dghzq.imspx (txldd p0, bool p1, int p2)
        {
            switch (p2) {
            case 0:
                publicKey = new PublicKeyInfo ();
                return publicKey;
            case 1:
                challenge = new CcpString ();
                return challenge;
            default:
                return null;
            }
        }

        void dghzq.jadec (byte[]? p0, int p1, int p2)
        {
        }

        void dghzq.puphh ()
        {
            if (publicKey == null)
                throw new CryptographicException ("Public key info not found in public key and challenge.");
            if (challenge == null)
                throw new CryptographicException ("Challenge not found in public key and challenge.");
        }

        void dghzq.pujiw (DerEncoder p0)
        {
            p0.jenbj (new dghzq[2] { publicKey, challenge });
        }
    }
}
