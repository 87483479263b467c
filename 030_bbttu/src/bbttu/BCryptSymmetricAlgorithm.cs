/*
 * Base class for symmetric ciphers backed by a BCryptSymmetricAlgorithmDescriptor, which supplies
 * key and block sizes, random key and IV generation, and the native provider. Key and IV are
 * created lazily: reading kfyiw or wodmr while it is null calls mtozq or ohuiy, which fill it from
 * the descriptor. cqwvx and uxdvr pass the current key and IV to yehhq and oscmd, and both of
 * those reach CreateTransform, which picks the BCryptSymmetricTransform operation type from the
 * direction.
 */
using System.Security.Cryptography;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Implementation;

namespace bbttu
{
    internal abstract class BCryptSymmetricAlgorithm : oubnm
    {
        private readonly BCryptSymmetricAlgorithmDescriptor descriptor;
        private byte[] iv;
        private byte[] key;
        private int keySize;

        /// <summary>
        /// Throws ArgumentException when no descriptor is registered for the name and mode, which
        /// includes every case where CryptoHelper.cyefc is false, since FindDescriptor then returns
        /// null.
        /// </summary>
        internal BCryptSymmetricAlgorithm(ooipp algName, CipherMode cipherMode)
        {
            if (algName == null)
                throw new System.ArgumentNullException("algName");

            descriptor = BCryptSymmetricAlgorithmDescriptor.FindDescriptor(algName, cipherMode);
            if (descriptor == null)
                throw new System.ArgumentException("algName");

            InitializeKeySize();
        }

        internal BCryptSymmetricAlgorithm(BCryptSymmetricAlgorithmDescriptor bCryptSymmetricAlgorithmDescriptor)
        {
            if (bCryptSymmetricAlgorithmDescriptor == null)
                throw new System.ArgumentNullException("bCryptSymmetricAlgorithmDescriptor");

            descriptor = bCryptSymmetricAlgorithmDescriptor;
            InitializeKeySize();
        }

        public virtual KeySizes[] zwzyg => descriptor.LegalBlockSizes;
        public virtual BCryptSymmetricAlgorithmDescriptor grios => descriptor;

        public virtual byte[] kfyiw
        {
            get
            {
                EnsureKey();
                return key;
            }
            set
            {
                // Setting a key first sets pmtce from its length via mkapi.epfxh, so a length the
                // descriptor rejects throws before the key is stored. A null key leaves the size
                // alone and clears the key, so the next read generates a fresh one.
                if (value != null)
                    pmtce = mkapi.epfxh(value.Length);
                key = value;
            }
        }

        public virtual int pmtce
        {
            get => keySize;
            set
            {
                descriptor.ValidateKeySize(value);
                keySize = value;
            }
        }
        
        public virtual byte[] wodmr
        {
            get
            {
                EnsureIV();
                return iv;
            }
            set
            {
                // IsValidIV accepts null, which clears the IV so the next read generates one. Any
                // other array must be exactly the descriptor's block length.
                if (!IsValidIV(value))
                    throw new System.ArgumentOutOfRangeException("value");

                iv = value;
            }
        }

        public virtual KeySizes[] buisz => descriptor.LegalKeySizes;

        public virtual ICryptoTransform cqwvx()
        {
            return yehhq(kfyiw, wodmr);
        }

        public virtual ICryptoTransform yehhq(byte[] rgbKey, byte[] rgbIV)
        {
            return CreateTransform(azwxy.xmcly, rgbKey, rgbIV);
        }

        public virtual ICryptoTransform uxdvr()
        {
            return oscmd(kfyiw, wodmr);
        }

        public virtual ICryptoTransform oscmd(byte[] rgbKey, byte[] rgbIV)
        {
            return CreateTransform(azwxy.wjlga, rgbKey, rgbIV);
        }

        public virtual void ohuiy()
        {
            wodmr = descriptor.GenerateIV();
        }

        public virtual void mtozq()
        {
            // The byte count comes from mkapi.uesqx applied to the current pmtce, so changing
            // pmtce before a regeneration changes the new key's length.
            kfyiw = descriptor.GenerateKey(mkapi.uesqx(pmtce));
        }

        protected virtual bool IsValidIV(byte[] value)
        {
            return value == null || value.Length == descriptor.BlockLength;
        }

        internal virtual ICryptoTransform CreateTransform(azwxy direction, byte[] rgbKey, byte[] rgbIV)
        {
            // Every transform built from the same descriptor receives that descriptor's single
            // lazily opened provider. The key length passed is the key array's own length.
            var transformParams = new BCryptTransformParams(descriptor.AlgorithmProvider, direction, rgbKey, rgbKey.Length, rgbIV, descriptor.BlockLength);
            // wjlga, which oscmd uses, gets the hclwm operation. Every other direction, including
            // xmcly from yehhq, gets biurr.
            return direction != azwxy.wjlga ? new BCryptSymmetricTransform<zegqj.biurr>(transformParams) : new BCryptSymmetricTransform<zegqj.hclwm>(transformParams);
        }

        private void InitializeKeySize()
        {
            // The default is the first entry of the descriptor's ascending sorted list, so it is
            // the smallest supported size.
            keySize = descriptor.GetDefaultKeySize();
        }

        private void EnsureKey()
        {
            if (key == null)
                mtozq();
        }

        private void EnsureIV()
        {
            if (iv == null)
                ohuiy();
        }
    }
}
