namespace Rebex.Security.Certificates
{
    using System;

    /// <summary>
    /// Defines the certificate chain engine to use for building a certificate chain.
    /// </summary>
    /// <remarks>
    /// This enumeration is used by <see cref="P:Rebex.Net.SslParameters.ClientCertificateEngine" /> property to tell Rebex library which certificate chain engine should be used for client site authentication.
    /// </remarks>
    public enum CertificateChainEngine
    {
        /// <summary>
        /// All certificates are read from the CurrentUser certificate store.
        /// </summary>
        CurrentUser = 0,

        /// <summary>
        /// All certificates are read from the LocalMachine certificate store.
        /// This value is supported on Windows XP SP2 and newer systems.
        /// </summary>
        LocalMachine = 1,

        /// <summary>
        /// Certificate chain should be built by native OS certificate building engine.
        /// This value is not supported at this time.
        /// Use <see cref="F:Rebex.Security.Certificates.CertificateChainEngine.CurrentUser" /> or <see cref="F:Rebex.Security.Certificates.CertificateChainEngine.LocalMachine" />
        /// instead.
        /// </summary>
        [Obsolete("CertificateChainEngine.Native has been deprecated. Please use Rebex.Common.Native assembly instead.")]
        Native = 2,

        /// <summary>
        /// Certificate store and certificate chain engine are selected by the SSL
        /// component automatically. Typically, certificates from <see cref="F:Rebex.Security.Certificates.CertificateChainEngine.CurrentUser" />
        /// certificate store are verified using pure Rebex verification procedure.
        /// Certificates from all other certificate stores are verified using native OS
        /// verification routines.
        /// </summary>
        Auto = -1, // 0xFFFFFFFF
    }
}
