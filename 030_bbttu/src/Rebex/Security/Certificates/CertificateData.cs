namespace Rebex.Security.Certificates
{
	using System;
	using System.Security.Cryptography;
	using System.Security.Cryptography.X509Certificates;
	using bbttu;
	using Rebex.Security.Cryptography;
	using Rebex.Security.Cryptography.Pkcs;

	/// <summary>
	/// Represents an X.509 certificate. The certificate data is held by .NET's <see cref="X509Certificate2"/>;
	/// as an ASN.1 element the certificate is read and written as its DER encoding.
	/// </summary>
	public class Certificate : dghzq
	{
		private X509Certificate2 certificate;
		private PrivateKeyInfo privateKey;
		private bool persistentKey;
		private vkcao node;

		/// <summary>
		/// An empty certificate, filled in place by the ASN.1 decoder.
		/// </summary>
		internal Certificate()
		{
		}

		internal Certificate(X509Certificate2 certificate)
		{
			this.certificate = certificate;
		}

		/// <summary>
		/// Loads a certificate from its DER encoding, with the private key that belongs to it (or null).
		/// </summary>
		internal static Certificate LoadCore(byte[] data, PrivateKeyInfo privateKey, bool persistentKey)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			Certificate cert = new Certificate(new X509Certificate2(data));
			cert.privateKey = privateKey;
			cert.persistentKey = persistentKey;
			return cert;
		}

		/// <summary>
		/// Gets the .NET certificate; throws when the certificate holds no data.
		/// </summary>
		internal X509Certificate2 X509
		{
			get
			{
				if (this.certificate == null)
					throw new CertificateException("Certificate is not loaded.");
				return this.certificate;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the certificate holds data.
		/// </summary>
		internal bool IsLoaded
		{
			get { return this.certificate != null; }
		}

		/// <summary>
		/// Gets a value indicating whether a private key belongs to the certificate.
		/// </summary>
		public bool HasPrivateKey
		{
			get { return this.privateKey != null || X509.HasPrivateKey; }
		}

		/// <summary>
		/// Gets a value indicating whether the private key was bound to a persistent key store.
		/// </summary>
		internal bool IsKeyPersistent
		{
			get { return this.persistentKey; }
		}

		/// <summary>
		/// Returns the DER encoding of the certificate.
		/// </summary>
		public byte[] GetRawCertData()
		{
			return (byte[])X509.RawData.Clone();
		}

		/// <summary>
		/// Returns the SHA-1 hash of the certificate's DER encoding.
		/// </summary>
		internal byte[] GetHashedCertData()
		{
			return Rebex.Internal.CertificateHash.Compute(X509);
		}

		/// <summary>
		/// Returns the issuer's distinguished name.
		/// </summary>
		public DistinguishedName GetIssuer()
		{
			return new DistinguishedName(X509.IssuerName.RawData);
		}

		/// <summary>
		/// Returns the subject's distinguished name.
		/// </summary>
		public DistinguishedName GetSubject()
		{
			return new DistinguishedName(X509.SubjectName.RawData);
		}

		/// <summary>
		/// Returns the serial number in its encoded (big-endian) byte order.
		/// </summary>
		public byte[] GetSerialNumber()
		{
			// .NET returns the serial number least significant byte first.
			byte[] serial = X509.GetSerialNumber();
			Array.Reverse(serial);
			return serial;
		}

		/// <summary>
		/// Returns the subject key identifier, or null when the certificate has none.
		/// </summary>
		public byte[] GetSubjectKeyIdentifier()
		{
			foreach (X509Extension extension in X509.Extensions)
			{
				X509SubjectKeyIdentifierExtension ski = extension as X509SubjectKeyIdentifierExtension;
				if (ski != null)
					return FromHex(ski.SubjectKeyIdentifier);
			}
			return null;
		}

		/// <summary>
		/// Returns the public key bits (the content of the subjectPublicKey BIT STRING).
		/// </summary>
		public byte[] GetPublicKey()
		{
			return X509.GetPublicKey();
		}

		/// <summary>
		/// Gets the algorithm of the certificate's key.
		/// </summary>
		public KeyAlgorithm KeyAlgorithm
		{
			get
			{
				switch (X509.PublicKey.Oid.Value)
				{
					case PublicKeyInfo.RsaOid: return KeyAlgorithm.RSA;
					case PublicKeyInfo.DsaOid: return KeyAlgorithm.DSA;
					case PublicKeyInfo.EcOid: return KeyAlgorithm.ECDsa;
					case PublicKeyInfo.Ed25519Oid: return KeyAlgorithm.ED25519;
					default: return KeyAlgorithm.Unsupported;
				}
			}
		}

		/// <summary>
		/// Returns the RSA key parameters, with the private ones when exportPrivateKeys is set. When silent is
		/// set, a key that is not RSA gives empty parameters instead of an exception.
		/// </summary>
		public RSAParameters GetRSAParameters(bool exportPrivateKeys, bool silent)
		{
			if (KeyAlgorithm != KeyAlgorithm.RSA)
			{
				if (silent)
					return new RSAParameters();
				throw new CertificateException("The certificate key is not an RSA key.");
			}

			if (!exportPrivateKeys)
				return ((RSA)X509.PublicKey.Key).ExportParameters(false);

			if (this.privateKey != null)
				return this.privateKey.GetRSAParameters();
			if (X509.HasPrivateKey)
				return ((RSA)X509.PrivateKey).ExportParameters(true);
			throw new CertificateException("The certificate has no private key.");
		}

		/// <summary>
		/// Returns the certificate's public key.
		/// </summary>
		internal PublicKeyInfo pswxh()
		{
			CertificateStructure structure = new CertificateStructure(X509.RawData);
			return new PublicKeyInfo(structure.KeyAlgorithm, structure.GetPublicKeyInfo());
		}

		/// <summary>
		/// Signs the message with the certificate's private key.
		/// </summary>
		public byte[] SignMessage(byte[] message, SignatureParameters parameters)
		{
			AsymmetricKeyAlgorithm key;
			if (this.privateKey != null)
			{
				key = new AsymmetricKeyAlgorithm();
				key.ImportKey(this.privateKey);
			}
			else if (X509.HasPrivateKey)
			{
				key = AsymmetricKeyAlgorithm.CreateFrom(X509.PrivateKey, false);
			}
			else
			{
				throw new CertificateException("The certificate has no private key.");
			}

			using (key)
				return key.SignMessage(message, parameters);
		}

		/// <summary>
		/// Verifies the signature of the message with the certificate's public key.
		/// </summary>
		public bool VerifyMessage(byte[] message, byte[] signature, SignatureParameters parameters)
		{
			using (AsymmetricKeyAlgorithm key = new AsymmetricKeyAlgorithm())
			{
				key.ImportKey(pswxh());
				return key.VerifyMessage(message, signature, parameters);
			}
		}

		private static byte[] FromHex(string hex)
		{
			byte[] data = new byte[hex.Length / 2];
			for (int i = 0; i < data.Length; i++)
				data[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
			return data;
		}

		void dghzq.uwbbg(txldd type, bool constructed, int index)
		{
			DerDecoder.livxh(txldd.jjqjw, type, constructed);
			this.node = new vkcao();
			this.node.uwbbg(type, constructed, index);
		}

		dghzq dghzq.imspx(txldd type, bool constructed, int index)
		{
			return this.node.imspx(type, constructed, index);
		}

		void dghzq.jadec(byte[] buffer, int offset, int count)
		{
			this.node.jadec(buffer, offset, count);
		}

		void dghzq.puphh()
		{
			this.node.puphh();
			byte[] data = this.node.gvcgy;
			this.node = null;
			this.certificate = new X509Certificate2(data);
		}

		void dghzq.pujiw(DerEncoder writer)
		{
			writer.ofzph(X509.RawData);
		}
	}
}
