namespace Rebex.Security.Certificates
{
    /// <summary>Hash algorithm used with signature algorithms.</summary>
    public enum SignatureHashAlgorithm
    {
        /// <summary>Other.</summary>
        Unsupported = -1,

        /// <summary>MD5 message digest.</summary>
        MD5 = 0,

        /// <summary>Secure Hash Algorithm - RFC 3370.</summary>
        SHA1 = 1,

        /// <summary>Combines secure hash algorithms MD5 and SHA-1.</summary>
        MD5SHA1 = 2,

        /// <summary>Secure Hash Algorithm - RFC 6234.</summary>
        SHA256 = 4,

        /// <summary>Secure Hash Algorithm - RFC 6234.</summary>
        SHA384 = 5,

        /// <summary>Secure Hash Algorithm - RFC 6234.</summary>
        SHA512 = 6,

        /// <summary>MD4 message digest.</summary>
        MD4 = 7,

        /// <summary>Secure Hash Algorithm - RFC 3874.</summary>
        SHA224 = 8,
    }
}
