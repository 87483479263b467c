using Rebex.Security.Cryptography;
using System;
using bbttu;

namespace BclCrypto
{
    /// <summary>
    /// Represents algorithm with optionaly specified curve name and requested key size.<br/>
    /// If the algorithm doesn't use any curves then related members remain empty.<br/>
    /// If the algorithm use specified curve then the name of the curve is set in <see cref="P:BCrypt.KeyAlgorithm.CurveName"/>.<br/>
    /// If specific key size is required then <see cref="P:BCrypt.KeyAlgorithm.KeySizeInBits"/> should be set.
    /// </summary>
    internal class KeyAlgorithm
    {
        public KeyAlgorithm()
        {
            // An empty curve name means the algorithm uses no curve; a null key size means no size
            // is required.
            this.CurveName = string.Empty;
            this.KeySizeInBits = null;
        }

        /// <summary>
        /// Gets or sets the algorithm identifier.
        /// </summary>
        public AsymmetricKeyAlgorithmId AlgorithmId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name of the curve.
        /// </summary>
        public string CurveName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the size of the key in bits.
        /// </summary>
        public int? KeySizeInBits
        {
            get;
            set;
        }
        
        /// <summary>
        /// Gets a value indicating whether this instance has named curve.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has named curve; otherwise, <c>false</c>.
        /// </value>
        public bool HasNamedCurve
        {
            get
            {
                return string.IsNullOrEmpty(this.CurveName) == false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether neither a curve nor a positive key size is specified.
        /// </summary>
        /// <returns></returns>
        public bool IsUnspecified()
        {
            // A key size of zero or less counts as unspecified, as does a null size.
            return string.IsNullOrEmpty(this.CurveName) &&
                (this.KeySizeInBits == null ||
                this.KeySizeInBits.Value <= 0);
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return lvfcm.rrtbw("AlgorithmId: {0}, Curve: {1}, KeySizeInBits: {2}", new object[] { this.AlgorithmId, this.CurveName, this.KeySizeInBits });
        }
    }
}
