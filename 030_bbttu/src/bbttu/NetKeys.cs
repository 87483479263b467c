using System;
using System.Security.Cryptography;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace bbttu
{
	/// <summary>
	/// A key that agrees a secret with the other side's public key.
	/// </summary>
	internal interface rwxji
	{
		KeyMaterialDeriver estfl(byte[] otherPublicKey);
	}

	/// <summary>
	/// A key held by a .NET asymmetric algorithm: RSA and DSA keys sign and verify through .NET's
	/// RSA and DSA (descendants add other kinds).
	/// </summary>
	internal class uzsps : qwuda, pchgr, IDisposable
	{
		private readonly AsymmetricAlgorithm algorithm;
		private readonly bool ownsAlgorithm;

		public uzsps(AsymmetricAlgorithm algorithm, bool ownsAlgorithm)
		{
			if (algorithm == null)
				throw new ArgumentNullException("algorithm");
			this.algorithm = algorithm;
			this.ownsAlgorithm = ownsAlgorithm;
		}

		/// <summary>The .NET algorithm holding the key.</summary>
		protected AsymmetricAlgorithm xwynf
		{
			get { return this.algorithm; }
		}

		public virtual AsymmetricKeyAlgorithmId srwya
		{
			get
			{
				if (this.algorithm is RSA)
					return AsymmetricKeyAlgorithmId.RSA;
				if (this.algorithm is DSA)
					return AsymmetricKeyAlgorithmId.DSA;
				throw new CryptographicException("Unsupported key algorithm.");
			}
		}

		/// <summary>The algorithm name: "rsa" or "dsa" followed by the key size.</summary>
		public virtual string khhzs
		{
			get { return (this.srwya == AsymmetricKeyAlgorithmId.RSA ? "rsa" : "dsa") + this.KeySize.ToString(System.Globalization.CultureInfo.InvariantCulture); }
		}

		public int KeySize
		{
			get { return this.algorithm.KeySize; }
		}

		/// <summary>
		/// RSA signs with PKCS#1 padding and the hashes .NET names; DSA with no padding.
		/// </summary>
		public virtual bool phczx(xvmkt parameters)
		{
			if (this.algorithm is RSA)
				return parameters.eswht == qmnhn.dlnts && GetHashName(parameters.pxzts) != null;
			if (this.algorithm is DSA)
				return parameters.eswht == qmnhn.ddagc;
			return false;
		}

		public virtual byte[] jphwn(byte[] hash, xvmkt parameters)
		{
			if (!this.phczx(parameters))
				throw new CryptographicException("Padding scheme is not supported for this algorithm.");
			RSA rsa = this.algorithm as RSA;
			if (rsa != null)
				return rsa.SignHash(hash, GetHashName(parameters.pxzts).Value, RSASignaturePadding.Pkcs1);
			return ((DSA)this.algorithm).CreateSignature(hash);
		}

		public virtual bool nffjt(byte[] hash, byte[] signature, xvmkt parameters)
		{
			if (!this.phczx(parameters))
				throw new CryptographicException("Padding scheme is not supported for this algorithm.");
			RSA rsa = this.algorithm as RSA;
			if (rsa != null)
				return rsa.VerifyHash(hash, signature, GetHashName(parameters.pxzts).Value, RSASignaturePadding.Pkcs1);
			return ((DSA)this.algorithm).VerifySignature(hash, signature);
		}

		public virtual PublicKeyInfo eiasw()
		{
			RSA rsa = this.algorithm as RSA;
			if (rsa != null)
				return new PublicKeyInfo(rsa.ExportParameters(false));
			DSA dsa = this.algorithm as DSA;
			if (dsa != null)
				return new PublicKeyInfo(dsa.ExportParameters(false));
			throw new CryptographicException("Unsupported key algorithm.");
		}

		public virtual PrivateKeyInfo backv(bool includePublicKey)
		{
			RSA rsa = this.algorithm as RSA;
			if (rsa != null)
				return new PrivateKeyInfo(rsa.ExportParameters(true));
			DSA dsa = this.algorithm as DSA;
			if (dsa != null)
				return new PrivateKeyInfo(dsa.ExportParameters(true));
			throw new CryptographicException("Unsupported key algorithm.");
		}

		/// <summary>
		/// The CSP parameters of a key in a named CryptoAPI container, or null.
		/// </summary>
		public virtual CspParameters kfbim()
		{
			ICspAsymmetricAlgorithm csp = this.algorithm as ICspAsymmetricAlgorithm;
			if (csp == null)
				return null;
			CspKeyContainerInfo info = csp.CspKeyContainerInfo;
			if (info.RandomlyGenerated)
				return null;
			CspParameters parameters = new CspParameters(info.ProviderType, info.ProviderName, info.KeyContainerName);
			parameters.KeyNumber = (int)info.KeyNumber;
			parameters.Flags = info.MachineKeyStore ? CspProviderFlags.UseMachineKeyStore : CspProviderFlags.NoFlags;
			return parameters;
		}

		public void Dispose()
		{
			if (this.ownsAlgorithm)
				this.algorithm.Dispose();
		}

		/// <summary>
		/// The .NET name of a signature hash algorithm, or null for one .NET's RSA does not sign with.
		/// </summary>
		internal static HashAlgorithmName? GetHashName(SignatureHashAlgorithm hashAlgorithm)
		{
			switch (hashAlgorithm)
			{
				case SignatureHashAlgorithm.MD5: return HashAlgorithmName.MD5;
				case SignatureHashAlgorithm.SHA1: return HashAlgorithmName.SHA1;
				case SignatureHashAlgorithm.SHA256: return HashAlgorithmName.SHA256;
				case SignatureHashAlgorithm.SHA384: return HashAlgorithmName.SHA384;
				case SignatureHashAlgorithm.SHA512: return HashAlgorithmName.SHA512;
				default: return null;
			}
		}
	}

	/// <summary>
	/// An RSA key of <see cref="viacc"/>: a .NET RSA object.
	/// </summary>
	internal class szcke : uzsps
	{
		public szcke(RSA rsa)
			: base(rsa, true)
		{
		}
	}

	/// <summary>
	/// RSA keys on .NET's own RSA, for the key sizes it takes.
	/// </summary>
	internal class viacc
	{
		private readonly int keySize;

		private viacc(int keySize)
		{
			this.keySize = keySize;
		}

		/// <summary>
		/// The provider of an RSA algorithm name ("rsa" and the key size, e.g. "rsa2048"), or null when
		/// the name is another or .NET's RSA does not take that key size.
		/// </summary>
		public static viacc wxzrh(string algorithm)
		{
			int size = RSAManaged.GetKeySize(algorithm);
			if (size <= 0)
				return null;
			using (RSA rsa = RSA.Create())
			{
				if (!IsLegalKeySize(rsa.LegalKeySizes, size))
					return null;
			}
			return new viacc(size);
		}

		/// <summary>Creates a key from an RSA private key.</summary>
		public szcke camsb(PrivateKeyInfo privateKey)
		{
			RSA rsa = RSA.Create();
			rsa.ImportParameters(privateKey.GetRSAParameters());
			return new szcke(rsa);
		}

		/// <summary>Creates a key from an RSA public key.</summary>
		public szcke vpxvr(PublicKeyInfo publicKey)
		{
			RSA rsa = RSA.Create();
			rsa.ImportParameters(publicKey.GetRSAParameters());
			return new szcke(rsa);
		}

		/// <summary>Creates a new key of the provider's key size.</summary>
		public szcke pzaeo()
		{
			return new szcke(RSA.Create(this.keySize));
		}

		private static bool IsLegalKeySize(KeySizes[] legalSizes, int size)
		{
			foreach (KeySizes sizes in legalSizes)
			{
				if (size < sizes.MinSize || size > sizes.MaxSize)
					continue;
				if (sizes.SkipSize == 0 ? size == sizes.MinSize : (size - sizes.MinSize) % sizes.SkipSize == 0)
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// An RSA key of a public part and, when known, a private part: signing needs the private part.
	/// </summary>
	internal class dvpvr : qwuda, pchgr, IDisposable
	{
		private readonly szcke publicKey;
		private readonly szcke privateKey;

		public dvpvr(szcke publicKey, szcke privateKey)
		{
			if (publicKey == null)
				throw new ArgumentNullException("publicKey");
			this.publicKey = publicKey;
			this.privateKey = privateKey;
		}

		public string khhzs
		{
			get { return this.publicKey.khhzs; }
		}

		public AsymmetricKeyAlgorithmId srwya
		{
			get { return AsymmetricKeyAlgorithmId.RSA; }
		}

		public int KeySize
		{
			get { return this.publicKey.KeySize; }
		}

		public PublicKeyInfo eiasw()
		{
			return this.publicKey.eiasw();
		}

		public PrivateKeyInfo backv(bool includePublicKey)
		{
			return this.GetPrivateKey().backv(includePublicKey);
		}

		public CspParameters kfbim()
		{
			return this.publicKey.kfbim();
		}

		public byte[] jphwn(byte[] hash, xvmkt parameters)
		{
			return this.GetPrivateKey().jphwn(hash, parameters);
		}

		public bool nffjt(byte[] hash, byte[] signature, xvmkt parameters)
		{
			return this.publicKey.nffjt(hash, signature, parameters);
		}

		public void Dispose()
		{
			this.publicKey.Dispose();
			if (this.privateKey != null && this.privateKey != this.publicKey)
				this.privateKey.Dispose();
		}

		private szcke GetPrivateKey()
		{
			if (this.privateKey == null)
				throw new CryptographicException("Private key is not available.");
			return this.privateKey;
		}
	}
}
