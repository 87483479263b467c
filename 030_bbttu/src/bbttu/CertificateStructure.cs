/*
 * Models a signed certificate as three parts: the raw to-be-signed bytes, the outer signature
 * algorithm and the signature bit string. The building constructor assembles a dtfzm from the
 * authority, serial, subject, key, validity and extensions, encodes it, and has an rykua signer
 * sign those bytes. The decoding paths let imspx collect the three children. puphh then checks
 * them, decodes the to-be-signed bytes into a dtfzm, and requires its algorithm to match the outer
 * one. Accessors read from that decoded dtfzm, while hashing and verification use the raw tbsData
 * bytes.
 */
using System;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Pkcs;

namespace bbttu
{
    internal class CertificateStructure : dghzq
    {
        vkcao tbsData;
        AlgorithmIdentifier signatureAlgorithm;
        Asn1BitString signature;
        dtfzm tbsCertificate;
        /// <summary>
        /// This is set when the first child carries tag qrigz, so that TryLoad can return null
        /// instead of rethrowing.
        /// </summary>
        bool isNotCertificate;

        internal CertificateStructure(rykua signer,
            DistinguishedName authority, byte[] serialNumber, DistinguishedName subject, PublicKeyInfo publicKey,
            CertificateExtensionCollection extensions, DateTime effectiveDate, DateTime expirationDate)
        {
            // The signer's algorithm is read first because the to-be-signed structure embeds it,
            // and puphh later rejects certificates whose inner and outer algorithms differ.
            signatureAlgorithm = signer.ansrx;

            tbsCertificate = new dtfzm(authority, serialNumber, subject, publicKey, signatureAlgorithm,
                new Validity(effectiveDate, expirationDate));

            foreach (CertificateExtension extension in extensions)
                tbsCertificate.shyat.Add(extension);

            // The signature covers exactly these encoded bytes, which are then kept in tbsData, so
            // ComputeTbsHash and VerifySignature later work on the same bytes that were signed.
            byte[] tbs = EncodeTbsCertificate();
            byte[] sig = signer.xgyqc(tbs);

            tbsData = new vkcao(tbs);
            signature = new Asn1BitString(sig, 0);
        }

        internal byte[] EncodeTbsCertificate()
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                DerEncoder writer = new DerEncoder(ms);
                writer.nwsnd();
                writer.dgtym(tbsCertificate);
                writer.rmfjf();
                writer.cxwdr();

                return ms.ToArray();
            }
        }

        public CertificateStructure(byte[] data)
        {
            DerDecoder.wwyqv(this, data);
        }

        private CertificateStructure()
        {
        }

        /// <summary>
        /// Returns null only when decoding fails with a CryptographicException after the first
        /// child was tagged qrigz. Any other CryptographicException is rethrown, and other
        /// exception types are not caught.
        /// </summary>
        public static CertificateStructure TryLoad(byte[] der)
        {
            CertificateStructure instance = new CertificateStructure();

            try
            {
                DerDecoder.wwyqv(instance, der);
                return instance;
            }
            catch (CryptographicException)
            {
                if (instance.isNotCertificate)
                    return null;

                throw;
            }
        }

        public byte[] GetSerialNumber()
        {
            return sjeli.jiggq(tbsCertificate.uwaac);
        }

        public AlgorithmIdentifier SignatureAlgorithm
        {
            get { return signatureAlgorithm; }
        }

        public DistinguishedName Issuer
        {
            get { return tbsCertificate.vuzxr; }
        }

        public DistinguishedName Subject
        {
            get { return tbsCertificate.pplhz; }
        }

        public AlgorithmIdentifier KeyAlgorithm
        {
            get { return tbsCertificate.tekkj.KeyAlgorithm; }
        }

        public byte[] GetPublicKeyInfo()
        {
            return tbsCertificate.tekkj.ToBytes();
        }

        public DateTime EffectiveDate
        {
            get { return tbsCertificate.voeln.NotBefore; }
        }

        public DateTime ExpirationDate
        {
            get { return tbsCertificate.voeln.NotAfter; }
        }

        public CertificateExtensionCollection Extensions
        {
            get { return tbsCertificate.shyat; }
        }

        public byte[] ComputeTbsHash()
        {
            // The hash algorithm comes from the outer signature algorithm and is applied to the
            // stored to-be-signed bytes, not to a re-encoding of tbsCertificate.
            return HashingAlgorithm.ComputeHash(signatureAlgorithm.auppd(true), tbsData.gvcgy);
        }

        public bool VerifySignature(Certificate cert)
        {
            // Checks the stored signature against the stored to-be-signed bytes with the given
            // certificate's key, using Pkcs format and the hash from the outer algorithm.
            return cert.VerifyMessage(tbsData.gvcgy, signature.ssnwm, new SignatureParameters()
            {
                Format = SignatureFormat.Pkcs,
                HashAlgorithm = signatureAlgorithm.auppd(true),
            });
        }

        public byte[] GetSignature()
        {
            return sjeli.jiggq(signature.ssnwm);
        }

        public int GetVersion()
        {
            return tbsCertificate.iprvw();
        }

        void dghzq.uwbbg(txldd tag, bool constructed, int index)
        {
            DerDecoder.livxh(txldd.jjqjw, tag, constructed);
        }

        /// <summary>
        /// Children are taken in order: to-be-signed data at index 0, algorithm at 1 and signature
        /// at 2. Any further index gets null.
        /// </summary>
        dghzq dghzq.imspx(txldd tag, bool constructed, int index)
        {
            switch (index)
            {
                case 0:
                    if (tag == txldd.qrigz)
                    {
                        isNotCertificate = true;
                        return null;
                    }
                    return tbsData = new vkcao();
                case 1:
                    return signatureAlgorithm = new AlgorithmIdentifier();
                case 2:
                    return signature = new Asn1BitString();
            }
            return null;
        }

        void dghzq.jadec(byte[] data, int offset, int count)
        {
        }

        void dghzq.puphh()
        {
            if (tbsData == null)
                throw new CryptographicException("TBSCertificate not found in certificate.");

            if (signatureAlgorithm == null)
                throw new CryptographicException("Signature algorithm not found in certificate.");

            if (signature == null)
                throw new CryptographicException("Signature not found in certificate.");

            // The to-be-signed structure is decoded only after all three outer parts are present,
            // and it is decoded from the raw bytes kept in tbsData.
            tbsCertificate = new dtfzm();
            DerDecoder.wwyqv(tbsCertificate, tbsData.gvcgy);

            // Both algorithm identifiers are re-encoded to DER and the two encodings are compared
            // with Asn1Integer.xbtil. A mismatch rejects the certificate.
            byte[] outerAlgorithm = DerEncoder.nhvob(signatureAlgorithm);
            byte[] innerAlgorithm = DerEncoder.nhvob(tbsCertificate.nqwbm);
            if (!Asn1Integer.xbtil(outerAlgorithm, innerAlgorithm))
                throw new CryptographicException("Signature algorithms do not match.");
        }

        void dghzq.pujiw(DerEncoder writer)
        {
            writer.jenbj(new dghzq[] { tbsData, signatureAlgorithm, signature });
        }
    }
}
