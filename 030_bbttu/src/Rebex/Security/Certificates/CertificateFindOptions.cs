namespace Rebex.Security.Certificates
{
    /// <summary>
    /// Specifies additional criteria used when searching for certificates.
    /// </summary>
    /// <remarks>
    /// This enumeration has a <see cref="T:System.FlagsAttribute" /> attribute that allows a bitwise combination of its member values.
    /// </remarks>
    [System.Flags]
    public enum CertificateFindOptions : long
    {
        /// <summary>No additional criteria.</summary>
        None = 0L,

        /// <summary>Only certificates with a private key are found.</summary>
        HasPrivateKey = 1L,

        /// <summary>Only certificates that are valid at the current time are found.</summary>
        IsTimeValid = 2L,

        /// <summary>Only certificates usable for client authentication are found.</summary>
        ClientAuthentication = 4L,

        /// <summary>Only certificates usable for server authentication are found.</summary>
        ServerAuthentication = 8L,

        /// <summary>Subordinate certificate authorities are included.</summary>
        IncludeSubordinateAuthorities = 16L,
    }
}
