namespace Rebex.Security.Cryptography.Pkcs
{
    /// <summary>
    /// Defines an OID to indicate one or more purposes for which a certified public key may be used.
    /// This list is defined to simplify and standard the encoding and to make it easier to pre-build certificate management forms. Its use is optional and the X.509v3 extension for extended key usage, 
    /// and it can coexist with the extended key usage fields defined in the certificate template according to the Windows Server 2003 Public Key Infrastructure. 
    /// Arbitrary values can be defined using this extension because, if it is flagged as critical, applications that do not recognize extended key usage fields must reject the certificate.
    /// </summary>
    public sealed class ExtendedUsageOids
    {
        /// <summary>
        /// Any Purpose.
        /// </summary>
        public const string AnyPurpose = "2.5.29.37.0";

        /// <summary>
        /// Server Authentication.
        /// </summary>
        public const string ServerAuthentication = "1.3.6.1.5.5.7.3.1";

        /// <summary>
        /// Client Authentication.
        /// </summary>
        public const string ClientAuthentication = "1.3.6.1.5.5.7.3.2";

        /// <summary>
        /// Code Signing.
        /// </summary>
        public const string CodeSigning = "1.3.6.1.5.5.7.3.3";

        /// <summary>
        /// Email Protection.
        /// </summary>
        public const string EmailProtection = "1.3.6.1.5.5.7.3.4";

        /// <summary>
        /// Time Stamping.
        /// </summary>
        public const string TimeStamping = "1.3.6.1.5.5.7.3.8";

        /// <summary>
        /// OCSP Signing.
        /// </summary>
        public const string OcspSigning = "1.3.6.1.5.5.7.3.9";

        /// <summary>
        /// The private constructor stops instances from being made. The type only groups constants.
        /// </summary>
        private ExtendedUsageOids()
        {
        }
    }
}
