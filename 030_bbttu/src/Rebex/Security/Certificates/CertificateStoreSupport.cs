namespace Rebex.Security.Certificates
{
    /// <summary>Specified certificate encoding format.</summary>
    public enum CertificateFormat
    {
        /// <summary>
        /// DER-encoded binary X.509 certificate.
        /// </summary>
        Der = 1,

        /// <summary>
        /// Base64-encoded DER-encoded binary X.509 certificate.
        /// </summary>
        Base64Der = 2,

        /// <summary>
        /// The PKCS #12 format (*.pfx).
        /// </summary>
        Pfx = 3,
    }

    /// <summary>
    /// Contains certificate store physical location where the certificate store is located within the storage.
    /// </summary>
    public enum CertificateStoreLocation
    {
        /// <summary>
        /// The location of the certificate store is not specified.
        /// </summary>
        None = 0,

        /// <summary>
        /// Certificate store used by a user.
        /// </summary>
        CurrentUser = 65536, // 0x00010000

        /// <summary>
        /// Certificate store used by an application.
        /// </summary>
        LocalMachine = 131072, // 0x00020000

        /// <summary>
        /// Store for the current service.
        /// </summary>
        CurrentService = 262144, // 0x00040000

        /// <summary>
        /// Store for all services.
        /// </summary>
        Services = 327680, // 0x00050000

        /// <summary>
        /// Store for all users.
        /// </summary>
        Users = 393216, // 0x00060000

        /// <summary>
        /// Store for the current user using group policy.
        /// </summary>
        CurrentUserGroupPolicy = 458752, // 0x00070000

        /// <summary>
        /// Store for local machine with group policy.
        /// </summary>
        LocalMachineGroupPolicy = 524288, // 0x00080000

        /// <summary>
        /// Store for local machine with Active Directory.
        /// </summary>
        LocalMachineEnterprise = 589824, // 0x00090000
    }

    /// <summary>Defines well known certificate store names.</summary>
    /// <remarks>See <see href="https://docs.microsoft.com/en-us/dotnet/api/system.security.cryptography.x509certificates.storename" /> for detailed description of store names values.</remarks>
    public enum CertificateStoreName
    {
        /// <summary>
        /// The default store value indicating that the <see cref="P:Rebex.Net.SslParameters.ClientCertificateStoreName" /> should be ignored.
        /// </summary>
        None = 0,

        /// <summary>
        /// Address Book certificate store.
        /// </summary>
        AddressBook = 1,

        /// <summary>
        /// Third-Party Root Certification Authorities certificate store.
        /// </summary>
        AuthRoot = 2,

        /// <summary>
        /// Intermediate Certification Authorities certificate store.
        /// </summary>
        CertificateAuthority = 3,

        /// <summary>
        /// Disallowed Certificates certificate store.
        /// </summary>
        Disallowed = 4,

        /// <summary>
        /// Personal certificate store of the current user.
        /// </summary>
        My = 5,

        /// <summary>
        /// Trusted Root Certification AuthoritiesI certificate store.
        /// </summary>
        Root = 6,

        /// <summary>
        /// Trusted People certificate store.
        /// </summary>
        TrustedPeople = 7,

        /// <summary>
        /// Trusted Publishers certificate store.
        /// </summary>
        TrustedPublisher = 8,
    }
}
