using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;

namespace bbttu
{
	/// <summary>
	/// The Windows CNG (bcrypt.dll) calls, handles and structures the key and cipher code uses.
	/// </summary>
	[SecurityCritical]
	internal static class zegqj
	{
		private const string Library = "bcrypt.dll";

		/// <summary>Property name of the size of an algorithm's object buffer.</summary>
		public const string rkbdl = "ObjectLength";

		/// <summary>Property name of the key lengths an algorithm supports.</summary>
		public const string hygiw = "KeyLengths";

		/// <summary>
		/// Throws when a CNG call failed (a status other than 0); the message carries the status in
		/// hex.
		/// </summary>
		public static void fqxbx(uint status)
		{
			if (status != 0)
				throw new CryptographicException(string.Format("The cryptographic operation failed (status 0x{0:X8}).", status));
		}

		/// <summary>Memory allocated with Marshal.AllocHGlobal, freed with the handle.</summary>
		internal sealed class wejep : SafeHandle
		{
			public wejep(IntPtr handle)
				: base(IntPtr.Zero, true)
			{
				SetHandle(handle);
			}

			public override bool IsInvalid
			{
				get { return handle == IntPtr.Zero; }
			}

			protected override bool ReleaseHandle()
			{
				Marshal.FreeHGlobal(handle);
				return true;
			}
		}

		/// <summary>An open algorithm provider (BCRYPT_ALG_HANDLE).</summary>
		internal sealed class xvqdo : SafeHandle
		{
			public xvqdo()
				: base(IntPtr.Zero, true)
			{
			}

			public override bool IsInvalid
			{
				get { return handle == IntPtr.Zero; }
			}

			protected override bool ReleaseHandle()
			{
				return BCryptCloseAlgorithmProvider(handle, 0) == 0;
			}
		}

		/// <summary>A hash object (BCRYPT_HASH_HANDLE).</summary>
		internal sealed class oraas : SafeHandle
		{
			public oraas()
				: base(IntPtr.Zero, true)
			{
			}

			public override bool IsInvalid
			{
				get { return handle == IntPtr.Zero; }
			}

			protected override bool ReleaseHandle()
			{
				return BCryptDestroyHash(handle) == 0;
			}
		}

		/// <summary>BCRYPT_KEY_LENGTHS_STRUCT.</summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct ctpes
		{
			public int qsyqk; // minimum length in bits
			public int znooq; // maximum length in bits
			public int eigcu; // increment in bits
		}

		/// <summary>BCRYPT_AUTH_TAG_LENGTHS_STRUCT.</summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct ehhzl
		{
			public int dwMinLength;
			public int dwMaxLength;
			public int dwIncrement;
		}

		/// <summary>BCRYPT_PSS_PADDING_INFO.</summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct tfjsi
		{
			public IntPtr unoek; // hash algorithm name
			public int dxtlm; // salt length
		}

		/// <summary>BCRYPT_PKCS1_PADDING_INFO.</summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct rtanh
		{
			public IntPtr wmnhw; // hash algorithm name
		}

		/// <summary>BCRYPT_OAEP_PADDING_INFO.</summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct jbzlx
		{
			public IntPtr evjfl; // hash algorithm name
			public IntPtr bwvqp; // label
			public int memat; // label length
		}

		/// <summary>BCRYPT_RSAKEY_BLOB header.</summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct ixban
		{
			public int Magic;
			public int BitLength;
			public int cbPublicExp;
			public int cbModulus;
			public int cbPrime1;
			public int cbPrime2;
		}

		/// <summary>A secret agreed with a peer (BCRYPT_SECRET_HANDLE).</summary>
		internal sealed class xevvy : SafeHandle
		{
			public xevvy()
				: base(IntPtr.Zero, true)
			{
			}

			public override bool IsInvalid
			{
				get { return handle == IntPtr.Zero; }
			}

			protected override bool ReleaseHandle()
			{
				return BCryptDestroySecret(handle) == 0;
			}
		}

