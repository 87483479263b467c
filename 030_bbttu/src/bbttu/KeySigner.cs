/*
 * Signs data either with a bare asymmetric key or through a certificate's own signing, and reports
 * the matching signature algorithm identifier through ansrx. Each constructor sets only one of
 * certificate and key, and xgyqc uses the certificate whenever it is non-null. The format is
 * PureEdDsa for EdDsa or ED25519 keys and Pkcs otherwise.
 */
using System.Security.Cryptography;
using Rebex.Security.Cryptography;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Pkcs;

namespace bbttu
{
    internal class KeySigner : rykua
    {
        readonly Certificate certificate;
        readonly AsymmetricKeyAlgorithm key;
        readonly AlgorithmIdentifier signatureAlgorithm;
        readonly SignatureFormat signatureFormat;

        public AlgorithmIdentifier ansrx
        {
            get { return signatureAlgorithm; }
        }

        public KeySigner(AsymmetricKeyAlgorithm algorithm, SignatureHashAlgorithm? signatureHashAlgorithm)
        {
            key = algorithm;
            signatureAlgorithm = algorithm.cpnjs(signatureHashAlgorithm);
            signatureFormat = algorithm.Algorithm == AsymmetricKeyAlgorithmId.EdDsa ? SignatureFormat.PureEdDsa : SignatureFormat.Pkcs;
        }

        public KeySigner(Certificate certificationAuthority, SignatureHashAlgorithm? signatureHashAlgorithm)
        {
            certificate = certificationAuthority;
            signatureAlgorithm = AlgorithmIdentifier.zdyyh(certificationAuthority.pswxh(), signatureHashAlgorithm);
            signatureFormat = certificationAuthority.KeyAlgorithm == KeyAlgorithm.ED25519 ? SignatureFormat.PureEdDsa : SignatureFormat.Pkcs;
        }

        /// <summary>
        /// CertificateStructure passes the whole encoded to-be-signed bytes here, not a digest. The
        /// hash algorithm named in the parameters comes from the same identifier that ansrx
        /// reports.
        /// </summary>
        public byte[] xgyqc(byte[] hash)
        {
            SignatureParameters parameters = new SignatureParameters()
            {
                Format = signatureFormat,
                HashAlgorithm = signatureAlgorithm.auppd(true),
            };

            return certificate != null
                 ? certificate.SignMessage(hash, parameters)
                 : key.SignMessage(hash, parameters);
        }
    }
}
