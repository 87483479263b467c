namespace Rebex.Security.Certificates
{
    using Rebex.Security.Cryptography;
    using bbttu;

    /// <summary>
    /// Represents a collection of certificate CRL distribution points.
    /// </summary>
    /// <remarks>
    /// Certificate CRL distribution point describes a CRL accessing method.
    /// <para>CRL is a list of revoked certificates. The CRL is signed by the certificate issuer or CRL issuer, and then it is published in the location described by CRL distributions point.</para>
    /// </remarks>
    public class CrlDistributionPointCollection : CryptographicCollection<CrlDistributionPoint>, dghzq
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CrlDistributionPointCollection"/> class.
        /// </summary>
        public CrlDistributionPointCollection() : base(txldd.jjqjw)
        {
        }

        /// <summary>
        /// Creates a new Crl Distribution Point.
        /// </summary>
        dghzq dghzq.imspx(txldd context, bool critical, int idtag)
        {
            // The point is added to the collection before it is returned, so it stays in the
            // collection even if decoding its contents fails later. The context, critical and
            // idtag arguments are not used.
            CrlDistributionPoint dp = new CrlDistributionPoint();
            oueph.Add(dp);
            return dp;
        }

        /// <summary>
        /// Sets the flag of data completness (that the ASN decoding has finished).
        /// </summary>
        void dghzq.puphh()
        {
        }
    }
}
