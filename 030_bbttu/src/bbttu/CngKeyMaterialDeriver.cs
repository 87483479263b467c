/*
 * Derives shared key material from a Windows CNG secret agreement between the held private key and
 * the other party's key, then passes that secret to BCryptDeriveKey under one of four KDF names.
 * DeriveKeyMaterial picks the KDF from the parameters. Each Derive helper agrees a fresh secret,
 * builds a list of typed parameter buffers from whichever optional fields are set, calls
 * DeriveKey, and disposes the secret in a finally block. DeriveKey turns the list into a native
 * descriptor, asks for the output size, then fills the result.
 */
using System.Security.Cryptography;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Implementation;

namespace bbttu
{
    [global::System.Security.SecuritySafeCritical]
    internal class CngKeyMaterialDeriver : KeyMaterialDeriver
    {
        /// <summary>
        /// The peer's key handle. Disposal in wegey releases it; privateKey is not disposed there.
        /// </summary>
        private readonly zegqj.btzau otherKey;

        private readonly zegqj.btzau privateKey;

        /// <summary>
        /// Holds the most recent agreed secret. AgreeSecret overwrites it on every derivation, and
        /// the calling helper disposes it once derivation finishes.
        /// </summary>
        private zegqj.xevvy secretHandle;

        /// <summary>
        /// TLS_PRF requires a seed of exactly this many bytes; any other length is rejected before
        /// a secret is agreed.
        /// </summary>
        private const int SeedLength = 64;

        public CngKeyMaterialDeriver(zegqj.btzau privateKeyHandle, zegqj.btzau otherKeyHandle)
        {
            privateKey = privateKeyHandle;
            otherKey = otherKeyHandle;
        }

        [global::System.Security.SecuritySafeCritical]
        private void DisposeOtherKey()
        {
            otherKey.Dispose();
        }

        /// <summary>
        /// otherKey is disposed only on the disposing path, before base disposal runs.
        /// </summary>
        internal override void wegey(bool disposing)
        {
            if (disposing)
            {
                DisposeOtherKey();
            }
            base.wegey(disposing);
        }

        /// <summary>
        /// Matching is exact and case-sensitive. A null name or any string outside the four
        /// supported names falls through to the exception below.
        /// </summary>
        public override byte[] DeriveKeyMaterial(KeyDerivationParameters parameters)
        {
            string keyDerivationFunction = parameters.KeyDerivationFunction;
            string text;
            if (!((text = keyDerivationFunction) == null))
            {
                if (!(text == "HASH"))
                {
                    if (!(text == "HMAC"))
                    {
                        if (text == "TLS_PRF")
                        {
                            return DeriveTlsPrf(parameters);
                        }
                        if (text == "TRUNCATE")
                        {
                            return DeriveTruncate();
                        }
                    }
                    else
                    {
                        return DeriveHmac(parameters);
                    }
                }
                else
                {
                    return DeriveHash(parameters);
                }
            }
            throw new CryptographicException("Unsupported key derivation function.");
        }

        private byte[] DeriveTruncate()
        {
            zegqj.xevvy secret = AgreeSecret();
            byte[] result;
            try
            {
                result = DeriveKey(null, secret, "TRUNCATE");
            }
            finally
            {
                secret?.Dispose();
            }
            return result;
        }

        private byte[] DeriveHmac(KeyDerivationParameters parameters)
        {
            zegqj.xevvy secret = AgreeSecret();
            byte[] result;
            try
            {
                System.Collections.Generic.List<BCryptManagedBuffer> list = new System.Collections.Generic.List<BCryptManagedBuffer>();
                AddHashAlgorithm(parameters, list);
                AddSecretPrepend(parameters, list);
                AddSecretAppend(parameters, list);
                // An HMAC key is passed only when it is non-empty, so CNG is never given a
                // zero-length key buffer.
                if (parameters.HmacKey != null && parameters.HmacKey.Length != 0)
                {
                    BCryptManagedBuffer item = new BCryptManagedBuffer(zegqj.gesrw.siuzr, parameters.HmacKey);
                    list.Add(item);
                }
                result = DeriveKey(list, secret, "HMAC");
            }
            finally
            {
                secret?.Dispose();
            }
            return result;
        }

