namespace Rebex.IO
{
    /// <summary>
    /// Specifies which checksum algorithm should be used by <see cref="T:Rebex.IO.FileSystemProvider" />/<see cref="T:Rebex.IO.TransferContext" /> during file transfers.
    /// </summary>
    public enum ChecksumAlgorithm
    {
        /// <summary>
        /// SHA-1 algorithm
        /// </summary>
        SHA1 = 1,

        /// <summary>
        /// SHA-256 algorithm
        /// </summary>
        SHA256 = 3,

        /// <summary>
        /// SHA-384 algorithm
        /// </summary>
        SHA384 = 4,

        /// <summary>
        /// SHA-512 algorithm
        /// </summary>
        SHA512 = 5,

        /// <summary>
        /// MD5 algorithm
        /// </summary>
        MD5 = 7,

        /// <summary>
        /// SHA-224 algorithm
        /// </summary>
        SHA224 = 2,

        /// <summary>
        /// CRC32 algorithm
        /// </summary>
        CRC32 = 9,
    }
}
