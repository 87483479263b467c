namespace Rebex.Security.Cryptography
{
    /// <summary>
    /// Public and private parameters for Diffie-Hellman algorithm.
    /// </summary>
    [System.Serializable]
    public struct DiffieHellmanParameters
    {
        /// <summary>
        /// The prime to use.
        /// </summary>
        public byte[] P;

        /// <summary>
        /// The generator to use.
        /// </summary>
        public byte[] G;

        /// <summary>
        /// The private portion.
        /// </summary>
        public byte[] X;

        /// <summary>
        /// The public-key portion.
        /// </summary>
        public byte[] Y;
    }
}
