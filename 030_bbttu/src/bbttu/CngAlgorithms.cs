using System;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace bbttu
{
	/// <summary>
	/// An asymmetric key and its algorithm: name, kind, size and the key in PKCS#8/X.509 form.
	/// </summary>
	internal interface qwuda
	{
		/// <summary>Key algorithm name (e.g. "ecdsa-sha2-nistp256").</summary>
		string khhzs { get; }

		AsymmetricKeyAlgorithmId srwya { get; }

		int KeySize { get; }

		PublicKeyInfo eiasw();

		PrivateKeyInfo backv(bool includePublicKey);

		/// <summary>CSP parameters of a CryptoAPI key, null for others.</summary>
		CspParameters kfbim();
	}

	/// <summary>
	/// A key that signs data and verifies signatures of data with the given hash.
	/// </summary>
	internal interface gpzzo
	{
		byte[] pgwxj(byte[] data, HashingAlgorithmId hashAlgorithm);

		bool tyvor(byte[] data, HashingAlgorithmId hashAlgorithm, byte[] signature);
	}

	/// <summary>
	/// Creates keys of one algorithm: a new key, or one from a private or public key.
	/// </summary>
	internal interface jfjxq
	{
		qwuda ebkvx();

		qwuda scizm(PrivateKeyInfo privateKey);

		qwuda spiid(PublicKeyInfo publicKey);
	}

	/// <summary>
	/// An RSA key that signs and verifies (<see cref="pchgr"/>) and encrypts and decrypts (<see cref="yfjga"/>).
	/// </summary>
	internal interface vxdnj : yfjga
	{
	}

	/// <summary>
	/// How far the platform supports a CNG asymmetric algorithm.
	/// </summary>
	internal enum unkor
	{
		/// <summary>Not supported.</summary>
		itiyz = 0,
		/// <summary>Supported, but its secret cannot be derived (no key agreement).</summary>
		wzeun = 1,
		/// <summary>Supported.</summary>
		qqpwm = 2,
	}

	/// <summary>
	/// A thread-safe set of items.
	/// </summary>
	internal class ohlaz<T>
	{
		private readonly ConcurrentDictionary<T, bool> items = new ConcurrentDictionary<T, bool>();

		/// <summary>Adds the item (null is left out).</summary>
		public void lllka(T item)
		{
			if (item != null)
				this.items.TryAdd(item, true);
		}

		/// <summary>Adds the items (nulls are left out).</summary>
		public void cdfxs(params T[] items)
		{
			foreach (T item in items)
				this.lllka(item);
		}

		/// <summary>Whether the set holds the item.</summary>
		public bool mwkph(T item)
		{
			return item != null && this.items.ContainsKey(item);
		}
	}

	/// <summary>
	/// Traits of a CNG asymmetric algorithm: its kind and either its curve or its key size.
	/// </summary>
	internal class pvhop
	{
		public pvhop(AsymmetricKeyAlgorithmId algorithm, string curve, int keySize)
		{
			this.ijizi = algorithm;
			this.zfzgk = curve;
			this.pnaun = keySize;
		}

		public AsymmetricKeyAlgorithmId ijizi { get; private set; }

		/// <summary>Curve part of the name ("nistp256"), or null.</summary>
		public string zfzgk { get; private set; }

		public int pnaun { get; private set; }

		/// <summary>Whether the algorithm is an elliptic-curve one.</summary>
		public bool iihig
		{
			get { return !string.IsNullOrEmpty(this.zfzgk); }
		}

		/// <summary>Whether the traits name neither a curve nor a key size.</summary>
		public bool bcbzr()
		{
			return !this.iihig && this.pnaun <= 0;
		}
	}

	/// <summary>
	/// Platform checks of the CNG algorithms.
	/// </summary>
	internal static class fvpkh
	{
		/// <summary>
		/// Whether CNG offers the curves beyond NIST's (brainpool, secp256k1, curve25519): Windows 10 and later.
		/// </summary>
		public static bool ftjll()
		{
			OperatingSystem os = Environment.OSVersion;
			return os.Platform == PlatformID.Win32NT && os.Version.Major >= 10;
		}
	}

	/// <summary>
	/// CNG elliptic-curve Diffie-Hellman key.
	/// </summary>
	internal class iduyd : CngSecretAgreement
	{
		public iduyd(PublicKeyAlgorithmDescriptor algorithmDescriptor) : base(algorithmDescriptor) { }

		/// <summary>Agreement keys do not sign.</summary>
		public override bool phczx(xvmkt parameters) => false;

		/// <summary>Derives key material from this key and the other side's public key.</summary>
		public virtual KeyMaterialDeriver estfl(byte[] otherPublicKey) => arxbn(otherPublicKey);
	}

	/// <summary>
	/// CNG ECDSA key.
	/// </summary>
	internal class lpfqi : mgllw
	{
		public lpfqi(PublicKeyAlgorithmDescriptor algorithmDescriptor) : base(algorithmDescriptor) { }

		public override bool phczx(xvmkt parameters) => parameters.eswht == qmnhn.ddagc;
	}

	/// <summary>
	/// CNG DSA key.
	/// </summary>
	internal class vlcbl : mgllw
	{
		public vlcbl(PublicKeyAlgorithmDescriptor algorithmDescriptor) : base(algorithmDescriptor) { }

		public override bool phczx(xvmkt parameters) => parameters.eswht == qmnhn.ddagc;
	}

	/// <summary>
	/// CNG Diffie-Hellman key.
	/// </summary>
	internal class tzayd : CngSecretAgreement
	{
		public tzayd(PublicKeyAlgorithmDescriptor algorithmDescriptor) : base(algorithmDescriptor) { }

		/// <summary>Agreement keys do not sign.</summary>
		public override bool phczx(xvmkt parameters) => false;

		/// <summary>The key blob (a key pair is made first when none is present).</summary>
		public virtual byte[] afjuf(bool includePrivateKey) => includePrivateKey ? bfjvi() : uunuo();
	}
}

namespace bbttu
{
	/// <summary>
	/// The CNG key blob formatters, one of each kind.
	/// </summary>
	internal static class srnem
	{
		/// <summary>Diffie-Hellman key blobs.</summary>
		public static readonly DiffieHellmanPrimitives ibhtq = new DiffieHellmanPrimitives();

		/// <summary>RSA key blobs.</summary>
		public static readonly RsaKeyBlobTranslator cndln = new RsaKeyBlobTranslator();

		/// <summary>DSA key blobs of keys up to 1024 bits.</summary>
		public static readonly vosyf ltbky = new vosyf();

		/// <summary>DSA key blobs (version 2) of larger keys.</summary>
		public static readonly pmiun tffnn = new pmiun();
	}
}
