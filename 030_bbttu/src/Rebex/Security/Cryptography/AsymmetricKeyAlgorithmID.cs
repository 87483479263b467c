namespace Rebex.Security.Cryptography
{
    /// <summary>Specifies the id of the public/private key algorithm.</summary>
    public enum AsymmetricKeyAlgorithmId
    {
        /// <summary>RSA algorithm.</summary>
        RSA = 0,

        /// <summary>DSA algorithm.</summary>
        DSA = 1,

        /// <summary>Diffie-Hellman algorithm.</summary>
        DiffieHellman = 3,

        /// <summary>Elliptic Curve Digital Signature Algorithm - algorithm.</summary>
        ECDsa = 5,

        /// <summary>Elliptic Curve Diffie-Hellman algorithm.</summary>
        ECDH = 6,

        /// <summary>EdDSA digital signature scheme with an RFC-recommended set of parameters - RFC 8032.</summary>
        EdDsa = 7,
    }

    /// <summary>
    /// Defines the raw (unencoded) format to be used on import or export of the asymmetric key.
    ///  </summary>
    public enum AsymmetricKeyFormat
    {
        /// <summary>Private key only format.</summary>
        ECPrivateKey = 1,

        /// <summary>Public key only format.</summary>
        RawPublicKey = 2,

        /// <summary>Private and public key pair format.</summary>
        RawPrivateKey = 3,
    }
}
