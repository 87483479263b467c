using System;
using System.Security.Cryptography;
using bbttu;

namespace BclCrypto
{
    /// <summary>
    /// Derives key from message and salt using ARGON2 method.
    /// </summary>
    internal class Argon2PasswordDerivation : DeriveBytes
    {
        /// <summary>
        /// The argon2 configuration
        /// </summary>
        private readonly Argon2Configuration configuration;

        /// <summary>
        /// The message
        /// </summary>
        private readonly byte[] message;

        /// <summary>
        /// The key
        /// </summary>
        private readonly byte[] key;

        /// <summary>
        /// The salt
        /// </summary>
        private readonly byte[] salt;

        /// <summary>
        /// The additional data
        /// </summary>
        private readonly byte[] additionalData;

        /// <summary>
        /// Initializes a new instance of the <see cref="Argon2PasswordDerivation"/> class.
        /// </summary>
        /// <param name="argon2Configuration">The argon2 configuration.</param>
        /// <param name="message">The message.</param>
        /// <param name="key">The key.</param>
        /// <param name="salt">The salt.</param>
        /// <param name="additionalData">The additional data.</param>
        /// <exception cref="ArgumentNullException">argon2Configuration</exception>
        public Argon2PasswordDerivation(Argon2Configuration argon2Configuration, byte[] message, byte[] key, byte[] salt, byte[] additionalData)
        {
            // Only the configuration is required; message, key, salt and additional data may each
            // be null and are passed on as null.
            if (argon2Configuration == null)
                throw new ArgumentNullException(@"argon2Configuration");

            configuration = argon2Configuration;
            // The arrays are kept by reference, not copied, so a caller changing them before
            // GetBytes changes the derived key.
            this.message = message;
            this.key = key;
            this.salt = salt;
            this.additionalData = additionalData;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Argon2PasswordDerivation"/> class.
        /// </summary>
        /// <param name="argon2Configuration">The argon2 configuration.</param>
        /// <param name="message">The message.</param>
        /// <param name="key">The key.</param>
        /// <param name="salt">The salt.</param>
        /// <exception cref="ArgumentNullException">argon2Configuration</exception>
        public Argon2PasswordDerivation(Argon2Configuration argon2Configuration, byte[] message, byte[] key, byte[] salt)
            : this(argon2Configuration,
                message,
                key,
                salt,
                null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Argon2PasswordDerivation"/> class.
        /// </summary>
        /// <param name="argon2Configuration">The argon2 configuration.</param>
        /// <param name="message">The message.</param>
        /// <param name="salt">The salt.</param>
        public Argon2PasswordDerivation(Argon2Configuration argon2Configuration,
                         byte[] message,
                         byte[] salt)
            : this(argon2Configuration,
                message,
                null,
                salt,
                null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Argon2PasswordDerivation"/> class.
        /// </summary>
        /// <param name="argon2Configuration">The argon2 configuration.</param>
        /// <param name="message">The message.</param>
        public Argon2PasswordDerivation(Argon2Configuration argon2Configuration,
                         byte[] message)
            : this(argon2Configuration,
                message,
                null,
                null,
                null)
        {
        }

        /// <summary>
        /// Derives key of requested length.
        /// </summary>
        /// <param name="cb">The length of key.</param>
        /// <returns>Returns the derived key.</returns>
        public override byte[] GetBytes(int cb)
        {
            // The whole derivation runs again on every call, so two calls with the same length
            // return the same bytes instead of continuing a stream as some DeriveBytes types do. A
            // negative length fails when the array is allocated.
            byte[] result = new byte[cb];
            // The result array is filled in place; its length is the requested output length.
            Argon2Core.ComputeHash(View(message), View(key), View(salt), View(additionalData), configuration, (jaimz<byte>)result);
            return result;
        }

        private static jaimz<byte> View(byte[] data)
        {
            return data == null ? jaimz<byte>.ytorw : (jaimz<byte>)data;
        }

        /// <summary>
        /// Resets the DeriveByteProvider to its benign state.
        /// </summary>
        public override void Reset()
        {
            // Some classes implementing DeriveBytes make copy of key on addition to copy of message.
            // As there is one pass process for this class it doesn't implement any additional storage.
            // Therefore no sensitive date has to be erased here.
        }
    }
}
