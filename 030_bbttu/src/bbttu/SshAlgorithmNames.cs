namespace bbttu;

static class SshAlgorithmNames
{
    /// <summary>NIST P-256</summary>
    public const string EcdsaNistP256 = "ecdsa-sha2-nistp256";

    /// <summary>NIST P-384</summary>
    public const string EcdsaNistP384 = "ecdsa-sha2-nistp384";

    /// <summary>NIST P-521</summary>
    public const string EcdsaNistP521 = "ecdsa-sha2-nistp521";
    
    public const string EcdsaBrainpoolP256R1 = "ecdsa-sha2-brainpoolp256r1";
    
    public const string EcdsaBrainpoolP384R1 = "ecdsa-sha2-brainpoolp384r1";
    
    public const string EcdsaBrainpoolP512R1 = "ecdsa-sha2-brainpoolp512r1";
    
    /// <summary>secp256k1</summary>
    public const string EcdsaSecp256K1 = "ecdsa-sha2-secp256k1";
    
    public const string EcdsaCurve25519 = "ecdsa-sha2-curve25519";
     
    /// <summary>
    /// Prefix shared by all the Ecdh names below and used for prefix matching.
    /// </summary>
    public const string EcdhPrefix = "ecdh-";

    /// <summary>For Diffie-Hellman key exchange in Elliptic Curve group, SHA256 algorithm and NISTP256 curve</summary>
    public const string EcdhNistP256 = "ecdh-sha2-nistp256";
        
    /// <summary>For Diffie-Hellman key exchange in Elliptic Curve group, SHA384 algorithm and NISTP384 curve</summary>
    public const string EcdhNistP384 = "ecdh-sha2-nistp384";

    /// <summary>For Diffie-Hellman key exchange in Elliptic Curve group, SHA512 algorithm and NISTP521 curve</summary>
    public const string EcdhNistP521 = "ecdh-sha2-nistp521";
    
    public const string EcdhBrainpoolP256R1 = "ecdh-sha2-brainpoolp256r1";
    
    public const string EcdhBrainpoolP384R1 = "ecdh-sha2-brainpoolp384r1";

    public const string EcdhBrainpoolP512R1 = "ecdh-sha2-brainpoolp512r1";
    
    public const string EcdhSecp256K1 = "ecdh-sha2-secp256k1";
    
    public const string EcdhCurve25519 = "ecdh-sha2-curve25519";

    public const string SshEd25519 = "ssh-ed25519";
    
    public const string Curve25519Sha256 = "curve25519-sha256";
    
    /// <summary>
    /// Plain key names; the X509 forms below are separate names for certificate-based keys.
    /// </summary>
    public const string SshDss = "ssh-dss";
    
    public const string SshRsa = "ssh-rsa";
        
    public const string Ed25519Sha512 = "ed25519-sha512";
    
    /// <summary>
    /// Pieces for building or splitting names, for example "ecdh" + Separator + Sha2 + Separator +
    /// "nistp256" gives "ecdh-sha2-nistp256". Note that EcdhPrefix already ends with the separator.
    /// </summary>
    public const string RsaPrefix = "rsa";

    public const string DsaPrefix = "dsa";
    
    public const string DhPrefix = "dh";
    
    public const string Sha2 = "sha2";
    
    public const string Separator = "-";
    
    public const string X509SignDss = "x509v3-sign-dss";
    
    public const string X509SignRsa = "x509v3-sign-rsa";
}
