/*
 * Option and status enumerations for PKCS signing, certificate chains, CRL checks and private key
 * formats. The Flags types report several problems at once as OR-ed bits over a long.
 */
using System;
using Rebex.Security.Certificates;

namespace Rebex.Security.Cryptography.Pkcs;

public enum CertificateIncludeOption
{
    LeaveExisting = -1,
    None = 0,
    ExcludeRoot = 1,
    EndCertificateOnly = 2,
    WholeChain = 3,
}

[Flags]
public enum CertificateRevocationListStatus : long
{
    /// <summary>
    /// Valid is 0, meaning no bit is set. A CRL that is both out of date and badly signed reports
    /// TimeNotValid | SignatureNotValid = 33.
    /// </summary>
    Valid = 0L,
    TimeNotValid = 1L,
    IssuerMismatch = 2L,
    UnknownCriticalExtension = 4L,
    WrongCrlUpdateTime = 8L,
    WrongIssuerUsage = 16L,
    SignatureNotValid = 32L,
    Malformed = 64L,
}

public enum PrivateKeyFormat
{
    Base64Pkcs8 = 0,
    Putty = 1,
    OpenSsh = 2,
    RawPkcs8 = 3,
    NewOpenSsh = 4,
    PPK3 = 5,
}

public enum RevocationCheckStatus
{
    IssuerMismatch = 1,
    NotSuitable = 2,
    NotRevoked = 3,
    Revoked = 4,
}

public enum RevocationReason
{
    Unspecified = 0,
    KeyCompromise = 1,
    CACompromise = 2,
    AffiliationChanged = 3,
    Superseded = 4,
    CessationOfOperation = 5,
    CertificateHold = 6,
    /// <summary>
    /// No member has value 7, so casting 7 to this enum gives an unnamed value.
    /// </summary>
    RemoveFromCrl = 8,
    PrivilegeWithdrawn = 9,
    AACompromise = 10,
}

[Flags]
public enum SignatureOptions : long
{
    DisableSignedAttributes = 1L,
    DisableMicrosoftExtensions = 2L,
    DisableSMimeCapabilities = 4L,
    SkipCertificateUsageCheck = 8L,
}

[Flags]
public enum SignatureValidationStatus : long
{
    CertificateNotValid = 1L,
    CertificateNotAvailable = 2L,
    UnsupportedDigestAlgorithm = 4L,
    UnsupportedSignatureAlgorithm = 8L,
    InvalidSignature = 16L,
    InvalidKeyUsage = 32L,
    ContentTypeMismatch = 64L,
    /// <summary>
    /// None is 0 even though it is listed last. HasFlag(None) is true for every value, so test for
    /// no problems by comparing with None.
    /// </summary>
    None = 0L,
}

public enum SubjectIdentifierType
{
    Unknown = 0,
    IssuerAndSerialNumber = 1,
    SubjectKeyIdentifier = 2,
    PublicKey = 4,
}
