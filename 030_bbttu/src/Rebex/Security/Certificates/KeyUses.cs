namespace Rebex.Security.Certificates
{
    /// <summary>Specifies how the key can be used.</summary>
    /// <remarks>This enumeration has a <see cref="T:System.FlagsAttribute" /> attribute that allows a bitwise combination of its member values.</remarks>
    [System.Flags]
    public enum KeyUses
    {
        /// <summary>Can be used as a digital signature. Typical use of the key is to validate the signer of data.</summary>
        DigitalSignature = 128, // 0x00000080

        /// <summary>
        /// Can be used to verify data integrity and authenticity of the data origin. This does not include endorsing that the certificate
        /// holder attests to the content of the certificate, which higher level protocols may use as needed.
        /// </summary>
        NonRepudiation = 64, // 0x00000040

        /// <summary>Can be used to exchange symmetric keys used for bulk encryption.</summary>
        KeyEncipherment = 32, // 0x00000020

        /// <summary>Can be used to provide the public key to encrypt user data.</summary>
        DataEncipherment = 16, // 0x00000010

        /// <summary>Can be used in the key agreement process to determine a mutual authentication key.</summary>
        KeyAgreement = 8,

        /// <summary>
        /// Can be used to sign a certificate (sometimes called key certificate sign). Key can only be used with key pairs that are
        /// associated with Certificate Authorities (CA).
        /// </summary>
        KeyCertSign = 4,

        /// <summary>
        /// Can be used to validate the certificate revocation list (CRL) for a Certificate Authority (CA). This bit should only be set
        /// in certificates for Certificate Authorities.
        /// </summary>
        CrlSign = 2,

        /// <summary>
        /// Can be used only for encryption when <see cref="F:Rebex.Security.Certificates.KeyUses.KeyAgreement" /> bit is set. The public
        /// key is used to validate a digital signature on public key information.
        /// </summary>
        EncipherOnly = 1,

        /// <summary>
        /// Can be used only for encryption when <see cref="F:Rebex.Security.Certificates.KeyUses.KeyAgreement" /> bit is set. The public
        /// key is used to validate a digital encryption on public key information.
        /// </summary>
        DecipherOnly = 32768, // 0x00008000
    }
}
