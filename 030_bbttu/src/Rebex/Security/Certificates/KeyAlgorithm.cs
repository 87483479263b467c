namespace Rebex.Security.Certificates
{
    /// <summary>Public key algorithm of a certificate.</summary>
    public enum KeyAlgorithm
    {
        /// <summary>Other.</summary>
        Unsupported = -1,

        /// <summary>RSA encryption algorithm (PKCS #1).</summary>
        RSA = 0,

        /// <summary>The X.957 Digital Signature Algorithm.</summary>
        DSA = 1,

        /// <summary>Elliptic Curve Digital Signature Algorithm</summary>
        ECDsa = 3,

        /// <summary>Edwards-curve Digital Signature Algorithm - RFC 8032 - ed25519.</summary>
        ED25519 = 4,
    }
}