        private byte[] DeriveTlsPrf(KeyDerivationParameters parameters)
        {
            // Both checks run before AgreeSecret, so invalid input fails without creating a secret
            // handle.
            if (parameters.itzjn == null || parameters.itzjn.Length == 0)
            {
                throw new CryptographicException("Label required.");
            }
            if (parameters.lxnqj == null || parameters.lxnqj.Length != SeedLength)
            {
                throw new CryptographicException("Invalid seed.");
            }
            zegqj.xevvy secret = AgreeSecret();
            byte[] result;
            try
            {
                System.Collections.Generic.List<BCryptManagedBuffer> list = new System.Collections.Generic.List<BCryptManagedBuffer>();
                BCryptManagedBuffer item = new BCryptManagedBuffer(zegqj.gesrw.ezgdb, parameters.itzjn);
                BCryptManagedBuffer item2 = new BCryptManagedBuffer(zegqj.gesrw.vvklv, parameters.lxnqj);
                list.AddRange(new BCryptManagedBuffer[2]
                {
                    item,
                    item2
                });
                // A zero value is left out of the buffer list entirely rather than sent as zero.
                if (parameters.qfuvp != 0)
                {
                    BCryptManagedBuffer item3 = new BCryptManagedBuffer(zegqj.gesrw.zbgjm, (object)parameters.qfuvp);
                    list.Add(item3);
                }
                AddHashAlgorithm(parameters, list);
                result = DeriveKey(list, secret, "TLS_PRF");
            }
            finally
            {
                secret?.Dispose();
            }
            return result;
        }

        private static byte[] DeriveKey(System.Collections.Generic.List<BCryptManagedBuffer> items, zegqj.xevvy secret, string function)
        {
            // TRUNCATE passes null items, which maps to BCryptManagedBufferDesc.Empty instead of a
            // descriptor. A non-null descriptor is disposed in the finally block.
            BCryptManagedBufferDesc attributes = ((items != null) ? new BCryptManagedBufferDesc(items) : null);
            byte[] result;
            try
            {
                zegqj.lcqod parameterList = (attributes != null) ? attributes.ToNative() : BCryptManagedBufferDesc.Empty;
                // The first call passes a null buffer so that CNG reports only the required output
                // length in pcbDerivedKey. The second call then fills an array of exactly that
                // size.
                CheckStatus(zegqj.BCryptDeriveKey(secret, function, ref parameterList, null, 0u, out var pcbDerivedKey, 0u));
                byte[] array = new byte[pcbDerivedKey];
                CheckStatus(zegqj.BCryptDeriveKey(secret, function, ref parameterList, array, pcbDerivedKey, out pcbDerivedKey, 0u));
                result = array;
            }
            finally
            {
                attributes?.Dispose();
            }
            return result;
        }

        private byte[] DeriveHash(KeyDerivationParameters parameters)
        {
            zegqj.xevvy secret = AgreeSecret();
            byte[] result;
            try
            {
                System.Collections.Generic.List<BCryptManagedBuffer> list = new System.Collections.Generic.List<BCryptManagedBuffer>();
                AddHashAlgorithm(parameters, list);
                AddSecretPrepend(parameters, list);
                AddSecretAppend(parameters, list);
                result = DeriveKey(list, secret, "HASH");
            }
            finally
            {
                secret?.Dispose();
            }
            return result;
        }

        private static void AddSecretAppend(KeyDerivationParameters parameters, System.Collections.Generic.List<BCryptManagedBuffer> list)
        {
            if (parameters.SecretAppend != null && parameters.SecretAppend.Length != 0)
            {
                BCryptManagedBuffer item = new BCryptManagedBuffer(zegqj.gesrw.ghydh, parameters.SecretAppend);
                list.Add(item);
            }
        }

        private static void AddSecretPrepend(KeyDerivationParameters parameters, System.Collections.Generic.List<BCryptManagedBuffer> list)
        {
            if (parameters.SecretPrepend != null && parameters.SecretPrepend.Length != 0)
            {
                BCryptManagedBuffer item = new BCryptManagedBuffer(zegqj.gesrw.dmrlt, parameters.SecretPrepend);
                list.Add(item);
            }
        }

        private static void AddHashAlgorithm(KeyDerivationParameters parameters, System.Collections.Generic.List<BCryptManagedBuffer> list)
        {
            // A zero HashAlgorithm adds no buffer. Otherwise the enum's name string, not its
            // numeric value, is what gets passed.
            if (parameters.HashAlgorithm != 0)
            {
                BCryptManagedBuffer item = new BCryptManagedBuffer(zegqj.gesrw.qsekg, parameters.HashAlgorithm.ToString());
                list.Add(item);
            }
        }

        private static void CheckStatus(uint status)
        {
            zegqj.fqxbx(status);
        }

        /// <summary>
        /// Each call runs a new agreement and stores the handle in secretHandle. Callers must
        /// dispose the returned handle.
        /// </summary>
        private zegqj.xevvy AgreeSecret()
        {
            CheckStatus(zegqj.BCryptSecretAgreement(privateKey, otherKey, out secretHandle, 0u));
            return secretHandle;
        }
    }
}
