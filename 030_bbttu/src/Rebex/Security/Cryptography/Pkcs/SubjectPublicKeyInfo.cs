/*
 * Keeps a deprecated key-info type that derives from PublicKeyInfo and adds no members of its own.
 * Its public constructors are marked obsolete as errors and hidden from designers and
 * IntelliSense, so any code that calls them fails to compile.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography.Pkcs
{
    [Serializable]
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SubjectPublicKeyInfo : PublicKeyInfo
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [Obsolete("This class has been deprecated and will be removed. Use PublicKeyInfo class instead.", true)]
        public SubjectPublicKeyInfo()
        {
        }

        /// <summary>
        /// The bool only gives this constructor a signature distinct from the obsolete
        /// parameterless one, so code inside the assembly can create instances without the compile
        /// error. Its value is ignored.
        /// </summary>
        internal SubjectPublicKeyInfo(bool dummy)
        {
        }

        [Obsolete("This class has been deprecated and will be removed. Use PublicKeyInfo class instead.", true)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public SubjectPublicKeyInfo(RSAParameters parameters)
            : base(parameters)
        {
        }

        [Obsolete("This class has been deprecated and will be removed. Use PublicKeyInfo class instead.", true)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public SubjectPublicKeyInfo(DSAParameters parameters)
            : base(parameters)
        {
        }
    }
}
