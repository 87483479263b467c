using System;
using System.Security.Cryptography;
using bbttu;
using Rebex.Security.Certificates;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// A revoked certificate entry of a certificate revocation list: serial number, revocation
	/// date and entry extensions (the reason code among them).
	/// </summary>
	public class RevokedCertificate : dghzq
	{
		private const string ReasonCodeOid = "2.5.29.21";

		private Asn1Integer serialNumber;
		private Asn1Time revocationDate;
		private CertificateExtensionCollection extensions;

		internal RevokedCertificate()
		{
		}

		/// <summary>
		/// Gets the date the certificate was revoked.
		/// </summary>
		public DateTime RevocationDate
		{
			get { return this.revocationDate.uiaze(); }
		}

		/// <summary>
		/// Gets the reason for revocation; <see cref="RevocationReason.Unspecified"/> when the entry gives none.
		/// </summary>
		public RevocationReason GetRevocationReason()
		{
			CertificateExtension extension = this.extensions == null ? null : this.extensions[ReasonCodeOid];
			if (extension == null || extension.Value == null)
				return RevocationReason.Unspecified;
			CcpUChar code = new CcpUChar();
			DerDecoder.wwyqv(code, extension.Value);
			return (RevocationReason)code.ilwnf.GetValueOrDefault(0);
		}

		void dghzq.uwbbg(txldd type, bool constructed, int index)
		{
			DerDecoder.livxh(txldd.jjqjw, type, constructed);
		}

		dghzq dghzq.imspx(txldd type, bool constructed, int index)
		{
			switch (index)
			{
				case 0: return this.serialNumber = new Asn1Integer();
				case 1: return this.revocationDate = new Asn1Time();
				case 2: return this.extensions = new CertificateExtensionCollection();
				default: return null;
			}
		}

		void dghzq.jadec(byte[] buffer, int offset, int count)
		{
		}

		void dghzq.puphh()
		{
			if (this.serialNumber == null || this.revocationDate == null)
				throw new CryptographicException("Invalid revoked certificate entry.");
		}

		void dghzq.pujiw(DerEncoder writer)
		{
			if (this.extensions != null && this.extensions.Count > 0)
				writer.jenbj(this.serialNumber, this.revocationDate, this.extensions);
			else
				writer.jenbj(this.serialNumber, this.revocationDate);
		}
	}
}

namespace bbttu
{
	/// <summary>
	/// OCSP certificate status: the choice's tag.
	/// </summary>
	internal enum zmuen
	{
		/// <summary>Good (tag 0).</summary>
		yffxm = 0,
	}
}

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Identifies the certificate of a signer or recipient: by issuer and serial number, by
	/// subject key identifier, or by the originator's public key.
	/// </summary>
	public class SubjectIdentifier
	{
		internal SubjectIdentifier(IssuerAndSerialNumber issuerAndSerialNumber)
		{
			Type = SubjectIdentifierType.IssuerAndSerialNumber;
			Issuer = issuerAndSerialNumber.yguqv;
			SerialNumber = issuerAndSerialNumber.torry;
		}

		internal SubjectIdentifier(CcpByteArray subjectKeyIdentifier)
		{
			Type = SubjectIdentifierType.SubjectKeyIdentifier;
			SubjectKeyIdentifier = subjectKeyIdentifier.jzzcc;
		}

		internal SubjectIdentifier(OriginatorPublicKey originatorKey)
		{
			Type = SubjectIdentifierType.PublicKey;
			PublicKey = new PublicKeyInfo(originatorKey.cbpbs, originatorKey.qecix);
		}

		/// <summary>Gets the kind of identifier.</summary>
		public SubjectIdentifierType Type { get; private set; }

		/// <summary>Gets the issuer (by issuer and serial number), or null.</summary>
		public DistinguishedName Issuer { get; private set; }

		/// <summary>Gets the serial number (by issuer and serial number), or null.</summary>
		public byte[] SerialNumber { get; private set; }

		/// <summary>Gets the subject key identifier, or null.</summary>
		public byte[] SubjectKeyIdentifier { get; private set; }

		/// <summary>Gets the originator's public key, or null.</summary>
		public PublicKeyInfo PublicKey { get; private set; }
	}
}
