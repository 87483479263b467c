/*
 * Parses a DER-encoded SPKAC request and checks it against an expected challenge. The constructor
 * hands the request bytes and this object to DerDecoder.wwyqv. The bbttu.dghzq members then fill
 * three fields: the inner encoded structure, the signature algorithm and the signature. Once those
 * are present, the inner bytes are decoded into publicKeyAndChallenge, and both PublicKey and
 * Validate read from it.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Security.Cryptography.Pkcs
{
    public class SignedPublicKeyAndChallenge : bbttu.dghzq
    {
        private bbttu.vkcao encodedPublicKeyAndChallenge;

        private AlgorithmIdentifier signatureAlgorithm;

        private bbttu.Asn1BitString signature;

        private bbttu.PublicKeyAndChallenge publicKeyAndChallenge;

        public SignedPublicKeyAndChallenge (byte[]? request)
        {
            bbttu.DerDecoder.wwyqv (this, request);
        }

        /// <summary>
        /// Returns false as soon as signature verification fails, so the challenge is compared only
        /// after the signature is valid. The comparison is an ordinal, case-sensitive string
        /// equality, and a null argument matches only a null stored challenge.
        /// </summary>
        public bool Validate (string? challenge)
        {
            using (AsymmetricKeyAlgorithm asymmetricKeyAlgorithm = new AsymmetricKeyAlgorithm ()) {
                asymmetricKeyAlgorithm.ImportKey (publicKeyAndChallenge.PublicKey);
                SignatureParameters parameters = new SignatureParameters ();
                // The hash algorithm is taken from the signature's algorithm identifier.
                HashingAlgorithmId hashingAlgorithmId = signatureAlgorithm.auppd (true);
                parameters.HashAlgorithm = hashingAlgorithmId;
                // The signature is checked against the inner structure's bytes exactly as they
                // were received.
                byte[] signedData = encodedPublicKeyAndChallenge.gvcgy;
                if (!asymmetricKeyAlgorithm.VerifyMessage (signedData, signature.ssnwm, parameters))
                    return false;
            }
            if (publicKeyAndChallenge.Challenge != challenge)
                return false;
            return true;
        }

        public PublicKeyInfo? PublicKey {
            get {
                return publicKeyAndChallenge.PublicKey;
            }
        }

        [Obsolete ("This property has been deprecated and will be removed. Use PublicKey property instead.", true)]
        [EditorBrowsable (EditorBrowsableState.Never)]
        [Browsable (false)]
        public SubjectPublicKeyInfo? PublicKeyInfo => throw new NotSupportedException ("This property is no longer supported. Use PublicKey property instead.");

        void bbttu.dghzq.uwbbg (bbttu.txldd p0, bool p1, int p2)
        {
            bbttu.DerDecoder.livxh (bbttu.txldd.jjqjw, p0, p1);
        }

        bbttu.dghzq? bbttu.dghzq.imspx (bbttu.txldd p0, bool p1, int p2)
        {
            // Maps element index 0, 1 and 2 to a fresh field object, which is then returned for
            // filling. Any other index gets null.
            switch (p2) {
            case 0:
                encodedPublicKeyAndChallenge = new bbttu.vkcao ();
                return encodedPublicKeyAndChallenge;
            case 1:
                signatureAlgorithm = new AlgorithmIdentifier ();
                return signatureAlgorithm;
            case 2:
                signature = new bbttu.Asn1BitString ();
                return signature;
            default:
                return null;
            }
        }

        void bbttu.dghzq.jadec (byte[]? p0, int p1, int p2)
        {
        }

        void bbttu.dghzq.puphh ()
        {
            // Each of the three elements is required, and a missing one raises
            // CryptographicException.
            if (encodedPublicKeyAndChallenge == null)
                throw new CryptographicException ("Public key and challenge not found in SPKAC.");
            if (signatureAlgorithm == null)
                throw new CryptographicException ("Signature algorithm not found in SPKAC.");
            if (signature == null)
                throw new CryptographicException ("Signature not found in SPKAC.");
            // The public key and challenge come from a second decode of the saved inner bytes.
            publicKeyAndChallenge = new bbttu.PublicKeyAndChallenge ();
            bbttu.DerDecoder.wwyqv (publicKeyAndChallenge, encodedPublicKeyAndChallenge.gvcgy);
        }

        void bbttu.dghzq.pujiw (bbttu.DerEncoder p0)
        {
            // Writes the three elements in the order that imspx numbers them.
            p0.jenbj (new bbttu.dghzq[3] { encodedPublicKeyAndChallenge, signatureAlgorithm, signature });
        }
    }
}
