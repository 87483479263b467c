using System;
using System.Security.Cryptography;
using bbttu;
using Rebex.Internal;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Represents an algorithm identifier: the algorithm's object identifier and its encoded parameters.
	/// </summary>
	public class AlgorithmIdentifier : dghzq
	{
		private Asn1ObjectIdentifier oid;
		private vkcao parameters;

		/// <summary>
		/// Leaves both parts empty; the decoder fills them.
		/// </summary>
		internal AlgorithmIdentifier()
		{
		}

		/// <summary>
		/// Creates an algorithm identifier with no parameters.
		/// </summary>
		public AlgorithmIdentifier(ObjectIdentifier oid)
			: this(oid, null)
		{
		}

		/// <summary>
		/// Creates an algorithm identifier with the given encoded parameters.
		/// </summary>
		public AlgorithmIdentifier(ObjectIdentifier oid, byte[] parameters)
		{
			if (oid == null)
				throw new ArgumentNullException("oid");
			this.oid = new Asn1ObjectIdentifier(oid.Value);
			if (parameters != null)
				this.parameters = new vkcao(parameters);
		}

		/// <summary>
		/// Gets the algorithm's object identifier.
		/// </summary>
		public ObjectIdentifier Oid
		{
			get { return this.oid == null ? null : this.oid.xegrf; }
		}

		/// <summary>
		/// Gets the encoded parameters (null when there are none).
		/// </summary>
		public byte[] Parameters
		{
			get { return this.parameters == null ? null : this.parameters.gvcgy; }
		}

		/// <summary>
		/// Creates an algorithm identifier whose parameters are an object identifier.
		/// </summary>
		internal static AlgorithmIdentifier sxxjd(ObjectIdentifier oid, ObjectIdentifier parameter)
		{
			return new AlgorithmIdentifier(oid, DerEncoder.nhvob(new Asn1ObjectIdentifier(parameter.Value)));
		}

		/// <summary>
		/// Returns the signature algorithm of the public key with the hash (by default the key's own default).
		/// </summary>
		internal static AlgorithmIdentifier zdyyh(PublicKeyInfo publicKey, Rebex.Security.Certificates.SignatureHashAlgorithm? signatureHashAlgorithm)
		{
			using (AsymmetricKeyAlgorithm key = new AsymmetricKeyAlgorithm())
			{
				key.ImportKey(publicKey);
				return key.cpnjs(signatureHashAlgorithm);
			}
		}

		/// <summary>
		/// Returns the hash algorithm of a signature algorithm (or of a hash algorithm);
		/// throws for an unknown one when required, else returns 0.
		/// </summary>
		internal HashingAlgorithmId auppd(bool required)
		{
			switch (this.Oid == null ? null : this.Oid.Value)
			{
				case "1.2.840.113549.2.5":
				case "1.2.840.113549.1.1.4":
					return HashingAlgorithmId.MD5;
				case "1.2.840.113549.2.4":
				case "1.2.840.113549.1.1.3":
					return HashingAlgorithmId.MD4;
				case "1.3.14.3.2.26":
				case "1.2.840.113549.1.1.5":
				case "1.3.14.3.2.29":
				case "1.2.840.10040.4.3":
				case "1.2.840.10045.4.1":
					return HashingAlgorithmId.SHA1;
				case "2.16.840.1.101.3.4.2.4":
				case "1.2.840.113549.1.1.14":
				case "2.16.840.1.101.3.4.3.1":
				case "1.2.840.10045.4.3.1":
					return HashingAlgorithmId.SHA224;
				case "2.16.840.1.101.3.4.2.1":
				case "1.2.840.113549.1.1.11":
				case "2.16.840.1.101.3.4.3.2":
				case "1.2.840.10045.4.3.2":
					return HashingAlgorithmId.SHA256;
				case "2.16.840.1.101.3.4.2.2":
				case "1.2.840.113549.1.1.12":
				case "1.2.840.10045.4.3.3":
					return HashingAlgorithmId.SHA384;
				case "2.16.840.1.101.3.4.2.3":
				case "1.2.840.113549.1.1.13":
				case "1.2.840.10045.4.3.4":
					return HashingAlgorithmId.SHA512;
			}
			if (required)
				throw new CryptographicException(string.Format("Unsupported signature algorithm '{0}'.", this.Oid));
			return 0;
		}

		/// <summary>
		/// Returns the symmetric cipher this identifier names, with the key size it names and the IV of
		/// its parameters (for RC2 the version gives the effective key size).
		/// </summary>
		internal SymmetricKeyAlgorithm ntapn()
		{
			SymmetricKeyAlgorithmId id;
			int keySize;
			switch (this.Oid == null ? null : this.Oid.Value)
			{
				case ObjectIdentifiers.Aes128Cbc:
					id = SymmetricKeyAlgorithmId.AES;
					keySize = 128;
					break;
				case ObjectIdentifiers.Aes192Cbc:
					id = SymmetricKeyAlgorithmId.AES;
					keySize = 192;
					break;
				case ObjectIdentifiers.Aes256Cbc:
					id = SymmetricKeyAlgorithmId.AES;
					keySize = 256;
					break;
				case ObjectIdentifiers.TripleDesCbc:
					id = SymmetricKeyAlgorithmId.TripleDES;
					keySize = 192;
					break;
				case ObjectIdentifiers.DesCbc:
					id = SymmetricKeyAlgorithmId.DES;
					keySize = 64;
					break;
				case ObjectIdentifiers.Rc2Cbc:
					id = SymmetricKeyAlgorithmId.ArcTwo;
					keySize = 0;
					break;
				default:
					throw new CryptographicException(string.Format("Unsupported encryption algorithm '{0}'.", this.Oid));
			}

			byte[] parameters = this.Parameters;
			if (parameters == null)
				throw new CryptographicException("Encryption algorithm parameters not found.");

			byte[] iv;
			if (id == SymmetricKeyAlgorithmId.ArcTwo)
			{
				Rc2Parameters rc2 = new Rc2Parameters();
				DerDecoder.wwyqv(rc2, parameters);
				iv = rc2.Iv.jzzcc;
				int version = rc2.Version.gyktw();
				switch (version)
				{
					case 160: keySize = 40; break;
					case 120: keySize = 64; break;
					case 58: keySize = 128; break;
					default:
						if (version < 256)
							throw new CryptographicException("Unsupported RC2 parameter version.");
						keySize = version;
						break;
				}
			}
			else
			{
				iv = CcpByteArray.ogtmp(parameters).jzzcc;
			}

			SymmetricKeyAlgorithm algorithm = new SymmetricKeyAlgorithm(id);
			try
			{
				algorithm.KeySize = keySize;
				algorithm.IV = iv;
			}
			catch
			{
				algorithm.Dispose();
				throw;
			}
			return algorithm;
		}

		/// <summary>
		/// RC2-CBC parameters: SEQUENCE { version INTEGER, iv OCTET STRING }.
		/// </summary>
		private sealed class Rc2Parameters : dghzq
		{
			public Asn1Integer Version;
			public CcpByteArray Iv;

			public void uwbbg(txldd type, bool constructed, int index)
			{
				DerDecoder.livxh(txldd.jjqjw, type, constructed);
			}

			public dghzq imspx(txldd type, bool constructed, int index)
			{
				switch (index)
				{
					case 0:
						this.Version = new Asn1Integer();
						return this.Version;
					case 1:
						this.Iv = new CcpByteArray();
						return this.Iv;
					default:
						return null;
				}
			}

			public void jadec(byte[] buffer, int offset, int count)
			{
			}

			public void puphh()
			{
				if (this.Version == null || this.Iv == null)
					throw new CryptographicException("Invalid RC2 parameters.");
			}

			public void pujiw(DerEncoder writer)
			{
				writer.jenbj(this.Version, this.Iv);
			}
		}

		void dghzq.uwbbg(txldd type, bool constructed, int index)
		{
			DerDecoder.livxh(txldd.jjqjw, type, constructed);
		}

		dghzq dghzq.imspx(txldd type, bool constructed, int index)
		{
			switch (index)
			{
				case 0:
					this.oid = new Asn1ObjectIdentifier();
					return this.oid;
				case 1:
					this.parameters = new vkcao();
					return this.parameters;
				default:
					return null;
			}
		}

		void dghzq.jadec(byte[] buffer, int offset, int count)
		{
		}

		void dghzq.puphh()
		{
			if (this.oid == null)
				throw new CryptographicException("Algorithm identifier not found.");
		}

		void dghzq.pujiw(DerEncoder writer)
		{
			writer.jenbj(this.oid, this.parameters);
		}
	}
}