		/// <summary>Kinds of key derivation parameters (KDF_* buffer types).</summary>
		internal enum gesrw
		{
			HashAlgorithm = 0x0,
			SecretPrepend = 0x1,
			SecretAppend = 0x2,
			HmacKey = 0x3,
			TlsPrfLabel = 0x4,
			TlsPrfSeed = 0x5,
			TlsPrfProtocol = 0x7,
			Label = 0xD,
			qsekg = HashAlgorithm,
			dmrlt = SecretPrepend,
			ghydh = SecretAppend,
			siuzr = HmacKey,
			ezgdb = TlsPrfLabel,
			vvklv = TlsPrfSeed,
			zbgjm = TlsPrfProtocol,
		}

		/// <summary>BCryptBuffer.</summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct BCryptBuffer
		{
			public int cbBuffer;
			public gesrw BufferType;
			public IntPtr pvBuffer;
		}

		/// <summary>BCryptBufferDesc.</summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct lcqod
		{
			public int ulVersion;
			public int cBuffers;
			public IntPtr pBuffers;
		}

		/// <summary>BCRYPT_DSA_KEY_BLOB header (keys up to 1024 bits).</summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct sivdd
		{
			public int dwMagic;
			public int cbKey;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] Count;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
			public byte[] Seed;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
			public byte[] q;
		}

