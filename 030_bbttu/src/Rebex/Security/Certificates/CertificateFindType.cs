namespace Rebex.Security.Certificates
{
    /// <summary>
    /// Specifies the type of search to be performed to locate the certificate.
    /// </summary>
    /// <remarks>
    /// <para>This enumeration has a <see cref="T:System.FlagsAttribute" /> attribute that allows a bitwise combination of its member values.</para>
    /// </remarks>
    [System.Flags]
    public enum CertificateFindType : long
    {
        /// <summary>
        /// Performs a case-insensitive search for certificates with a key identifier on the subject public key that is the same as the key identifier contained in Object. Object must be a 40-character string that represents a 20-byte hexadecimal key identifier or a byte array that contains a 20-byte key identifier.
        /// </summary>
        SubjectKeyIdentifier = 0L,
    }
}
