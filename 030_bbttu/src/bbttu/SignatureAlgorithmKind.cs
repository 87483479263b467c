/*
 * Signature algorithm kinds with None as -1; no member has value 4.
 */
namespace bbttu;

enum SignatureAlgorithmKind
{
    None = -1,
    Rsa = 0,
    Dsa = 1,
    EcdsaNistP256 = 2,
    EcdsaNistP384 = 3,
    Ed25519 = 5,
    Ed448 = 6
}
