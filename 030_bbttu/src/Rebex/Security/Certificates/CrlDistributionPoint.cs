namespace Rebex.Security.Certificates
{
    using bbttu;

    /// <summary>
    /// Represents a certificate CRL distribution point.
    /// </summary>
    public class CrlDistributionPoint : dghzq
    {
        /// <summary>
        /// Only the distribution point name is exposed through Url and DirectoryName. Reasons and
        /// crlIssuer are filled during decoding but are never read or encoded.
        /// </summary>
        DistributionPointName distributionPointOrIssuer;
        vkcao reasons;
        vkcao crlIssuer;

        /// <summary>
        /// Gets the distribution point url.
        /// </summary>
        /// <value>
        /// Returns the distribution point url.
        /// </value>
        public string Url
        {
            get
            {
                // Null when the decoded entry had no distribution point part, for example when
                // only a CRL issuer tag was present.
                if (distributionPointOrIssuer == null)
                    return null;

                return distributionPointOrIssuer.Url;
            }
        }

        internal DistinguishedName DirectoryName
        {
            get
            {
                if (distributionPointOrIssuer == null)
                    return null;

                return distributionPointOrIssuer.DirectoryName;
            }
        }

        /// <summary>
        /// Leaves every field null. The collection uses this constructor while decoding, and imspx
        /// fills the fields as the tags arrive.
        /// </summary>
        internal CrlDistributionPoint()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CrlDistributionPoint"/> class.
        /// </summary>
        public CrlDistributionPoint(string url)
        {
            // Sets only the URL. Reasons and CRL issuer stay null, and encoding writes the name
            // alone.
            this.distributionPointOrIssuer = new DistributionPointName();
            distributionPointOrIssuer.Url = url;
        }

        void dghzq.uwbbg(txldd context, bool critical, int idtag)
        {
            DerDecoder.livxh(txldd.jjqjw, context, critical);
        }

        /// <summary>
        /// Creates the specified extension object.
        /// </summary>
        dghzq dghzq.imspx(txldd context, bool critical, int idtag)
        {
            // Each known tag gets a fresh object, wrapped with index 0, 1 or 2. Any other tag
            // returns null.
            switch (idtag)
            {
                case 0x10000: //distributionpoint
                    distributionPointOrIssuer = new DistributionPointName();
                    return new ExplicitlyTaggedElement(this.distributionPointOrIssuer, 0);
                case 0x10001: //reasons
                    reasons = new vkcao();
                    return new ExplicitlyTaggedElement(reasons, 1);
                case 0x10002: //crlissuer
                    crlIssuer = new vkcao();
                    return new ExplicitlyTaggedElement(crlIssuer, 2);

                default:
                    return null;
            }
        }

        void dghzq.jadec(byte[] data, int start, int length)
        {
        }

        /// <summary>
        /// Sets the flag of data completness (that the ASN decoding has finished).
        /// </summary>
        void dghzq.puphh()
        {
        }

        void dghzq.pujiw(DerEncoder enc)
        {
            // Writes a sequence holding only the distribution point name, with index 0. Reasons
            // and crlIssuer are never written.
            enc.jenbj(new dghzq[] { new ExplicitlyTaggedElement(this.distributionPointOrIssuer, 0) });
        }
    }    
}
