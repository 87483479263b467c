using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using bbttu;
using Rebex.Internal;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Pkcs;

using KeyKind = Rebex.Security.Certificates.KeyAlgorithm;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// An asymmetric key (RSA, DSA, ECDSA, ECDH or Ed25519) that signs messages and verifies their
	/// signatures. The key is made by the first key factory that takes its algorithm: the managed
	/// Ed25519 key, the Windows CNG keys, .NET's CNG elliptic-curve keys, .NET's RSA.
	/// </summary>
	public class AsymmetricKeyAlgorithm : IDisposable
	{
		private qwuda key;

		/// <summary>
		/// Creates an object with no key; import one before use.
		/// </summary>
		public AsymmetricKeyAlgorithm()
		{
		}

		private AsymmetricKeyAlgorithm(qwuda key)
		{
			this.key = key;
		}

		/// <summary>
		/// Wraps a .NET asymmetric algorithm (RSA, DSA, or the CNG ECDSA and ECDH keys).
		/// </summary>
		/// <param name="algorithm">The .NET algorithm holding the key.</param>
		/// <param name="ownsAlgorithm">Whether disposing this object disposes the algorithm.</param>
		public static AsymmetricKeyAlgorithm CreateFrom(AsymmetricAlgorithm algorithm, bool ownsAlgorithm)
		{
			if (algorithm == null)
				throw new ArgumentNullException("algorithm");
			// .NET's CNG key classes are there on Windows only (elsewhere their types do not load).
			qwuda key = cpvbk.rpprd ? null : WrapCngKey(algorithm, ownsAlgorithm);
			if (key == null)
			{
				if (!(algorithm is RSA) && !(algorithm is DSA))
					throw new CryptographicException("Unsupported key algorithm.");
				key = new uzsps(algorithm, ownsAlgorithm);
			}
			return new AsymmetricKeyAlgorithm(key);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static qwuda WrapCngKey(AsymmetricAlgorithm algorithm, bool ownsAlgorithm)
		{
			return CngEcKey.ezvno(algorithm, ownsAlgorithm);
		}

		/// <summary>
		/// Gets the algorithm of the key.
		/// </summary>
		public AsymmetricKeyAlgorithmId Algorithm
		{
			get { return this.GetKey().srwya; }
		}

		/// <summary>
		/// Imports a private key.
		/// </summary>
		public void ImportKey(PrivateKeyInfo privateKey)
		{
			if (privateKey == null)
				throw new ArgumentNullException("privateKey");
			string name = GetAlgorithmName(privateKey.KeyKind, privateKey.KeyAlgorithm, privateKey.KeyAlgorithmId, privateKey.GetPublicKey);
			this.SetKey(FindFactory(name).scizm(privateKey));
		}

		/// <summary>
		/// Imports a public key.
		/// </summary>
		public void ImportKey(PublicKeyInfo publicKey)
		{
			if (publicKey == null)
				throw new ArgumentNullException("publicKey");
			string name = GetAlgorithmName(publicKey.KeyKind, publicKey.KeyAlgorithm, null, () => publicKey);
			this.SetKey(FindFactory(name).spiid(publicKey));
		}

		/// <summary>
		/// Signs a message: its hash, made with the given hash algorithm, for RSA, DSA and ECDSA keys;
		/// the message itself for Ed25519 keys.
		/// </summary>
		public byte[] SignMessage(byte[] message, SignatureParameters parameters)
		{
			if (message == null)
				throw new ArgumentNullException("message");
			if (parameters == null)
				throw new ArgumentNullException("parameters");
			qwuda key = this.GetKey();
			gpzzo messageSigner = key as gpzzo;
			if (messageSigner != null)
				return messageSigner.pgwxj(message, GetMessageHash(parameters));
			byte[] hash = HashingAlgorithm.ComputeHash(parameters.HashAlgorithm, message);
			byte[] signature = GetSigner(key).jphwn(hash, parameters.ToKeyParameters(key.srwya));
			if (parameters.Format == SignatureFormat.Pkcs && key.srwya != AsymmetricKeyAlgorithmId.RSA)
				signature = DsaSignature.Encode(signature);
			return signature;
		}

		/// <summary>
		/// Verifies the signature of a message.
		/// </summary>
		public bool VerifyMessage(byte[] message, byte[] signature, SignatureParameters parameters)
		{
			if (message == null)
				throw new ArgumentNullException("message");
			if (signature == null)
				throw new ArgumentNullException("signature");
			if (parameters == null)
				throw new ArgumentNullException("parameters");
			qwuda key = this.GetKey();
			gpzzo messageSigner = key as gpzzo;
			if (messageSigner != null)
				return messageSigner.tyvor(message, GetMessageHash(parameters), signature);
			byte[] hash = HashingAlgorithm.ComputeHash(parameters.HashAlgorithm, message);
			if (parameters.Format == SignatureFormat.Pkcs && key.srwya != AsymmetricKeyAlgorithmId.RSA)
			{
				signature = DsaSignature.Decode(signature, this.GetSignatureHalfSize(key));
				if (signature == null)
					return false;
			}
			return GetSigner(key).nffjt(hash, signature, parameters.ToKeyParameters(key.srwya));
		}

		/// <summary>
		/// The signature algorithm of this key with the given hash.
		/// </summary>
		internal AlgorithmIdentifier cpnjs(SignatureHashAlgorithm? signatureHashAlgorithm)
		{
			qwuda key = this.GetKey();
			return GetSignatureAlgorithm(key.srwya, key.KeySize, signatureHashAlgorithm);
		}

		/// <summary>
		/// The signature algorithm of a key of the given algorithm and size with the given hash (by
		/// default SHA-256, for ECDSA the hash of the curve's size).
		/// </summary>
		internal static AlgorithmIdentifier GetSignatureAlgorithm(AsymmetricKeyAlgorithmId algorithm, int keySize, SignatureHashAlgorithm? signatureHashAlgorithm)
		{
			if (algorithm == AsymmetricKeyAlgorithmId.EdDsa)
				return new AlgorithmIdentifier(new ObjectIdentifier(ObjectIdentifiers.Ed25519));

			SignatureHashAlgorithm hash;
			if (signatureHashAlgorithm.HasValue)
				hash = signatureHashAlgorithm.Value;
			else if (algorithm == AsymmetricKeyAlgorithmId.ECDsa)
				hash = keySize <= 256 ? SignatureHashAlgorithm.SHA256 : keySize <= 384 ? SignatureHashAlgorithm.SHA384 : SignatureHashAlgorithm.SHA512;
			else
				hash = SignatureHashAlgorithm.SHA256;

			string oid = null;
			switch (algorithm)
			{
				case AsymmetricKeyAlgorithmId.RSA:
					switch (hash)
					{
						case SignatureHashAlgorithm.MD4: oid = ObjectIdentifiers.Md4WithRsa; break;
						case SignatureHashAlgorithm.MD5: oid = ObjectIdentifiers.Md5WithRsa; break;
						case SignatureHashAlgorithm.SHA1: oid = ObjectIdentifiers.Sha1WithRsa; break;
						case SignatureHashAlgorithm.SHA224: oid = ObjectIdentifiers.Sha224WithRsa; break;
						case SignatureHashAlgorithm.SHA256: oid = ObjectIdentifiers.Sha256WithRsa; break;
						case SignatureHashAlgorithm.SHA384: oid = ObjectIdentifiers.Sha384WithRsa; break;
						case SignatureHashAlgorithm.SHA512: oid = ObjectIdentifiers.Sha512WithRsa; break;
					}
					if (oid != null)
						return new AlgorithmIdentifier(new ObjectIdentifier(oid), new CcpNull().okcwh());
					break;
				case AsymmetricKeyAlgorithmId.DSA:
					switch (hash)
					{
						case SignatureHashAlgorithm.SHA1: oid = ObjectIdentifiers.DsaWithSha1; break;
						case SignatureHashAlgorithm.SHA224: oid = "2.16.840.1.101.3.4.3.1"; break;
						case SignatureHashAlgorithm.SHA256: oid = "2.16.840.1.101.3.4.3.2"; break;
					}
					break;
				case AsymmetricKeyAlgorithmId.ECDsa:
					switch (hash)
					{
						case SignatureHashAlgorithm.SHA1: oid = ObjectIdentifiers.EcdsaWithSha1; break;
						case SignatureHashAlgorithm.SHA224: oid = ObjectIdentifiers.EcdsaWithSha224; break;
						case SignatureHashAlgorithm.SHA256: oid = ObjectIdentifiers.EcdsaWithSha256; break;
						case SignatureHashAlgorithm.SHA384: oid = ObjectIdentifiers.EcdsaWithSha384; break;
						case SignatureHashAlgorithm.SHA512: oid = ObjectIdentifiers.EcdsaWithSha512; break;
					}
					break;
			}
			if (oid == null)
				throw new CryptographicException("Unsupported signature hash algorithm.");
			return new AlgorithmIdentifier(new ObjectIdentifier(oid));
		}

		/// <summary>
		/// Releases the key.
		/// </summary>
		public void Dispose()
		{
			IDisposable disposable = this.key as IDisposable;
			this.key = null;
			if (disposable != null)
				disposable.Dispose();
		}

		private qwuda GetKey()
		{
			if (this.key == null)
				throw new InvalidOperationException("No key has been imported.");
			return this.key;
		}

		private void SetKey(qwuda key)
		{
			this.Dispose();
			this.key = key;
		}

		private static pchgr GetSigner(qwuda key)
		{
			pchgr signer = key as pchgr;
			if (signer == null)
				throw new CryptographicException("The key does not sign.");
			return signer;
		}

		/// <summary>Ed25519 signs with SHA-512; a hash left unset means that one.</summary>
		private static HashingAlgorithmId GetMessageHash(SignatureParameters parameters)
		{
			return parameters.HashAlgorithm == default(HashingAlgorithmId) ? HashingAlgorithmId.SHA512 : parameters.HashAlgorithm;
		}

		/// <summary>The size of r and of s in a raw DSA or ECDSA signature.</summary>
		private int GetSignatureHalfSize(qwuda key)
		{
			if (key.srwya == AsymmetricKeyAlgorithmId.DSA)
				return Asn1Integer.tnnrn(key.eiasw().GetDSAParameters().Q).Length;
			return (key.KeySize + 7) / 8;
		}

		/// <summary>
		/// The name keys of the algorithm are made by: "rsa" or "dsa" and the key size,
		/// "ecdsa-sha2-" or "ecdh-sha2-" and the curve, "ed25519-sha512".
		/// </summary>
		private static string GetAlgorithmName(KeyKind kind, AlgorithmIdentifier algorithm, AsymmetricKeyAlgorithmId? algorithmId, Func<PublicKeyInfo> getPublicKey)
		{
			switch (kind)
			{
				case KeyKind.RSA:
					return "rsa" + GetBitLength(getPublicKey().GetRSAParameters().Modulus);
				case KeyKind.DSA:
					return "dsa" + GetBitLength(getPublicKey().GetDSAParameters().P);
				case KeyKind.ECDsa:
					return (algorithmId == AsymmetricKeyAlgorithmId.ECDH ? "ecdh-sha2-" : "ecdsa-sha2-") + rehyg.vusjt(algorithm);
				case KeyKind.ED25519:
					return "ed25519-sha512";
				default:
					throw new CryptographicException("Unsupported key algorithm.");
			}
		}

		private static int GetBitLength(byte[] value)
		{
			byte[] data = Asn1Integer.tnnrn(value);
			int bits = data.Length * 8;
			for (int mask = 0x80; mask != 0 && (data[0] & mask) == 0; mask >>= 1)
				bits--;
			return bits;
		}

		/// <summary>
		/// The first key factory that takes the algorithm.
		/// </summary>
		private static jfjxq FindFactory(string algorithmName)
		{
			jfjxq factory = Ed25519Key.ajxzb(algorithmName)
				?? CngKeyFactory.hxgaz(algorithmName)
				?? EcAlgorithmEntry.voebo(algorithmName)
				?? jbvwt.bziwd(algorithmName);
			if (factory == null)
				throw new CryptographicException("Unsupported key algorithm '" + algorithmName + "'.");
			return factory;
		}

		/// <summary>
		/// A DSA or ECDSA signature in DER form: SEQUENCE { r INTEGER, s INTEGER }.
		/// </summary>
		private class DsaSignature : dghzq
		{
			private Asn1Integer r = new Asn1Integer();
			private Asn1Integer s = new Asn1Integer();

			/// <summary>Encodes a raw signature (r and s of one size, one after the other).</summary>
			public static byte[] Encode(byte[] raw)
			{
				int half = raw.Length / 2;
				DsaSignature signature = new DsaSignature();
				signature.r = new Asn1Integer(sjeli.ymtmv(raw, 0, half), false);
				signature.s = new Asn1Integer(sjeli.ymtmv(raw, half, half), false);
				return DerEncoder.nhvob(signature);
			}

			/// <summary>Decodes a DER signature into the raw form, or null when r or s is too long.</summary>
			public static byte[] Decode(byte[] encoded, int half)
			{
				DsaSignature signature = new DsaSignature();
				DerDecoder.wwyqv(signature, encoded);
				byte[] r = Asn1Integer.tnnrn(signature.r.jzzcc);
				byte[] s = Asn1Integer.tnnrn(signature.s.jzzcc);
				if (r.Length > half || s.Length > half)
					return null;
				byte[] raw = new byte[2 * half];
				Buffer.BlockCopy(r, 0, raw, half - r.Length, r.Length);
				Buffer.BlockCopy(s, 0, raw, 2 * half - s.Length, s.Length);
				return raw;
			}

			void dghzq.uwbbg(txldd type, bool constructed, int index)
			{
				DerDecoder.livxh(txldd.jjqjw, type, constructed);
			}

			dghzq dghzq.imspx(txldd type, bool constructed, int index)
			{
				switch (index)
				{
					case 0: return this.r;
					case 1: return this.s;
					default: throw new CryptographicException("Invalid signature.");
				}
			}

			void dghzq.jadec(byte[] buffer, int offset, int count)
			{
			}

			void dghzq.puphh()
			{
			}

			void dghzq.pujiw(DerEncoder writer)
			{
				writer.jenbj(this.r, this.s);
			}
		}
	}
}
