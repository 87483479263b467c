/*
 * Signs hash data with a chosen HashingAlgorithmId and verifies a signature against a digest.
 */
using Rebex.Security.Cryptography;

namespace bbttu;

interface IHashSigner
{
    byte[] SignHash(byte[] data, HashingAlgorithmId hashingAlgorithm);
    bool VerifyHash(byte[] digest, HashingAlgorithmId hashAlgorithmId, byte[] signature);
}
