namespace Rebex.Security.Cryptography
{
    /// <summary>
    /// Specifies the padding scheme to use on an asymetric cryptographic operation.
    /// </summary>
    public enum EncryptionPaddingScheme
    {
        /// <summary>Use algorithm default padding scheme.</summary>
        Default = 0,

        /// <summary>PKCS#1 approved padding scheme - RFC 2313.</summary>
        Pkcs1 = 1,

        /// <summary>OAEP padding scheme as defined in PKCS #1 - RFC 8017.</summary>
        Oaep = 2,
    }
}
