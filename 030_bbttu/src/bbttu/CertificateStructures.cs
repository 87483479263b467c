using System;
using System.Security.Cryptography;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Pkcs;

namespace bbttu
{
	/// <summary>
	/// Signs the to-be-signed part of a structure with the signature algorithm it names.
	/// </summary>
	internal interface rykua
	{
		/// <summary>
		/// Gets the signature algorithm written into the structure.
		/// </summary>
		AlgorithmIdentifier ansrx { get; }

		/// <summary>
		/// Signs the data.
		/// </summary>
		byte[] xgyqc(byte[] data);
	}

	/// <summary>
	/// The to-be-signed part of an X.509 certificate (TBSCertificate): version [0], serial number, signature
	/// algorithm, issuer, validity, subject, public key and extensions [3]. The unique identifiers [1] and [2]
	/// are read over.
	/// </summary>
	internal class dtfzm : dghzq
	{
		private Asn1Integer version;
		private Asn1Integer serialNumber;
		private AlgorithmIdentifier signatureAlgorithm;
		private dtqkm issuer;
		private Validity validity;
		private dtqkm subject;
		private PublicKeyInfo publicKey;
		private CertificateExtensionCollection extensions = new CertificateExtensionCollection();

		public dtfzm()
		{
		}

		/// <summary>
		/// Creates a version 3 TBSCertificate; the serial number is taken as an unsigned number.
		/// </summary>
		public dtfzm(DistinguishedName issuer, byte[] serialNumber, DistinguishedName subject, PublicKeyInfo publicKey, AlgorithmIdentifier signatureAlgorithm, Validity validity)
		{
			this.version = new Asn1Integer(2);
			this.serialNumber = new Asn1Integer(serialNumber, false);
			this.signatureAlgorithm = signatureAlgorithm;
			this.issuer = new dtqkm(issuer);
			this.validity = validity;
			this.subject = new dtqkm(subject);
			this.publicKey = publicKey;
		}

		/// <summary>Gets the serial number (the INTEGER's content bytes).</summary>
		public byte[] uwaac
		{
			get { return this.serialNumber.jzzcc; }
		}

		/// <summary>Gets the signature algorithm named inside the TBSCertificate.</summary>
		public AlgorithmIdentifier nqwbm
		{
			get { return this.signatureAlgorithm; }
		}

		/// <summary>Gets the issuer.</summary>
		public DistinguishedName vuzxr
		{
			get { return this.issuer.oisil; }
		}

		/// <summary>Gets the subject.</summary>
		public DistinguishedName pplhz
		{
			get { return this.subject.oisil; }
		}

		/// <summary>Gets the public key.</summary>
		public PublicKeyInfo tekkj
		{
			get { return this.publicKey; }
		}

		/// <summary>Gets the validity period.</summary>
		public Validity voeln
		{
			get { return this.validity; }
		}

		/// <summary>Gets the extensions.</summary>
		public CertificateExtensionCollection shyat
		{
			get { return this.extensions; }
		}

		/// <summary>
		/// Returns the version number (1 when the version is left out, 3 for the encoded value 2).
		/// </summary>
		public int iprvw()
		{
			return this.version == null ? 1 : this.version.gyktw() + 1;
		}

		void dghzq.uwbbg(txldd type, bool constructed, int index)
		{
			DerDecoder.livxh(txldd.jjqjw, type, constructed);
		}

		dghzq dghzq.imspx(txldd type, bool constructed, int index)
		{
			switch (index)
			{
				case 0x10000: this.version = new Asn1Integer(); return new ExplicitlyTaggedElement(this.version, 0);
				case 0x10003: this.extensions = new CertificateExtensionCollection(); return new ExplicitlyTaggedElement(this.extensions, 3);
				case 0: return this.serialNumber = new Asn1Integer();
				case 1: return this.signatureAlgorithm = new AlgorithmIdentifier();
				case 2: return this.issuer = new dtqkm();
				case 3: return this.validity = new Validity();
				case 4: return this.subject = new dtqkm();
				case 5: return this.publicKey = new PublicKeyInfo();
				default: return null;
			}
		}

		void dghzq.jadec(byte[] buffer, int offset, int count)
		{
		}

		void dghzq.puphh()
		{
			if (this.serialNumber == null || this.signatureAlgorithm == null || this.issuer == null
				|| this.validity == null || this.subject == null || this.publicKey == null)
				throw new CryptographicException("Invalid TBSCertificate structure.");
		}

		void dghzq.pujiw(DerEncoder writer)
		{
			writer.jenbj(
				this.version == null ? null : new ExplicitlyTaggedElement(this.version, 0),
				this.serialNumber,
				this.signatureAlgorithm,
				this.issuer,
				this.validity,
				this.subject,
				this.publicKey,
				this.extensions.Count == 0 ? null : new ExplicitlyTaggedElement(this.extensions, 3));
		}
	}
}
