using System;
using System.Security;
using System.Security.Cryptography;
using bbttu;
using Rebex;
using Rebex.Security.Cryptography.Implementation;

namespace BclCrypto
{
    /// <summary>
    /// AuthenticatedSymmetricAlgorithm implementation based on BCryptXXX API.
    /// </summary>
    internal class BCryptAesGcmAlgorithm : BCryptSymmetricAlgorithm, vsazg
    {
        /// <summary>
        /// GCM here accepts only a 12 byte nonce; see the nonce check below.
        /// </summary>
        public const string InvalidNonceSizeMessage = "AesGcmBcryptAlgorithm  - Nonce (IV) should have size 12 bytes.";
        private int preferredAuthTagSize;
        private byte[] authTag;

        private byte[] associatedData;

        /// <summary>
        /// Initializes a new instance of the <see cref="BCryptAesGcmAlgorithm"/> class.
        /// </summary>
        public BCryptAesGcmAlgorithm()
            : base(BCryptSymmetricAlgorithmDescriptor.FindDescriptor(ooipp.nfcli, "ChainingModeGCM"))
        {
            // Sets the tag to null and the preferred tag size to 16, so a new instance always
            // starts from the same state whichever constructor is used.
            InitializeDefaults();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BCryptAesGcmAlgorithm"/> class.
        /// </summary>
        /// <param name="descriptor">The descriptor.</param>
        public BCryptAesGcmAlgorithm(BCryptSymmetricAlgorithmDescriptor descriptor)
            : base(descriptor)
        {
            InitializeDefaults();
        }

        /// <summary>
        /// Gets or sets the authentication tag of GCM mode.
        /// </summary>
        /// <value>
        /// The authentication tag byte array.
        ///
        /// If this property is null then a default tag of 16 bytes is used for encryption.
        ///
        /// The default implementation of this property is null.
        /// </value>
        public virtual byte[] haknl
        {
            get
            {
                return authTag;
            }
            set
            {
                authTag = value;
            }
        }

        /// <summary>
        /// Gets or sets the preferred size of the authentication tag.
        /// </summary>
        /// <value>
        /// The size of the preferred authentication tag.
        /// </value>
        /// <exception cref="ArgumentOutOfRangeException">value</exception>
        public virtual int kdldn
        {
            get
            {
                return preferredAuthTagSize;
            }
            set
            {
                // Accepts 1 to 16 bytes; 16 is the AES block size and the largest GCM tag.
                if (value <= 0 || 16 < value)
                {
                    throw new ArgumentOutOfRangeException(@"value");
                }

                preferredAuthTagSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the additional authenticated data. Data for generation of authentication tag.
        /// </summary>
        /// <value>
        /// Associated data - data that do not have to be encrypted.
        ///
        /// This array is used in authentication tag computing.
        ///
        /// The default implementation of this property is null.
        /// </value>
        public virtual byte[] ppabe
        {
            get
            {
                return associatedData;
            }
            set
            {
                associatedData = value;
            }
        }

        /// <summary>
        /// Gets the encryption transformation.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns>
        /// ICryptoTransform.
        /// </returns>
        public virtual pkzre tsgoc(byte[] key, rltce parameters)
        {
            return this.CreateGcmTransform<pkzre>(azwxy.wjlga, key, parameters);
        }

        /// <summary>
        /// Gets the decryption transformation.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns>
        /// ICryptoTransform.
        /// </returns>
        public virtual ofzwr wndkw(byte[] key, rltce parameters)
        {
            return this.CreateGcmTransform<ofzwr>(azwxy.xmcly, key, parameters);
        }

        /// <summary>
        /// Replaces the nonce with 12 new bytes, the only length the nonce check accepts.
        /// </summary>
        public override void ohuiy()
        {
            wodmr = grios.CreateRandomBytes(12);
        }

        protected override bool IsValidIV(byte[] nonce)
        {
            // A null nonce also passes, so one can be set later.
            return nonce == null || nonce.Length == 12;
        }

        /// <summary>
        /// Gets the transform.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <param name="key">The key.</param>
        /// <param name="iv">The IV.</param>
        /// <returns>
        /// ICryptoTransform.
        /// </returns>
        internal override ICryptoTransform CreateTransform(azwxy operation, byte[] key, byte[] iv)
        {
            // A tag set by the caller takes precedence; otherwise a default is chosen per
            // operation.
            byte[] authDataToUse = haknl;
            if (authDataToUse == null)
            {
                authDataToUse = GetDefaultAuthTag(operation);
            }

            return CreateTransform(operation, key, iv, kdldn, authDataToUse, ppabe);
        }

        private byte[] GetDefaultAuthTag(azwxy operation)
        {
            // For decryption a null tag is returned, because the tag to check is supplied later.
            if (haknl != null || operation == azwxy.xmcly)
            {
                // auth tag is not needed for decryption.
                // optimization in case of decryption without user provided auth data 
                return haknl;
            }

            // For encryption a 16 byte buffer is created; the transform fills it with the computed
            // tag.
            return grios.GenerateRandomBytes(16);
        }

        /// <summary>
        /// Generates/sets parameters.
        /// </summary>
        private void InitializeDefaults()
        {
            haknl = null;
            kdldn = 16;
        }

        /// <summary>
        /// Gets the transform.
        /// </summary>
        /// <typeparam name="TGcmTransform">The type of the t gcm transform.</typeparam>
        /// <param name="operation">The operation.</param>
        /// <param name="rgbKey">The key.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns>
        /// ICryptoTransform.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// rgbKey
        /// or
        /// parameters
        /// </exception>
        private TGcmTransform CreateGcmTransform<TGcmTransform>(azwxy operation, byte[] rgbKey, rltce parameters)
            where TGcmTransform : class, bzzgy
        {
            if (rgbKey == null)
            {
                throw new ArgumentNullException(@"rgbKey");
            }

            if (parameters == null)
            {
                throw new ArgumentNullException(@"parameters");
            }

            // Checks the key length before any native call, so a bad key size fails here rather
            // than inside BCrypt.
            grios.ValidateKeySize(mkapi.epfxh(rgbKey.Length));
            // IV, tag and associated data are passed as null here; the nonce and associated data
            // are set on the returned transform before use.
            return CreateTransform(operation, rgbKey, null, parameters.qvmqp, null, null) as TGcmTransform;
        }

        private ytagh CreateTransform(azwxy operation, byte[] key, byte[] iv, int tagSize, byte[] tag, byte[] authenticatedData)
        {
            // The 16 passed here is the AES block size in bytes.
            BCryptAesGcmTransformParams transformParams = new BCryptAesGcmTransformParams(new BCryptTransformParams(grios.AlgorithmProvider,
                                                operation,
                                                key,
                                                key.Length,
                                                iv,
                                                16), tag, tagSize, authenticatedData);
            // The operation marker picks the generic argument, which decides whether the native
            // call encrypts or decrypts.
            if (operation == azwxy.wjlga)
            {
                return new BCryptAesGcmTransform<zegqj.kviyv>(transformParams);
            }
            else
            {
                return new BCryptAesGcmTransform<zegqj.ngymm>(transformParams);
            }
        }
    }

    /// <summary>
    /// Helper methods to work with algorithm names.
    /// </summary>
    internal static class BclCryptoAlgorithmTypeHelper
    {
        /// <summary>
        /// Gets the predicate determining whether the algorithm name is defined.
        /// </summary>
        public static Func<string, bool> IsDefined
        {
            get;
            private set;
        }

        public static Func<string, bool> IsRsa { get; private set; }

        public static Func<string, bool> IsDsa { get; private set; }

        public static Func<string, bool> IsDh { get; private set; }

        static BclCryptoAlgorithmTypeHelper()
        {
            InitializePredicates();
        }

        /// <summary>
        /// Initializes the predicates.
        /// </summary>
        private static void InitializePredicates()
        {
            // Each name predicate first requires a non-empty name, so the prefix checks never run
            // on null or empty.
            IsDefined = IsNotEmpty;
            IsRsa = IsDefined.AndThen(StartsWithRsa);
            IsDsa = IsDefined.AndThen(StartsWithDsa);
            IsDh = IsDefined.AndThen(StartsWithDh);
        }

        private static bool StartsWithDsa(string name)
        {
            // The comparison ignores case, so "DSA" and "dsa..." both match.
            return name.StartsWith("dsa", StringComparison.OrdinalIgnoreCase);
        }

        private static bool StartsWithRsa(string name)
        {
            return name.StartsWith("rsa", StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsNotEmpty(string name)
        {
            return !string.IsNullOrEmpty(name);
        }

        /// <summary>
        /// Unlike the combined predicates, this throws on a null name.
        /// </summary>
        public static bool StartsWithDh(string name)
        {
            return name.StartsWith("dh", StringComparison.OrdinalIgnoreCase);
        }
    }
}
