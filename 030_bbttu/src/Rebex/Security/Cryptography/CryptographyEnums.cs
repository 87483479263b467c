/*
 * Enumerations that select an RSA signature padding scheme and a symmetric cipher algorithm.
 */
namespace Rebex.Security.Cryptography;

public enum SignaturePaddingScheme
{
    Default = 0,
    Pkcs1 = 1,
    Pss = 2,
}

public enum SymmetricKeyAlgorithmId
{
    AES = 0,
    TripleDES = 1,
    Twofish = 2,
    DES = 3,
    ArcTwo = 4,
    ArcFour = 5,
    Blowfish = 6,
}
