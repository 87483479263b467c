/*
 * Describes one BCrypt symmetric algorithm with one chaining mode, and keeps a static registry of
 * three descriptors (CBC, ECB and GCM) keyed by algorithm name plus mode string. Each descriptor
 * opens its vrakk provider lazily, setting the provider's ChainingMode property. The constructor
 * then reads key sizes and block length from that provider, so construction already opens it.
 * Lookups go through FindDescriptor, which returns null when CryptoHelper.cyefc is false or no
 * entry matches. CreateAlgorithm hands the descriptor to a stored factory that builds the concrete
 * algorithm, and keys, IVs and random bytes all come from CryptoHelper.GetRandomBytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using Rebex.Security.Cryptography;

namespace bbttu
{
    [SecuritySafeCritical]
    internal class BCryptSymmetricAlgorithmDescriptor
    {
        public const string InvalidKeyLengthFormat = "{0} - Invalid key length: {1} bits.";
        /// <summary>
        /// Stays null when CryptoHelper.cyefc is false, because the static constructor returns
        /// early. FindDescriptor checks the same flag before reading it.
        /// </summary>
        private static readonly Dictionary<string, BCryptSymmetricAlgorithmDescriptor> descriptors;
        private readonly Func<BCryptSymmetricAlgorithmDescriptor, oubnm> creator;
        private readonly string chainMode;
        private List<int> supportedKeySizes;
        private readonly Lazy<vrakk> algorithmProvider;
        private CipherMode? mode;
        private KeySizes[] legalKeySizes;
        private int blockLength;
        private KeySizes[] legalBlockSizes;
        private ooipp algorithmName;

        static BCryptSymmetricAlgorithmDescriptor()
        {
            if (!CryptoHelper.cyefc)
                return;

            // Keys are built by GetDescriptorKey from the mode's name. CipherMode.CBC.ToString()
            // gives "CBC" and ECB gives "ECB", while GCM uses the literal "ChainingModeGCM"
            // because CipherMode has no GCM member.
            descriptors = new Dictionary<string, BCryptSymmetricAlgorithmDescriptor>()
            {
                {
                    GetDescriptorKey(ooipp.nfcli, CipherMode.CBC.ToString()), 
                    new BCryptSymmetricAlgorithmDescriptor(ooipp.nfcli, CipherMode.CBC, descriptor => new BclCrypto.BCryptAesCbcAlgorithm(descriptor))
                },
                {
                    GetDescriptorKey(ooipp.nfcli, CipherMode.ECB.ToString()), 
                    new BCryptSymmetricAlgorithmDescriptor(ooipp.nfcli, CipherMode.ECB, descriptor => new BclCrypto.BCryptAesEcbAlgorithm(descriptor))
                },
                {
                    GetDescriptorKey(ooipp.nfcli, "ChainingModeGCM"),
                    new BCryptSymmetricAlgorithmDescriptor(ooipp.nfcli, "ChainingModeGCM", descriptor => new BclCrypto.BCryptAesGcmAlgorithm(descriptor)) 
                }
            };
        }
        
        /// <summary>
        /// mkapi.nixzk turns the CipherMode into the chaining mode string given to the provider.
        /// Mode is assigned only after the chained constructor has opened the provider and read
        /// sizes. The string-mode constructor leaves Mode null, as for the GCM entry.
        /// </summary>
        internal BCryptSymmetricAlgorithmDescriptor(ooipp algName, CipherMode cipherMode, Func<BCryptSymmetricAlgorithmDescriptor, oubnm> creator)
        : this(algName, mkapi.nixzk(cipherMode), creator)
        {
            Mode = cipherMode;
        }

        internal BCryptSymmetricAlgorithmDescriptor(ooipp algName, string chainMode, Func<BCryptSymmetricAlgorithmDescriptor, oubnm> creator)
        {
            if (algName == null)
                throw new System.ArgumentNullException("algName");
            if (string.IsNullOrEmpty(chainMode))
                throw new System.ArgumentException("chainMode");

            if (creator == null)
                throw new System.ArgumentNullException("creator");

            this.creator = creator;
            this.chainMode = chainMode;
            AlgorithmName = algName;
            Mode = null;
            // Lazy<T> here uses its default thread-safe mode, so concurrent first use opens one
            // provider. The two initializers that follow force that first use during construction.
            algorithmProvider = new Lazy<vrakk>(OpenAlgorithmProvider);
            InitializeKeySizes();
            InitializeBlockSizes();
        }

        public CipherMode? Mode
        {
            get => mode;
            private set => mode = value;
        }

        public KeySizes[] LegalKeySizes
        {
            get => legalKeySizes;
            private set => legalKeySizes = value;
        }

        public int BlockLength
        {
            get => blockLength;
            private set => blockLength = value;
        }

        public KeySizes[] LegalBlockSizes
        {
            get => legalBlockSizes;
            private set => legalBlockSizes = value;
        }

        internal ooipp AlgorithmName
        {
            get => algorithmName;
            private set => algorithmName = value;
        }

        internal vrakk AlgorithmProvider => algorithmProvider.Value;

        public static BCryptSymmetricAlgorithmDescriptor GetDescriptor(string algName, CipherMode cipherMode)
        {
            // Lookup depends only on the shwrw of the name, so a newly created ooipp finds a
            // registered descriptor whenever its shwrw matches.
            return FindDescriptor(new ooipp(algName), cipherMode.ToString());
        }

        public static BCryptSymmetricAlgorithmDescriptor GetDescriptor(string algName, string chainMode)
        {
            return FindDescriptor(new ooipp(algName), chainMode);
        }
        
        public virtual oubnm CreateAlgorithm()
        {
            return creator(this);
        }

        public byte[] GenerateKey(int keySizeInBytes)
        {
            // Sizes of zero or below throw. The count is in bytes; BCryptSymmetricAlgorithm
            // converts pmtce through mkapi.uesqx before calling this.
            if (keySizeInBytes <= 0)
                throw new System.ArgumentOutOfRangeException("keySizeInBytes");

            return GenerateRandomBytes(keySizeInBytes);
        }

        public byte[] GenerateIV()
        {
            // The IV is always one block of BlockLength bytes, which is the length
            // BCryptSymmetricAlgorithm.IsValidIV requires.
            return GenerateRandomBytes(BlockLength);
        }

        public void ValidateKeySize(int keySize)
        {
            if (!IsValidKeySize(keySize))
                throw new CryptographicException(lvfcm.rrtbw(InvalidKeyLengthFormat, AlgorithmName.shwrw, keySize));
        }

        public bool IsValidKeySize(int keySize)
        {
            // BinarySearch relies on the list sorted in InitializeKeySizes and returns a negative
            // value when the size is absent. For example, with sizes 128, 192, 256, a search for
            // 192 returns 1 (valid), and a search for 200 returns a negative value (invalid).
            return supportedKeySizes.BinarySearch(keySize) > -1;
        }

        public int GetDefaultKeySize()
        {
            // Throws ArgumentOutOfRangeException if the provider reported no key sizes.
            return supportedKeySizes[0];
        }

        public byte[] CreateRandomBytes(int count)
        {
            return GenerateRandomBytes(count);
        }

        public byte[] GenerateRandomBytes(int count)
        {
            return CryptoHelper.GetRandomBytes(count);
        }

        internal static BCryptSymmetricAlgorithmDescriptor FindDescriptor(ooipp algName, CipherMode cipherMode)
        {
            return FindDescriptor(algName, cipherMode.ToString());
        }

        internal static BCryptSymmetricAlgorithmDescriptor FindDescriptor(ooipp algName, string chainMode)
        {
            if (algName == null)
                throw new System.ArgumentNullException("algName");

            if (!CryptoHelper.cyefc)
                return null;

            var key = GetDescriptorKey(algName, chainMode);
            // TryGetValue leaves value null on a miss, so an unknown name or mode yields null
            // rather than an exception.
            descriptors.TryGetValue(key, out var value);
            return value;
        }
        
        private vrakk CreateAlgorithmProvider()
        {
            var bCryptAlgorithmProvider = new vrakk(AlgorithmName);
            // The mode string is encoded as UTF-16 with Encoding.Unicode, and that byte array is
            // set as the provider's "ChainingMode" property.
            var bytes = Encoding.Unicode.GetBytes(chainMode);
            zegqj.fqxbx(
                zegqj.BCryptSetProperty(bCryptAlgorithmProvider, "ChainingMode", bytes, bytes.Length, 0U));
            return bCryptAlgorithmProvider;
        }

        private static string GetDescriptorKey(ooipp algName, string chainMode)
        {
            // The two parts are joined with no separator. For example, a name whose shwrw is "X"
            // with mode "CBC" gives "XCBC".
            return algName.shwrw + chainMode;
        }

        private void InitializeBlockSizes()
        {
            // Reading "BlockLength" through mkapi.pdxhs also forces the lazy provider open.
            // LegalBlockSizes then holds a single fixed size with step 0.
            BlockLength = mkapi.pdxhs("BlockLength", algorithmProvider.Value);
            LegalBlockSizes = new[]
            {
                new KeySizes(BlockLength, BlockLength, 0)
            };
        }

        private void InitializeKeySizes()
        {
            LegalKeySizes = GetLegalKeySizes();
            // The sizes from LegalKeySizes pass through jpxcv into a list. The list is sorted so
            // IsValidKeySize can binary-search it and GetDefaultKeySize can take its first entry.
            supportedKeySizes = LegalKeySizes.jpxcv().ToList();
            supportedKeySizes.Sort();
        }

        private KeySizes[] GetLegalKeySizes()
        {
            return mkapi.tphrz(AlgorithmProvider);
        }

        private vrakk OpenAlgorithmProvider()
        {
            return CreateAlgorithmProvider();
        }
    }
}
