using System;
using System.Security.Cryptography;
using bbttu;
using Rebex.Security.Certificates;

using KeyKind = Rebex.Security.Certificates.KeyAlgorithm;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Represents a public key (X.509 SubjectPublicKeyInfo: algorithm identifier and key bits).
	/// </summary>
	public class PublicKeyInfo : dghzq
	{
		internal const string RsaOid = "1.2.840.113549.1.1.1";
		internal const string DsaOid = "1.2.840.10040.4.1";
		internal const string EcOid = "1.2.840.10045.2.1";
		internal const string Ed25519Oid = "1.3.101.112";

		private AlgorithmIdentifier algorithm;
		private Asn1BitString key;

		/// <summary>
		/// Leaves the key empty; the decoder fills it.
		/// </summary>
		internal PublicKeyInfo()
		{
		}

		/// <summary>
		/// Creates an RSA public key.
		/// </summary>
		public PublicKeyInfo(RSAParameters parameters)
		{
			if (parameters.Modulus == null || parameters.Exponent == null)
				throw new CryptographicException("Invalid RSA parameters.");
			this.algorithm = new AlgorithmIdentifier(new ObjectIdentifier(RsaOid), new CcpNull().okcwh());
			this.key = new Asn1BitString(DerEncoder.nhvob(new RsaPublicKeyNode(parameters)), 0);
		}

		/// <summary>
		/// Creates a DSA public key.
		/// </summary>
		public PublicKeyInfo(DSAParameters parameters)
		{
			if (parameters.P == null || parameters.Q == null || parameters.G == null || parameters.Y == null)
				throw new CryptographicException("Invalid DSA parameters.");
			byte[] dssParms = DerEncoder.nhvob(new DssParms(new Asn1Integer(parameters.P, false), new Asn1Integer(parameters.Q, false), new Asn1Integer(parameters.G, false)));
			this.algorithm = new AlgorithmIdentifier(new ObjectIdentifier(DsaOid), dssParms);
			this.key = new Asn1BitString(DerEncoder.nhvob(new Asn1Integer(parameters.Y, false)), 0);
		}

		/// <summary>
		/// Creates a public key from its algorithm identifier and key bits.
		/// </summary>
		public PublicKeyInfo(AlgorithmIdentifier algorithm, byte[] key)
		{
			if (algorithm == null)
				throw new ArgumentNullException("algorithm");
			if (key == null)
				throw new ArgumentNullException("key");
			this.algorithm = algorithm;
			this.key = new Asn1BitString(key, 0);
		}

		/// <summary>
		/// Gets the key algorithm identifier.
		/// </summary>
		public AlgorithmIdentifier Algorithm
		{
			get { return this.algorithm; }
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
					case RsaOid: return KeyKind.RSA;
					case DsaOid: return KeyKind.DSA;
					case EcOid: return KeyKind.ECDsa;
					case Ed25519Oid: return KeyKind.ED25519;
					default: return KeyKind.Unsupported;
				}
			}
		}

		/// <summary>
		/// Returns the key bits (for RSA the DER RSAPublicKey, for DSA the DER INTEGER y, for EC the point).
		/// </summary>
		public byte[] ToBytes()
		{
			return this.key == null ? null : this.key.Value;
		}

		/// <summary>
		/// Returns the DER encoding of the SubjectPublicKeyInfo.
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
			RsaPublicKeyNode rsa = new RsaPublicKeyNode();
			DerDecoder.wwyqv(rsa, ToBytes());
			return rsa.crczv();
		}

		/// <summary>
		/// Returns the DSA parameters of the key.
		/// </summary>
		public DSAParameters GetDSAParameters()
		{
			if (KeyKind != KeyKind.DSA)
				throw new CryptographicException("Not a DSA key.");
			DSAParameters parameters = DssParms.uyqiw(this.algorithm.Parameters);
			Asn1Integer y = new Asn1Integer();
			DerDecoder.wwyqv(y, ToBytes());
			parameters.Y = Asn1Integer.tnnrn(y.jzzcc);
			return parameters;
		}

		/// <summary>
		/// Checks a decoded key: the key bits of an RSA or DSA key must parse.
		/// </summary>
		internal void htxhp()
		{
			switch (KeyKind)
			{
				case KeyKind.RSA:
					GetRSAParameters();
					break;
				case KeyKind.DSA:
					GetDSAParameters();
					break;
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
					this.algorithm = new AlgorithmIdentifier();
					return this.algorithm;
				case 1:
					this.key = new Asn1BitString();
					return this.key;
				default:
					return null;
			}
		}

		void dghzq.jadec(byte[] buffer, int offset, int count)
		{
		}

		void dghzq.puphh()
		{
			if (this.algorithm == null || this.key == null)
				throw new CryptographicException("Invalid public key info.");
		}

		void dghzq.pujiw(DerEncoder writer)
		{
			writer.jenbj(this.algorithm, this.key);
		}
	}
}
