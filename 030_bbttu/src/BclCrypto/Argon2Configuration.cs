using System;
using bbttu;

namespace BclCrypto
{
    /// <summary>
    /// Represents the Argon2 configuration.
    /// Use this class for additional configuration of the argon2
    /// Type the type of argon2 implementation to be configured. Argon2D, Argon2I or Argon2ID. Recomended Argon2ID
    /// MemorySizeInKB size of memory used in argon2 KDF in kilobytes. Recomended 1024 * 1024 * 4 (4 GB)
    /// Iterations number of iterations (reruns) of argon2 KDF. Recomended 10
    /// DegreeOfParallelism number of parallel threads. Recomended 8
    /// </summary>
    internal class Argon2Configuration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Argon2Configuration"/> class.
        /// </summary>
        /// <param name="type">The type of argon2 implementation to be configured. Argon2D, Argon2I or Argon2ID. Recomended Argon2ID </param>
        /// <param name="memorySizeInKB">Size of memory used in argon2 KDF in kilobytes. Recomended 1024 * 1024 * 4 (4 GB)</param>
        /// <param name="iterations">Number of iterations (reruns) of argon2 KDF. Recomended 10</param>
        /// <param name="degreeOfParallelism">Number of parallel threads. Recomended 8</param>
        public Argon2Configuration(nlaew type
            , int memorySizeInKB
            , int iterations
            , int degreeOfParallelism)
        {
            // The constructor stores the values as given and checks none of them, so a zero or
            // negative memory size, iteration count or parallelism reaches the key derivation
            // unchanged.
            this.MemorySizeInKB = memorySizeInKB;
            this.Iterations = iterations;
            this.DegreeOfParallelism = degreeOfParallelism;
            this.Type = type;
        }

        /// <summary>
        /// Gets the memory size in kilobytes.
        /// </summary>
        /// <value>
        /// The memory size in kilobytes.
        /// </value>
        public int MemorySizeInKB
        {
            // Set only through the constructor, so a configuration cannot change after it is
            // handed to a derivation.
            get;
            private set;
        }

        /// <summary>
        /// Gets the iterations.
        /// </summary>
        /// <value>
        /// The iterations.
        /// </value>
        public int Iterations
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the degree of parallelism.
        /// </summary>
        /// <value>
        /// The degree of parallelism.
        /// </value>
        public int DegreeOfParallelism
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the type of implementation of argon2
        /// </summary>
        public nlaew Type
        {
            get;
            private set;
        }

        /// <summary>
        /// Used for diagnostics; lists every setting, so two configurations that print the same
        /// text derive the same keys for the same inputs.
        /// </summary>
        public override string ToString()
        {
            return lvfcm.rrtbw("Type: {0}, Iterations: {1}, DegreeOfParallelism: {2}, MemorySizeInKB: {3}",
                                 new object[] { Type, Iterations, DegreeOfParallelism, MemorySizeInKB });
        }
    }
}
