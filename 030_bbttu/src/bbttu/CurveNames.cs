/*
 * Lowercase curve name strings. Prefixing ecdsa-sha2- gives the matching SshAlgorithmNames
 * entries, as nistp256 becomes ecdsa-sha2-nistp256. NistP256 and Secp256R1 are two standard names
 * for one curve, as are the 384 and 521 pairs.
 */
namespace bbttu;

static class CurveNames
{
    public const string None = "none";

    public const string NistP256 = "nistp256";

    public const string NistP384 = "nistp384";

    public const string NistP521 = "nistp521";

    public const string BrainpoolP256R1 = "brainpoolp256r1";

    public const string BrainpoolP384R1 = "brainpoolp384r1";

    public const string BrainpoolP512R1 = "brainpoolp512r1";

    public const string Secp256K1 = "secp256k1";

    public const string Secp256R1 = "secp256r1";

    public const string Secp384R1 = "secp384r1";
    
    public const string Secp521R1 = "secp521r1";
    
    public const string Curve25519 = "curve25519";

    public const string X25519 = "x25519";
    
    public const string Ed25519 = "ed25519";
}
