/*
 * Represents the to-be-signed body of a certificate revocation list as an ASN.1 node. The node is
 * either built from an authority certificate or filled by the DER decoder through the dghzq
 * callbacks. During decoding, uwbbg checks the outer tag, and imspx hands out a new child object
 * for each element index, shifting later positions whenever the optional version or nextUpdate
 * appears. puphh then checks the required fields. pujiw writes the fields back in order and leaves
 * out absent optional parts.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using Rebex.Security.Certificates;

namespace bbttu
{
    /// <summary>
    /// Certificate revocation list - an Asn1 item
    /// 
    /// </summary>
    internal class CertificateRevocationListNode : dghzq
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the CertificateRevocationList class with revoked certificates.
        /// </summary>
        /// <param name="authority">The authority certificate containing the Subject field.</param>
        /// <param name="signatureAlgorithm">The signature algorithm to sign the certificate revocation list with.</param>
        internal CertificateRevocationListNode(Rebex.Security.Certificates.Certificate authority, AlgorithmIdentifier signatureAlgorithm, DateTime thisUpdate, DateTime nextUpdate)
        {
            // Because version is set here, pujiw always writes a version element for lists built
            // with this constructor.
            this.version = new Asn1Integer(1);
            this.signatureAlgorithm = signatureAlgorithm;
            this.issuer = new dtqkm(authority.GetSubject());
            this.thisUpdate = new Asn1Time(thisUpdate);
            this.nextUpdate = new Asn1Time(nextUpdate);
        }
        /// <summary>
        /// Used for decoding: fields stay null until imspx creates them.
        /// </summary>
        internal CertificateRevocationListNode() { }
        #endregion

        #region Properties
        public AlgorithmIdentifier baocq
        {
            get { return this.signatureAlgorithm; }
        }

        public DistinguishedName xhiih
        {
            get { return this.issuer.oisil; }
        }

        public DateTime vqvkl
        {
            get { return this.thisUpdate.uiaze(); }
        }

        public DateTime hgtco
        {
            // Without a nextUpdate the value falls back to thisUpdate plus one day, so a
            // thisUpdate of noon gives noon on the following day.
            get { return ((this.nextUpdate != null) ? this.nextUpdate.uiaze() : this.thisUpdate.uiaze().AddDays(1)); }
        }

        public RevokedCertificateCollection qxbic { get { return this.revokedCertificates; } }

        public Rebex.Security.Certificates.CertificateExtensionCollection qakta { get { return this.extensions; } }
        #endregion

        #region ASN.1 Backend

        private Asn1Integer version;
        private AlgorithmIdentifier signatureAlgorithm;
        private dtqkm issuer;
        private Asn1Time thisUpdate;
        private Asn1Time nextUpdate;
        /// <summary>
        /// Counts the optional elements already seen, so the fixed positions in imspx still line up
        /// after them.
        /// </summary>
        private int indexOffset;
        private RevokedCertificateCollection revokedCertificates = new RevokedCertificateCollection();
        private Rebex.Security.Certificates.CertificateExtensionCollection extensions = new Rebex.Security.Certificates.CertificateExtensionCollection();

        void dghzq.uwbbg(txldd tag, bool constructed, int index)
        {
            // Checks the outer element's tag before any children are read.
            DerDecoder.livxh(txldd.jjqjw, tag, constructed);
            
            // Reset so that the position mapping starts fresh for this decode.
            this.indexOffset = 0;
        }

        dghzq dghzq.imspx(txldd tag, bool constructed, int index)
        {
            // Index 65536 yields the explicitly tagged [0] extensions wrapper. Any higher index
            // matches no case in the switch and returns null.
            if (index >= 65536)
            {
                if (index == 65536)
                    return new ExplicitlyTaggedElement(this.extensions, 0);
            }

            // Example with both optional elements present: index 0 is the version and sets offset
            // to 1. Index 1 maps to case 0, the signature algorithm. Index 2 is the issuer and
            // index 3 is thisUpdate. Index 4 is nextUpdate and raises offset to 2. Index 5 maps to
            // case 3 again, the revoked list.
            switch (index - this.indexOffset)
            {
                case 0:
                    // A version is recognized only as the very first element.
                    if (this.indexOffset == 0 && tag == txldd.sfufm)
                    {
                        this.version = new Asn1Integer();
                        this.indexOffset = 1;
                        return this.version;
                    }
                    this.signatureAlgorithm = new AlgorithmIdentifier();
                    return this.signatureAlgorithm;
                case 1: return this.issuer = new dtqkm();
                case 2: return this.thisUpdate = new Asn1Time();
                case 3:
                    // The null check means only the first time-tagged element at this position
                    // becomes nextUpdate.
                    if (tag == txldd.xzzbx || tag == txldd.thyhs)
                        if (this.nextUpdate == null)
                        {
                            this.nextUpdate = new Asn1Time();
                            ++this.indexOffset;
                            return this.nextUpdate;
                        }
                    // Replaces the empty collection created by the field initializer.
                    if (tag == txldd.jjqjw)
                        return this.revokedCertificates = new RevokedCertificateCollection();
                    break;
            }
            // Elements that are not recognized return null.
            return null;
        }

        /// <summary>
        /// The node has no primitive content of its own, so content bytes are ignored.
        /// </summary>
        void dghzq.jadec(byte[] buffer, int offset, int count) { }

        /// <summary>
        /// Runs after decoding to reject input that is missing a required field.
        /// </summary>
        void dghzq.puphh()
        {
            if (this.signatureAlgorithm == null)
                throw new CryptographicException("Signature not found in certificate.");
            if (this.issuer == null)
                throw new CryptographicException("Issuer algorithm not found in certificate.");
            if (this.thisUpdate == null)
                throw new CryptographicException("Update time not found in certificate.");
        }

        void dghzq.pujiw(DerEncoder writer)
        {
            // Items are appended in the order the decoder expects to read them back.
            ArrayList items = new ArrayList();
            if (this.version != null)
                items.Add(this.version);
            items.Add(this.signatureAlgorithm);
            items.Add(this.issuer);
            items.Add(this.thisUpdate);
            if (this.nextUpdate != null)
                items.Add(this.nextUpdate);
            // Empty collections are omitted entirely rather than written as empty elements.
            if (this.revokedCertificates.Count > 0)
                items.Add(this.revokedCertificates);
            if (this.extensions.Count > 0)
                items.Add(new ExplicitlyTaggedElement(this.extensions, 0));
            writer.mdejv(txldd.jjqjw, items);
        }
        #endregion
    }
}
