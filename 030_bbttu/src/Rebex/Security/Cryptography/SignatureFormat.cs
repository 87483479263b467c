namespace Rebex.Security.Cryptography
{
    /// <summary>
    /// Specifies which format (<see cref="F:Rebex.Security.Cryptography.SignatureFormat.Raw" /> or <see cref="F:Rebex.Security.Cryptography.SignatureFormat.Pkcs" />) should be used during the signature generation / verification.
    /// </summary>
    public enum SignatureFormat
    {
        /// <summary>
        /// Signature generated or verified is in raw format. For example 32 bytes (R and S concatenation) for ECDSA using
        /// SHA-256.
        /// </summary>
        Raw = 1,

        /// <summary>
        /// Signature generated or verified should comply to the PKCS standard. For example PKCS#7 DER structure (RFC 2315).
        /// </summary>
        Pkcs = 2,

        /// <summary>
        /// Signature of the message itself, as pure EdDSA (Ed25519) makes it (RFC 8032).
        /// </summary>
        PureEdDsa = 3,
    }
}
