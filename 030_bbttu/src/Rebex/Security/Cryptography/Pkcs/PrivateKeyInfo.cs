using System;
using System.IO;
using System.Security.Cryptography;
using bbttu;
using Rebex.Security.Certificates;

using KeyKind = Rebex.Security.Certificates.KeyAlgorithm;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Represents a private key (PKCS #8 PrivateKeyInfo: version, algorithm identifier and key).
	/// </summary>
	public partial class PrivateKeyInfo : dghzq
	{
		/// <summary>
		/// Shape of encoded key data.
		/// </summary>
		internal enum nawft
		{
			oupzv = 0, // not a private key (for example a public key)
			ytdhe = 1, // traditional RSA or DSA key (a sequence of integers)
			tnrnd = 2, // PKCS #8 private key
			tprqd = 3, // encrypted PKCS #8 private key
		}

		private Asn1Integer version;
		private AlgorithmIdentifier algorithm;
		private CcpByteArray key;
		private byte[] publicKey;

		/// <summary>
		/// Leaves the key empty; the decoder fills it.
		/// </summary>
		internal PrivateKeyInfo()
		{
		}

		/// <summary>
		/// Creates an RSA private key.
		/// </summary>
		public PrivateKeyInfo(RSAParameters parameters)
		{
			if (parameters.Modulus == null || parameters.Exponent == null || parameters.D == null || parameters.P == null || parameters.Q == null)
				throw new CryptographicException("Invalid RSA parameters.");
			this.version = new Asn1Integer(0);
			this.algorithm = new AlgorithmIdentifier(new ObjectIdentifier(PublicKeyInfo.RsaOid), new CcpNull().okcwh());
			this.key = new CcpByteArray(DerEncoder.nhvob(new RsaPrivateKeyNode(parameters)), false);
		}

		/// <summary>
		/// Creates a DSA private key.
		/// </summary>
		public PrivateKeyInfo(DSAParameters parameters)
		{
			if (parameters.P == null || parameters.Q == null || parameters.G == null || parameters.X == null)
				throw new CryptographicException("Invalid DSA parameters.");
			this.version = new Asn1Integer(0);
			byte[] dssParms = DerEncoder.nhvob(new DssParms(new Asn1Integer(parameters.P, false), new Asn1Integer(parameters.Q, false), new Asn1Integer(parameters.G, false)));
			this.algorithm = new AlgorithmIdentifier(new ObjectIdentifier(PublicKeyInfo.DsaOid), dssParms);
			this.key = new CcpByteArray(DerEncoder.nhvob(new Asn1Integer(parameters.X, false)), false);
		}

		/// <summary>
		/// Creates a key of the given algorithm from its raw private key bytes (and, when known,
		/// its public key).
		/// </summary>
		internal PrivateKeyInfo(AlgorithmIdentifier algorithm, byte[] privateKey, byte[] publicKey, AsymmetricKeyAlgorithmId? algorithmId)
		{
			if (algorithm == null)
				throw new ArgumentNullException("algorithm");
			if (privateKey == null)
				throw new ArgumentNullException("privateKey");
			this.version = new Asn1Integer(0);
			this.algorithm = algorithm;
			this.key = new CcpByteArray(privateKey, true);
			this.publicKey = publicKey;
		}

		/// <summary>
		/// Creates an elliptic-curve private key; its curve becomes the algorithm's parameters.
		/// </summary>
		internal PrivateKeyInfo(dsdvh key, AsymmetricKeyAlgorithmId algorithmId)
		{
			if (key == null)
				throw new ArgumentNullException("key");
			if (key.Curve == null)
				throw new CryptographicException("Curve of the EC key is not given.");
			this.version = new Asn1Integer(0);
			this.algorithm = AlgorithmIdentifier.sxxjd(new ObjectIdentifier(PublicKeyInfo.EcOid), new ObjectIdentifier(key.Curve));
			this.key = new CcpByteArray(DerEncoder.nhvob(key), false);
			this.publicKey = key.PublicKey;
		}

		/// <summary>
		/// The SSH key type of an elliptic-curve key ("ecdsa-sha2-" and the curve name).
		/// </summary>
		internal string vncke
		{
			get { return "ecdsa-sha2-" + rehyg.vusjt(this.algorithm); }
		}

		/// <summary>
		/// The raw private key bytes (the content of the key octet string).
		/// </summary>
		internal byte[] zmgzl()
		{
			return this.key.jzzcc;
		}

		/// <summary>
		/// The 32-byte seed of an Ed25519 private key (the key holds the seed, or the seed followed by the public key).
		/// </summary>
		internal byte[] ixduy()
		{
			byte[] d = this.key.jzzcc;
			return d.Length > 32 ? sjeli.ymtmv(d, 0, 32) : d;
		}

		/// <summary>
		/// The raw public key given with the private key, or null.
		/// </summary>
		internal byte[] peith()
		{
			return this.publicKey;
		}

		/// <summary>
		/// Gets the key algorithm identifier (with its parameters, e.g. the curve).
		/// </summary>
		public AlgorithmIdentifier KeyAlgorithm
		{
			get { return this.algorithm; }
		}

		/// <summary>
		/// The kind of key the algorithm identifier names.
		/// </summary>
		internal KeyKind KeyKind
		{
			get
			{
				switch (this.algorithm == null || this.algorithm.Oid == null ? null : this.algorithm.Oid.Value)
				{
					case PublicKeyInfo.RsaOid: return KeyKind.RSA;
					case PublicKeyInfo.DsaOid: return KeyKind.DSA;
					case PublicKeyInfo.EcOid: return KeyKind.ECDsa;
					case PublicKeyInfo.Ed25519Oid: return KeyKind.ED25519;
					default: return KeyKind.Unsupported;
				}
			}
		}

		/// <summary>
		/// Returns the DER encoding of the PKCS #8 PrivateKeyInfo.
		/// </summary>
		public byte[] Encode()
		{
			return DerEncoder.nhvob(this);
		}

		/// <summary>
		/// Returns the RSA parameters of the key.
		/// </summary>
		public RSAParameters GetRSAParameters()
		{
			if (KeyKind != KeyKind.RSA)
				throw new CryptographicException("Not an RSA key.");
			RsaPrivateKeyNode rsa = new RsaPrivateKeyNode();
			DerDecoder.wwyqv(rsa, this.key.jzzcc);
			return rsa.arlpr();
		}

		/// <summary>
		/// Returns the DSA parameters of the key (y computed from x).
		/// </summary>
		public DSAParameters GetDSAParameters()
		{
			if (KeyKind != KeyKind.DSA)
				throw new CryptographicException("Not a DSA key.");
			DSAParameters parameters = DssParms.uyqiw(this.algorithm.Parameters);
			Asn1Integer x = new Asn1Integer();
			DerDecoder.wwyqv(x, this.key.jzzcc);
			parameters.X = Asn1Integer.tnnrn(x.jzzcc);
			hfcvk y = hfcvk.mncns(parameters.G).hrgyb(hfcvk.mncns(parameters.X), hfcvk.mncns(parameters.P));
			parameters.Y = Asn1Integer.spnor(y.udopq(false), parameters.P.Length, parameters.P.Length);
			return parameters;
		}

		/// <summary>
		/// Returns the public key of the key pair.
		/// </summary>
		public PublicKeyInfo GetPublicKey()
		{
			switch (KeyKind)
			{
				case KeyKind.RSA:
					return new PublicKeyInfo(GetRSAParameters());
				case KeyKind.DSA:
					return new PublicKeyInfo(GetDSAParameters());
				case KeyKind.ECDsa:
					byte[] point = this.publicKey;
					if (point == null)
					{
						dsdvh ec = new dsdvh();
						DerDecoder.wwyqv(ec, this.key.jzzcc);
						point = ec.PublicKey;
					}
					if (point == null)
						throw new CryptographicException("Public key of the EC key is not given.");
					return new PublicKeyInfo(new AlgorithmIdentifier(this.algorithm.Oid, this.algorithm.Parameters), point);
				case KeyKind.ED25519:
					// An Ed25519 private key of 64 bytes is the seed followed by the public key.
					byte[] q = this.publicKey;
					if (q == null)
					{
						byte[] d = this.key.jzzcc;
						if (d.Length != 64)
							throw new CryptographicException("Invalid Ed25519 key.");
						q = new byte[32];
						Buffer.BlockCopy(d, 32, q, 0, 32);
					}
					return new PublicKeyInfo(new AlgorithmIdentifier(new ObjectIdentifier(PublicKeyInfo.Ed25519Oid)), q);
				default:
					throw new CryptographicException("Unsupported key algorithm.");
			}
		}

		/// <summary>
		/// Reads an SSH string (a big-endian 32-bit length and the bytes).
		/// </summary>
		internal static byte[] tgwdi(BinaryReader reader)
		{
			byte[] length = reader.ReadBytes(4);
			if (length.Length != 4)
				throw new CryptographicException("Invalid key data.");
			int count = (length[0] << 24) | (length[1] << 16) | (length[2] << 8) | length[3];
			if (count < 0)
				throw new CryptographicException("Invalid key data.");
			byte[] data = reader.ReadBytes(count);
			if (data.Length != count)
				throw new CryptographicException("Invalid key data.");
			return data;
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
					this.version = new Asn1Integer();
					return this.version;
				case 1:
					this.algorithm = new AlgorithmIdentifier();
					return this.algorithm;
				case 2:
					this.key = new CcpByteArray();
					return this.key;
				default:
					// Attributes are not kept.
					return null;
			}
		}

		void dghzq.jadec(byte[] buffer, int offset, int count)
		{
		}

		void dghzq.puphh()
		{
			if (this.version == null || this.algorithm == null || this.key == null)
				throw new CryptographicException("Invalid private key info.");
		}

		void dghzq.pujiw(DerEncoder writer)
		{
			writer.jenbj(this.version, this.algorithm, this.key);
		}
	}
}
