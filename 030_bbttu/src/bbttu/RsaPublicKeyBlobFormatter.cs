/*
 * Serializes an RSA public key into a fixed header followed by the little-endian public exponent
 * and modulus, sizing the buffer as the header struct plus the modulus length.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace bbttu
{
    internal class RsaPublicKeyBlobFormatter : oxewz
    {
        public byte[] ivobn(Rebex.Security.Cryptography.Pkcs.PublicKeyInfo publicKeyInfo)
        {
            if (publicKeyInfo == null)
            {
                throw new ArgumentNullException("publicKeyInfo");
            }
            RSAParameters p = publicKeyInfo.GetRSAParameters();
            return EncodePublicKeyBlob(ref p);
        }

        private byte[] EncodePublicKeyBlob(ref RSAParameters parameters)
        {
            agjvk.ikhwx(ref parameters);
            // For a 256-byte modulus the buffer is Marshal.SizeOf(mppda.jobxr) + 256 bytes.
            bugib writer = new bugib(new byte[Marshal.SizeOf(typeof(mppda.jobxr)) + parameters.Modulus.Length]);
            writer.yxapd(6);
            writer.yxapd(2);
            writer.xxwdo(0);
            writer.jbhuf(41984);
            writer.jbhuf(826364754);
            // The key size is written in bits, so a 256-byte modulus gives 2048.
            int val = parameters.Modulus.Length * 8;
            writer.jbhuf(val);
            byte[] array = new byte[4];
            // The exponent is right-aligned into four bytes and then reversed. For example,
            // {01,00,01} becomes {00,01,00,01}, which reverses to {01,00,01,00}.
            Array.Copy(parameters.Exponent, 0, array, array.Length - parameters.Exponent.Length, parameters.Exponent.Length);
            Array.Reverse(array, 0, array.Length);
            writer.wspsm(array);
            byte[] array2 = sjeli.ymtmv(parameters.Modulus, 0, parameters.Modulus.Length);
            // The modulus is written in reversed byte order, the same as the exponent.
            Array.Reverse(array2, 0, array2.Length);
            writer.wspsm(array2);
            return writer.dcilt();
        }
    }
}
