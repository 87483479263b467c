/*
 * Keeps a certificate's raw bytes, a hash computed once at construction and a private key
 * together, so an entry can be matched by hash or by raw bytes and turned back into a Certificate
 * or an X509Certificate2.
 */
namespace Rebex.Internal
{
	using System.Security.Cryptography.X509Certificates;
	using Rebex.Security.Certificates;
	using Rebex.Security.Cryptography.Pkcs;

	internal struct CertificateKeyEntry
	{
		private readonly PrivateKeyInfo privateKeyInfo;
		private readonly byte[] rawCertData;
		private readonly byte[] hashedRawCert;

		public CertificateKeyEntry(X509Certificate2 cert, PrivateKeyInfo privateKey)
		{
			this.privateKeyInfo = privateKey;
			this.rawCertData = cert.GetRawCertData();
			this.hashedRawCert = CertificateHash.Compute(cert);
		}

		public Certificate ToCertificate(CertificateStore s)
		{
			// The entry is loaded as persistent only when the target store is not volatile.
			return Certificate.LoadCore(rawCertData, privateKeyInfo, !s.IsVolatile);
		}

		public X509Certificate2 ToX509Certificate2()
		{
			return new X509Certificate2(rawCertData);
		}

		public bool MatchesHash(byte[] hash)
		{
			// The stored hash is computed in the constructor, so later changes to the certificate
			// object are not reflected here.
			return bbttu.Asn1Integer.xbtil(hash, hashedRawCert);
		}

		public bool MatchesRawData(byte[] rawCert)
		{
			return bbttu.Asn1Integer.xbtil(rawCert, rawCertData);
		}

		public byte[] GetRawCertData()
		{
			// Returns the stored array itself, so a caller that writes to it changes this entry.
			return rawCertData;
		}
	}
}
