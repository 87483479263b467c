using System;
using System.Security.Cryptography;
using System.Text;

namespace GARVARO.Infrastructure.Crypto
{
    /// <summary> Keyed hashes for signing requests; the string forms give lower-case hex. </summary>
    public static class HmacHelper
    {
        public static string HashSHA256(string message, string key)
        {
            return ToHex(Hash(new HMACSHA256(Encoding.UTF8.GetBytes(key)), Encoding.UTF8.GetBytes(message)));
        }

        public static string HashSHA256Base64(string message, string key)
        {
            return Convert.ToBase64String(Hash(new HMACSHA256(Encoding.UTF8.GetBytes(key)), Encoding.UTF8.GetBytes(message)));
        }

        public static string HashSHA384(string message, string key)
        {
            return ToHex(Hash(new HMACSHA384(Encoding.UTF8.GetBytes(key)), Encoding.UTF8.GetBytes(message)));
        }

        public static string HashSHA512(string message, string key)
        {
            return ToHex(HashSHA512(Encoding.UTF8.GetBytes(message), Encoding.UTF8.GetBytes(key)));
        }

        public static byte[] HashSHA512(byte[] message, byte[] key)
        {
            return Hash(new HMACSHA512(key), message);
        }

        private static byte[] Hash(HMAC hmac, byte[] message)
        {
            using (hmac)
            {
                return hmac.ComputeHash(message);
            }
        }

        internal static string ToHex(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", string.Empty).ToLowerInvariant();
        }
    }

    public static class ChecksumProvider
    {
        public static string GetSHA1(string text)
        {
            using (var sha = SHA1.Create())
            {
                return HmacHelper.ToHex(sha.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
        }

        public static byte[] GetSHA256Bytes(string text)
        {
            using (var sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(text));
            }
        }
    }
}
