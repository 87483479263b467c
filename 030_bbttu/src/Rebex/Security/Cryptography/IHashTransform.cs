namespace Rebex.Security.Cryptography {
    /// <summary>
    /// Common interface for a processing object - takes input data, processes them and provides hash value.
    /// </summary>
    public interface IHashTransform : System.IDisposable
    {
        /// <summary>
        /// Gets resultant hash size in bytes.
        /// </summary>
        int HashSize { get; }

        /// <summary>
        /// Appends selected data from the buffer to the end hashed materials.
        /// </summary>
        /// <param name="buffer">Contains inputs to be hashed.</param>
        /// <param name="offset">The zero-based offset into buffer from which legal data begins.</param>
        /// <param name="count">The number of bytes to be hashed.</param>
        void Process(byte[] buffer, int offset, int count);

        /// <summary>
        /// Gets the hash value of all given data since the creation of the object or since Reset was called.
        /// Reset() is called automatically.
        /// </summary>
        /// <returns>Resultant hash.</returns>
        byte[] GetHash();

        /// <summary>
        /// Resets the hash process so that hashing begins from the initial state.
        /// </summary>
        void Reset();
    }
}
