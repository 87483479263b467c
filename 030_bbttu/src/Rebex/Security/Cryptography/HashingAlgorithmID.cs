namespace Rebex.Security.Cryptography
{
    /// <summary>Specifies the id of the hashing algorithm.</summary>
    public enum HashingAlgorithmId
    {
        /// <summary>SHA-1 hashing algorithm.</summary>
        SHA1 = 1,

        /// <summary>SHA-224 hashing algorithm.</summary>
        SHA224 = 2,

        /// <summary>SHA-256 hashing algorithm.</summary>
        SHA256 = 3,

        /// <summary>SHA-384 hashing algorithm.</summary>
        SHA384 = 4,

        /// <summary>SHA-512 hashing algorithm.</summary>
        SHA512 = 5,

        /// <summary>MD4 hashing algorithm.</summary>
        MD4 = 6,

        /// <summary>MD5 hashing algorithm.</summary>
        MD5 = 7,
    }

    /// <summary>Specifies the mode on how to use the encryption/decryption key.</summary>
    public enum HashingAlgorithmKeyMode
    {
        /// <summary>Use key for symmetric key encryption/decryprion algorithm.</summary>
        None = 0,

        /// <summary>Use key for MAC algorithm.</summary>
        HMAC = 1,
    }
}
