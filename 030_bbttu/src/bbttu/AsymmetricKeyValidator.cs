/*
 * Throws a CryptographicException with InvalidRsaParametersMessage when an RSAParameters value
 * lacks its exponent or modulus.
 */
using System.Security.Cryptography;

namespace bbttu
{
    internal class AsymmetricKeyValidator
    {
        public const string InvalidRsaParametersMessage = "Invalid rsa parameters.";

        public static void ValidateRsaParameters(ref RSAParameters parameters)
        {
            if ((parameters.Exponent == null) || (parameters.Modulus == null))
                throw new CryptographicException(InvalidRsaParametersMessage);
        }
    }
}