		/// <summary>BCRYPT_DSA_KEY_BLOB_V2 header.</summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct lyhuj
		{
			public int dwMagic;
			public int cbKey;
			public tihbu hashAlgorithm;
			public int standardVersion;
			public int cbSeedLength;
			public int cbGroupSize;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] Count;
		}

		/// <summary>BCRYPT_DH_KEY_BLOB header.</summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct ekeid
		{
			public int dwMagic;
			public int cbKey;
		}

		/// <summary>BCRYPT_DH_PARAMETER_HEADER.</summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct iritx
		{
			public int cbLength;
			public int dwMagic;
			public int cbKeyLength;
		}

		/// <summary>HASHALGORITHM_ENUM of the DSA version 2 key blobs.</summary>
		internal enum tihbu
		{
			esvqk = 0, // SHA-1
			kseoc = 1, // SHA-256
			qcbgh = 2, // SHA-512
		}

		/// <summary>A key (BCRYPT_KEY_HANDLE).</summary>
		internal sealed class btzau : SafeHandle
		{
			public btzau()
				: base(IntPtr.Zero, true)
			{
			}

			public override bool IsInvalid
			{
				get { return handle == IntPtr.Zero; }
			}

			protected override bool ReleaseHandle()
			{
				return BCryptDestroyKey(handle) == 0;
			}
		}

		/// <summary>BCRYPT_AUTHENTICATED_CIPHER_MODE_INFO.</summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct xndee
		{
			/// <summary>The size of the structure, its first field.</summary>
			public static readonly int bdggb = Marshal.SizeOf(typeof(xndee));

			public int synhr; // cbSize
			public int ciwsw; // dwInfoVersion
			public IntPtr vjkjb; // nonce
			public int zyuvn;
			public IntPtr rhfvi; // authenticated data
			public int dcjdo;
			public IntPtr iygyb; // tag
			public int xzfqt;
			public IntPtr lqvho; // MAC context
			public int tnkkn;
			public int cbAAD;
			public long cbData;
			public int zzsen; // flags (1: chain calls)
		}

		/// <summary>An encryption or decryption call on a symmetric key.</summary>
		internal interface zjvif
		{
			uint dzdmz(btzau key, IntPtr input, int inputLength, wejep paddingInfo, byte[] iv, int ivLength, IntPtr output, int outputLength, out int result, uint flags);
		}

		/// <summary>Encrypts (BCryptEncrypt).</summary>
		internal struct biurr : zjvif
		{
			public uint dzdmz(btzau key, IntPtr input, int inputLength, wejep paddingInfo, byte[] iv, int ivLength, IntPtr output, int outputLength, out int result, uint flags)
			{
				return BCryptEncrypt(key, input, inputLength, paddingInfo, iv, ivLength, output, outputLength, out result, flags);
			}
		}

		/// <summary>Decrypts (BCryptDecrypt).</summary>
		internal struct hclwm : zjvif
		{
			public uint dzdmz(btzau key, IntPtr input, int inputLength, wejep paddingInfo, byte[] iv, int ivLength, IntPtr output, int outputLength, out int result, uint flags)
			{
				return BCryptDecrypt(key, input, inputLength, paddingInfo, iv, ivLength, output, outputLength, out result, flags);
			}
		}

		/// <summary>An authenticated (GCM) encryption or decryption call.</summary>
		internal interface ganqf
		{
			uint pfmwv(btzau key, IntPtr input, int inputLength, ref xndee authInfo, byte[] iv, int ivLength, IntPtr output, int outputLength, out int result, uint flags);
		}

		/// <summary>Decrypts with an authentication tag.</summary>
		internal struct kviyv : ganqf
		{
			public uint pfmwv(btzau key, IntPtr input, int inputLength, ref xndee authInfo, byte[] iv, int ivLength, IntPtr output, int outputLength, out int result, uint flags)
			{
				return BCryptDecrypt(key, input, inputLength, ref authInfo, iv, ivLength, output, outputLength, out result, flags);
			}
		}

		/// <summary>Encrypts with an authentication tag.</summary>
		internal struct ngymm : ganqf
		{
			public uint pfmwv(btzau key, IntPtr input, int inputLength, ref xndee authInfo, byte[] iv, int ivLength, IntPtr output, int outputLength, out int result, uint flags)
			{
				return BCryptEncrypt(key, input, inputLength, ref authInfo, iv, ivLength, output, outputLength, out result, flags);
			}
		}

		[DllImport(Library)]
		public static extern uint BCryptGenerateSymmetricKey(SafeHandle hAlgorithm, out btzau phKey, IntPtr pbKeyObject, int cbKeyObject, byte[] pbSecret, int cbSecret, uint dwFlags);

		[DllImport(Library)]
		private static extern uint BCryptDestroyKey(IntPtr hKey);

		[DllImport(Library)]
		public static extern uint BCryptSecretAgreement(btzau hPrivKey, btzau hPubKey, out xevvy phAgreedSecret, uint dwFlags);

		[DllImport(Library, CharSet = CharSet.Unicode)]
		public static extern uint BCryptDeriveKey(xevvy hSharedSecret, string pwszKDF, ref lcqod pParameterList, byte[] pbDerivedKey, uint cbDerivedKey, out uint pcbResult, uint dwFlags);

		[DllImport(Library)]
		private static extern uint BCryptDestroySecret(IntPtr hSecret);

		[DllImport(Library)]
		public static extern uint BCryptEncrypt(btzau hKey, IntPtr pbInput, int cbInput, wejep pPaddingInfo, byte[] pbIV, int cbIV, IntPtr pbOutput, int cbOutput, out int pcbResult, uint dwFlags);

		[DllImport(Library)]
		public static extern uint BCryptDecrypt(btzau hKey, IntPtr pbInput, int cbInput, wejep pPaddingInfo, byte[] pbIV, int cbIV, IntPtr pbOutput, int cbOutput, out int pcbResult, uint dwFlags);

		[DllImport(Library, CharSet = CharSet.Unicode)]
		public static extern uint BCryptExportKey(btzau hKey, btzau hExportKey, string pszBlobType, byte[] pbOutput, uint cbOutput, out uint pcbResult, uint dwFlags);

		[DllImport(Library, CharSet = CharSet.Unicode)]
		public static extern uint BCryptImportKeyPair(xvqdo hAlgorithm, btzau hImportKey, string pszBlobType, out btzau phKey, byte[] pbInput, int cbInput, uint dwFlags);

		[DllImport(Library)]
		public static extern uint BCryptGenerateKeyPair(xvqdo hAlgorithm, out btzau phKey, int dwLength, uint dwFlags);

		[DllImport(Library)]
		public static extern uint BCryptFinalizeKeyPair(btzau hKey, uint dwFlags);

		[DllImport(Library)]
		public static extern uint BCryptSignHash(btzau hKey, IntPtr pPaddingInfo, byte[] pbInput, int cbInput, byte[] pbOutput, int cbOutput, out int pcbResult, uint dwFlags);

		[DllImport(Library)]
		public static extern uint BCryptVerifySignature(btzau hKey, IntPtr pPaddingInfo, byte[] pbHash, int cbHash, byte[] pbSignature, int cbSignature, uint dwFlags);

		/// <summary>An encryption or decryption call on an asymmetric key, over byte arrays.</summary>
		internal delegate uint byiqp(btzau hKey, byte[] pbInput, int cbInput, wejep pPaddingInfo, byte[] pbIV, int cbIV, byte[] pbOutput, int cbOutput, out int pcbResult, uint dwFlags);

		[DllImport(Library)]
		public static extern uint BCryptEncrypt(btzau hKey, byte[] pbInput, int cbInput, wejep pPaddingInfo, byte[] pbIV, int cbIV, byte[] pbOutput, int cbOutput, out int pcbResult, uint dwFlags);

		[DllImport(Library)]
		public static extern uint BCryptDecrypt(btzau hKey, byte[] pbInput, int cbInput, wejep pPaddingInfo, byte[] pbIV, int cbIV, byte[] pbOutput, int cbOutput, out int pcbResult, uint dwFlags);

		[DllImport(Library)]
		private static extern uint BCryptEncrypt(btzau hKey, IntPtr pbInput, int cbInput, ref xndee pPaddingInfo, byte[] pbIV, int cbIV, IntPtr pbOutput, int cbOutput, out int pcbResult, uint dwFlags);

		[DllImport(Library)]
		private static extern uint BCryptDecrypt(btzau hKey, IntPtr pbInput, int cbInput, ref xndee pPaddingInfo, byte[] pbIV, int cbIV, IntPtr pbOutput, int cbOutput, out int pcbResult, uint dwFlags);

		[DllImport(Library, CharSet = CharSet.Unicode)]
		public static extern uint BCryptOpenAlgorithmProvider(out xvqdo phAlgorithm, string pszAlgId, string pszImplementation, uint dwFlags);

		[DllImport(Library)]
		private static extern uint BCryptCloseAlgorithmProvider(IntPtr hAlgorithm, uint dwFlags);

		[DllImport(Library, CharSet = CharSet.Unicode)]
		public static extern uint BCryptSetProperty(SafeHandle hObject, string pszProperty, byte[] pbInput, int cbInput, uint dwFlags);

		[DllImport(Library, CharSet = CharSet.Unicode)]
		public static extern uint BCryptGetProperty(SafeHandle hObject, string pszProperty, byte[] pbOutput, int cbOutput, ref int pcbResult, uint dwFlags);

		[DllImport(Library, CharSet = CharSet.Unicode)]
		public static extern uint BCryptGetProperty(SafeHandle hObject, string pszProperty, IntPtr pbOutput, int cbOutput, ref int pcbResult, uint dwFlags);

		[DllImport(Library)]
		public static extern uint BCryptCreateHash(xvqdo hAlgorithm, out oraas phHash, wejep pbHashObject, int cbHashObject, byte[] pbSecret, int cbSecret, uint dwFlags);

		[DllImport(Library)]
		public static extern uint BCryptHashData(oraas hHash, byte[] pbInput, int cbInput, uint dwFlags);

		[DllImport(Library)]
		public static extern uint BCryptFinishHash(oraas hHash, byte[] pbOutput, int cbOutput, uint dwFlags);

		[DllImport(Library)]
		private static extern uint BCryptDestroyHash(IntPtr hHash);
	}

	/// <summary>
	/// Native strings.
	/// </summary>
	internal static class jytsp
	{
		/// <summary>Copies the text to native memory as a zero-terminated UTF-16 string.</summary>
		public static IntPtr sphcv(string text)
		{
			return Marshal.StringToHGlobalUni(text);
		}
	}

	/// <summary>
	/// Integer helpers.
	/// </summary>
	internal static class jdwat
	{
		/// <summary>Whether value lies between minimum and maximum (inclusive).</summary>
		public static bool bxqfp(int value, int minimum, int maximum)
		{
			return value >= minimum && value <= maximum;
		}
	}

	/// <summary>
	/// A CNG algorithm name (and for elliptic curves, the curve it is opened with).
	/// </summary>
	internal sealed class ooipp
	{
		private readonly string algorithmId;
		private readonly string curveName;

		/// <summary>AES.</summary>
		public static readonly ooipp nfcli = new ooipp("AES");

		/// <summary>RSA.</summary>
		public static readonly ooipp agaep = new ooipp("RSA");

		/// <summary>DSA.</summary>
		public static readonly ooipp iarph = new ooipp("DSA");

		/// <summary>Diffie-Hellman.</summary>
		public static readonly ooipp snlzc = new ooipp("DH");

		/// <summary>ECDH on NIST P-256, P-384 and P-521.</summary>
		public static readonly ooipp qqzun = new ooipp("ECDH_P256");
		public static readonly ooipp hmovm = new ooipp("ECDH_P384");
		public static readonly ooipp bfqpc = new ooipp("ECDH_P521");

		/// <summary>ECDSA on NIST P-256, P-384 and P-521.</summary>
		public static readonly ooipp daghj = new ooipp("ECDSA_P256");
		public static readonly ooipp yfmna = new ooipp("ECDSA_P384");
		public static readonly ooipp rblmp = new ooipp("ECDSA_P521");

		/// <summary>ECDH and ECDSA on the brainpool curves, secp256k1 and curve25519 (named curves).</summary>
		public static readonly ooipp quxpj = new ooipp("ECDH", "brainpoolP256r1");
		public static readonly ooipp orkqm = new ooipp("ECDH", "brainpoolP384r1");
		public static readonly ooipp kdmuw = new ooipp("ECDH", "brainpoolP512r1");
		public static readonly ooipp fbcfs = new ooipp("ECDSA", "brainpoolP256r1");
		public static readonly ooipp mhkkp = new ooipp("ECDSA", "brainpoolP384r1");
		public static readonly ooipp ptgtu = new ooipp("ECDSA", "brainpoolP512r1");
		public static readonly ooipp wevca = new ooipp("ECDH", "secP256k1");
		public static readonly ooipp tsdgj = new ooipp("ECDSA", "secP256k1");
		public static readonly ooipp qkmma = new ooipp("ECDH", "curve25519");
		public static readonly ooipp mqvhe = new ooipp("ECDSA", "curve25519");

		public ooipp(string algorithmId)
			: this(algorithmId, null)
		{
		}

		public ooipp(string algorithmId, string curveName)
		{
			if (algorithmId == null)
				throw new ArgumentNullException("algorithmId");
			this.algorithmId = algorithmId;
			this.curveName = curveName;
		}

		/// <summary>The CNG algorithm identifier.</summary>
		public string wknsn
		{
			get { return algorithmId; }
		}

		/// <summary>The name the algorithm is looked up by.</summary>
		public string shwrw
		{
			get { return ToString(); }
		}

		/// <summary>The curve name set on the provider, or null.</summary>
		public string auiwi
		{
			get { return curveName; }
		}

		/// <summary>Whether the provider is opened for a named curve.</summary>
		public bool ivceh()
		{
			return curveName != null;
		}

		public override string ToString()
		{
			return curveName == null ? algorithmId : algorithmId + "/" + curveName;
		}
	}
}
