/*
 * Key factory for RSA algorithm names that wraps keys from a viacc provider in dvpvr, or falls
 * back to RSAManaged when no provider is found.
 */
using System;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace bbttu
{
    internal class jbvwt : jfjxq
    {
        private readonly viacc provider;

        private jbvwt(viacc provider)
        {
            this.provider = provider;
        }

        /// <summary>
        /// Names must start with lowercase "rsa" under ordinal comparison; null or other names give
        /// null. When viacc.wxzrh returns null, the name goes to RSAManaged.fwgxk instead.
        /// </summary>
        public static jfjxq bziwd(string algorithm)
        {
            if (algorithm == null || !algorithm.StartsWith("rsa", StringComparison.Ordinal))
            {
                return null;
            }
            viacc provider = viacc.wxzrh(algorithm);
            if (provider == null)
            {
                return RSAManaged.fwgxk(algorithm);
            }
            return new jbvwt(provider);
        }

        /// <summary>
        /// Private and generated keys pass the same provider key as both dvpvr arguments; public
        /// keys pass null as the second.
        /// </summary>
        qwuda jfjxq.scizm(PrivateKeyInfo privateKey)
        {
            szcke key = this.provider.camsb(privateKey);
            return new dvpvr(key, key);
        }

        qwuda jfjxq.spiid(PublicKeyInfo publicKey)
        {
            return new dvpvr(this.provider.vpxvr(publicKey), null);
        }

        qwuda jfjxq.ebkvx()
        {
            szcke key = this.provider.pzaeo();
            return new dvpvr(key, key);
        }
    }
}
