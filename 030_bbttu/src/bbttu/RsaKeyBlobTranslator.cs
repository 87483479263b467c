/*
 * Converts RSA keys between PKCS key info objects and a flat key blob, in both directions. The
 * blob is a header of six integer fields (magic, bit length, exponent length, modulus length, and
 * two prime lengths) followed by the raw byte arrays. Writing validates the parameters and then
 * goes through CreateKeyBlob. Reading goes through ReadRsaParameters, which checks the magic first
 * and takes every array length from the header. The bugib wrapper moves forward through the array
 * as jbhuf and wspsm write fields or svehu and zxsbj read them.
 */
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace bbttu
{
    internal class RsaKeyBlobTranslator : tmnfg, whmtk, oxewz
    {
        private const string InvalidRsaParametersMessage = "Invalid rsa parameters.";
        private const string ExpectedPrivateKeyBlobMessage = "Expected (full) BCRYPT_RSAKEY_BLOB with private key.";
        private const string ExpectedPublicKeyBlobMessage = "Expected BCRYPT_RSAKEY_BLOB with public key.";

        /// <summary>
        /// abxjl and iuauk handle private keys, and wgyds and ivobn handle public keys; each pair
        /// runs in opposite directions over the same blob layout.
        /// </summary>
        public PrivateKeyInfo abxjl(byte[] keyBlob)
        {
            return new PrivateKeyInfo(ReadRsaParameters(keyBlob, true));
        }

        public byte[] iuauk(PrivateKeyInfo privateKeyInfo)
        {
            if (privateKeyInfo == null)
                throw new System.ArgumentNullException("privateKeyInfo");

            var parameters = privateKeyInfo.GetRSAParameters();
            return CreateKeyBlob(ref parameters, true);
        }

        public PublicKeyInfo wgyds(byte[] keyBlob)
        {
            return new PublicKeyInfo(ReadRsaParameters(keyBlob, false));
        }

        public byte[] ivobn(PublicKeyInfo publicKeyInfo)
        {
            if (publicKeyInfo == null)
                throw new System.ArgumentNullException("publicKeyInfo");

            var parameters = publicKeyInfo.GetRSAParameters();
            return CreateKeyBlob(ref parameters, false);
        }

        private byte[] CreateKeyBlob(ref RSAParameters parameters, bool includePrivate)
        {
            ValidatePublicParameters(ref parameters);
            if (includePrivate)
                ValidatePrivateParameters(ref parameters);

            // The size is the header struct plus the exponent and modulus, and for private blobs
            // also P and Q. For example, a 3-byte exponent and 256-byte modulus need header + 259
            // bytes, or header + 515 with two 128-byte primes.
            var size = Marshal.SizeOf(typeof(zegqj.ixban)) + parameters.Exponent.Length + parameters.Modulus.Length;
            if (includePrivate)
                size += parameters.P.Length + parameters.Q.Length;

            var array = new byte[size];
            var box = new bugib(array);
            // The public value written here is the one ValidateMagic accepts for a public blob.
            var magic = ((!includePrivate) ? 826364754 : 843141970);
            box.jbhuf(magic);
            // The bit length is the modulus byte count times 8, so 256 bytes give 2048, and
            // leading zero bytes in Modulus still count.
            var bitLength = parameters.Modulus.Length * 8;
            box.jbhuf(bitLength);
            box.jbhuf(parameters.Exponent.Length);
            box.jbhuf(parameters.Modulus.Length);
            // Public blobs record both prime lengths as zero.
            box.jbhuf((!includePrivate) ? 0 : parameters.P.Length);
            box.jbhuf((!includePrivate) ? 0 : parameters.Q.Length);
            box.wspsm(parameters.Exponent);
            box.wspsm(parameters.Modulus);
            if (includePrivate)
            {
                box.wspsm(parameters.P);
                box.wspsm(parameters.Q);
            }

            return array;
        }

        private static void ValidatePublicParameters(ref RSAParameters parameters)
        {
            if ((parameters.Exponent == null) || (parameters.Modulus == null)) throw new CryptographicException(InvalidRsaParametersMessage);
        }

        private static void ValidatePrivateParameters(ref RSAParameters parameters)
        {
            if ((parameters.P == null) || (parameters.Q == null)) throw new CryptographicException(InvalidRsaParametersMessage);
        }

        private RSAParameters ReadRsaParameters(byte[] keyBlob, bool includePrivate)
        {
            if (keyBlob == null)
                throw new System.ArgumentNullException("keyBlob");

            var parameters = default(RSAParameters);
            var box = new bugib(keyBlob);
            ValidateMagic(box, includePrivate);
            // This discards the second header field, which CreateKeyBlob fills with the bit
            // length. All array sizes come from the four fields after it.
            box.svehu();
            var exponentLength = box.svehu();
            var modulusLength = box.svehu();
            var primeLength1 = box.svehu();
            var primeLength2 = box.svehu();
            parameters.Exponent = box.zxsbj(exponentLength);
            parameters.Modulus = box.zxsbj(modulusLength);
            // Public reads stop after the modulus, and any remaining bytes are ignored.
            if (!includePrivate)
                return parameters;

            parameters.P = box.zxsbj(primeLength1);
            parameters.Q = box.zxsbj(primeLength2);
            // DP and InverseQ use the first prime's length, DQ uses the second's, and D uses the
            // modulus length. For example, with 128-byte primes and a 256-byte modulus, five
            // 128-byte arrays and then 256 bytes follow the modulus.
            parameters.DP = box.zxsbj(primeLength1);
            parameters.DQ = box.zxsbj(primeLength2);
            parameters.InverseQ = box.zxsbj(primeLength1);
            parameters.D = box.zxsbj(modulusLength);
            return parameters;
        }

        private void ValidateMagic(bugib box, bool includePrivate)
        {
            var magic = box.svehu();
            // A private read needs its single expected magic and then returns. A public read
            // accepts only the public value and otherwise throws with the public-blob message.
            if (includePrivate && (magic != 859919186))
                throw new CryptographicException(ExpectedPrivateKeyBlobMessage);

            if ((includePrivate || (magic == 826364754)))
                return;

            throw new CryptographicException(ExpectedPublicKeyBlobMessage);
        }
    }
}
