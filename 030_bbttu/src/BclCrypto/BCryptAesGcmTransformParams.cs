using bbttu;
using Rebex.Security.Cryptography.Implementation;

namespace BclCrypto
{
    /// <summary>
    /// Special structure for AES-GCM operation
    /// </summary>
    internal class BCryptAesGcmTransformParams
    {
        /// <summary>
        /// The transform parameters.
        /// </summary>
        private BCryptTransformParams transformParams;

        /// <summary>
        /// The size of the tag.
        /// </summary>
        private int authTagSize;

        /// <summary>
        /// The authentication tag.
        /// </summary>
        private byte[] authTag;

        /// <summary>
        /// The associated data.
        /// </summary>
        private byte[] associatedData;

        /// <summary>
        /// Initializes a new instance of the <see cref="BCryptAesGcmTransformParams"/> class.
        /// </summary>
        /// <param name="bCryptTransformParams">The bCrypt transform parameters.</param>
        /// <param name="authTag">The authentication tag.</param>
        /// <param name="preferredAuthTagSize">Preferred size of the authentication tag.</param>
        /// <param name="associatedData">The associated data.</param>
        /// <exception cref="System.ArgumentNullException">bCryptTransformParams</exception>
        public BCryptAesGcmTransformParams(BCryptTransformParams bCryptTransformParams, byte[] authTag, int preferredAuthTagSize, byte[] associatedData)
        {
            if (bCryptTransformParams == null)
            {
                throw new System.ArgumentNullException(@"bCryptTransformParams");
            }

            TransformParams = bCryptTransformParams;
            PreferredAuthTagSize = preferredAuthTagSize;
            // The tag and associated data are copied so that later changes by the caller cannot
            // affect a running transform.
            this.AuthTag = authTag != null ? sjeli.jiggq(authTag) : null;
            // Null associated data becomes an empty array, so the transform never sees null here.
            this.AssociatedData = associatedData != null ? sjeli.jiggq(associatedData) : new byte[0];
        }

        /// <summary>
        /// Gets or sets the b crypt transform parameters.
        /// </summary>
        /// <value>
        /// The b crypt transform parameters.
        /// </value>
        public BCryptTransformParams TransformParams
        {
            get
            {
                return transformParams;
            }

            private set
            {
                transformParams = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the authentication tag.
        /// </summary>
        /// <value>
        /// The size of the authentication tag.
        /// </value>
        public int PreferredAuthTagSize
        {
            get
            {
                return authTagSize;
            }

            private set
            {
                authTagSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the authentication tag.
        /// </summary>
        /// <value>
        /// The authentication tag.
        /// </value>
        public byte[] AuthTag
        {
            get
            {
                return authTag;
            }

            private set
            {
                authTag = value;
            }
        }

        /// <summary>
        /// Gets or sets the associated data.
        /// </summary>
        /// <value>
        /// The associated data.
        /// </value>
        public byte[] AssociatedData
        {
            get
            {
                return associatedData;
            }

            private set
            {
                associatedData = value;
            }
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="BCryptAesGcmTransformParams"/> to the transform parameters.
        /// </summary>
        /// <param name="aesGcm">The aes GCM.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static implicit operator BCryptTransformParams(BCryptAesGcmTransformParams aesGcm)
        {
            // Throws NullReferenceException when the argument is null.
            return aesGcm.TransformParams;
        }
    }
}
