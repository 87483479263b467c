using System;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace bbttu
{
	/// <summary>
	/// An elliptic-curve private key (RFC 5915 ECPrivateKey): version 1, the private value, and
	/// the curve [0] and public point [1] when present.
	/// </summary>
	internal class dsdvh : dghzq
	{
		/// <summary>
		/// The EC private key structure of a raw private key on the curve of the algorithm name.
		/// </summary>
		public static byte[] yoktu(byte[] privateKey, string name)
		{
			AlgorithmIdentifier algorithm = rehyg.uvcqn(name);
			ObjectIdentifier curve = null;
			if (algorithm.Parameters != null)
			{
				Asn1ObjectIdentifier oid = new Asn1ObjectIdentifier();
				DerDecoder.wwyqv(oid, algorithm.Parameters);
				curve = new ObjectIdentifier(oid.Value);
			}
			return DerEncoder.nhvob(new dsdvh(privateKey, null, curve));
		}

		private Asn1Integer version;
		private CcpByteArray privateKey;
		private Asn1ObjectIdentifier curve;
		private Asn1BitString publicKey;

		public dsdvh()
		{
		}

		public dsdvh(byte[] privateKey, byte[] publicKey, ObjectIdentifier curve)
		{
			if (privateKey == null)
				throw new ArgumentNullException("privateKey");
			this.version = new Asn1Integer(1);
			this.privateKey = new CcpByteArray(privateKey, true);
			if (curve != null)
				this.curve = new Asn1ObjectIdentifier(curve);
			if (publicKey != null)
				this.publicKey = new Asn1BitString(publicKey, 0);
		}

		/// <summary>The private value.</summary>
		public CcpByteArray duggw
		{
			get { return this.privateKey; }
		}

		/// <summary>The curve, or null when not given.</summary>
		public string Curve
		{
			get { return this.curve == null ? null : this.curve.Value; }
		}

		/// <summary>The public point as a bit string, or null when not given.</summary>
		public Asn1BitString ihpik
		{
			get { return this.publicKey; }
		}

		/// <summary>The public point, or null when not given.</summary>
		public byte[] PublicKey
		{
			get { return this.publicKey == null ? null : this.publicKey.Value; }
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
					this.privateKey = new CcpByteArray();
					return this.privateKey;
				case 0x10000:
					this.curve = new Asn1ObjectIdentifier();
					return new ExplicitlyTaggedElement(this.curve, 0);
				case 0x10001:
					this.publicKey = new Asn1BitString();
					return new ExplicitlyTaggedElement(this.publicKey, 1);
				default:
					return null;
			}
		}

		void dghzq.jadec(byte[] buffer, int offset, int count)
		{
		}

		void dghzq.puphh()
		{
			if (this.version == null || this.privateKey == null)
				throw new CryptographicException("Invalid EC private key.");
		}

		void dghzq.pujiw(DerEncoder writer)
		{
			if (this.curve != null && this.publicKey != null)
				writer.jenbj(this.version, this.privateKey, new ExplicitlyTaggedElement(this.curve, 0), new ExplicitlyTaggedElement(this.publicKey, 1));
			else if (this.curve != null)
				writer.jenbj(this.version, this.privateKey, new ExplicitlyTaggedElement(this.curve, 0));
			else if (this.publicKey != null)
				writer.jenbj(this.version, this.privateKey, new ExplicitlyTaggedElement(this.publicKey, 1));
			else
				writer.jenbj(this.version, this.privateKey);
		}
	}

	/// <summary>
	/// The NIST curves of SSH ECDSA keys: SSH names ("nistp256", or the key type
	/// "ecdsa-sha2-nistp256") and object identifiers.
	/// </summary>
	internal static partial class rehyg
	{
		private static readonly string[,] curves =
		{
			{ "nistp256", "1.2.840.10045.3.1.7" },
			{ "nistp384", "1.3.132.0.34" },
			{ "nistp521", "1.3.132.0.35" },
		};

		private const string KeyTypePrefix = "ecdsa-sha2-";

		/// <summary>The curve's object identifier for an SSH curve name or ECDSA key type.</summary>
		public static string bbhhy(string name)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			if (name.StartsWith(KeyTypePrefix, StringComparison.Ordinal))
				name = name.Substring(KeyTypePrefix.Length);
			for (int i = 0; i < curves.GetLength(0); i++)
			{
				if (curves[i, 0] == name)
					return curves[i, 1];
			}
			throw new CryptographicException("Unsupported elliptic curve.");
		}

		/// <summary>
		/// The key algorithm and key size of an algorithm name: "ed25519-sha512" (EdDSA, 256 bits),
		/// "ecdsa-sha2-nistp384" or "ecdh-sha2-nistp256" (ECDSA or ECDH on a NIST curve).
		/// </summary>
		public static bool soptk(string name, out AsymmetricKeyAlgorithmId algorithm, out int keySize)
		{
			algorithm = default(AsymmetricKeyAlgorithmId);
			keySize = 0;
			if (name == null)
				return false;
			if (name.StartsWith("ed25519", StringComparison.Ordinal))
			{
				algorithm = AsymmetricKeyAlgorithmId.EdDsa;
				keySize = 256;
				return true;
			}
			AsymmetricKeyAlgorithmId kind;
			if (name.StartsWith(KeyTypePrefix, StringComparison.Ordinal))
				kind = AsymmetricKeyAlgorithmId.ECDsa;
			else if (name.StartsWith("ecdh-sha2-", StringComparison.Ordinal))
				kind = AsymmetricKeyAlgorithmId.ECDH;
			else
				return false;
			string curve = name.Substring(name.LastIndexOf('-') + 1);
			for (int i = 0; i < curves.GetLength(0); i++)
			{
				if (curves[i, 0] == curve)
				{
					algorithm = kind;
					keySize = int.Parse(curve.Substring("nistp".Length), System.Globalization.CultureInfo.InvariantCulture);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The key algorithm of an elliptic-curve algorithm name ("ecdh-sha2-nistp256",
		/// "ecdsa-sha2-nistp384"): the EC public key with the curve as parameters, or X25519 for curve25519.
		/// </summary>
		public static AlgorithmIdentifier uvcqn(string name)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			int dash = name.LastIndexOf('-');
			string curve = dash < 0 ? name : name.Substring(dash + 1);
			if (curve == "curve25519")
				return new AlgorithmIdentifier(new ObjectIdentifier("1.3.101.110"));
			return AlgorithmIdentifier.sxxjd(new ObjectIdentifier(PublicKeyInfo.EcOid), new ObjectIdentifier(bbhhy(curve)));
		}

		/// <summary>The SSH curve name of an EC key's algorithm (its parameters name the curve).</summary>
		public static string vusjt(AlgorithmIdentifier algorithm)
		{
			if (algorithm == null)
				throw new ArgumentNullException("algorithm");
			byte[] parameters = algorithm.Parameters;
			if (parameters == null)
				throw new CryptographicException("Unsupported elliptic curve.");
			Asn1ObjectIdentifier oid = new Asn1ObjectIdentifier();
			DerDecoder.wwyqv(oid, parameters);
			for (int i = 0; i < curves.GetLength(0); i++)
			{
				if (curves[i, 1] == oid.Value)
					return curves[i, 0];
			}
			throw new CryptographicException("Unsupported elliptic curve.");
		}
	}
}
