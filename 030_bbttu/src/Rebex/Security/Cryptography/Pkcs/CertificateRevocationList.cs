using System.Security.Cryptography;
using bbttu;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// A certificate revocation list: the signed list (TBSCertList), the signature algorithm and the signature.
	/// The signed list is kept as its encoding while reading and parsed by <see cref="tjfsp"/>.
	/// </summary>
	public class CertificateRevocationList : dghzq
	{
		private vkcao tbsData;
		private AlgorithmIdentifier signatureAlgorithm;
		private Asn1BitString signature;
		private CertificateRevocationListNode tbsCertList;

		internal CertificateRevocationList()
		{
		}

		/// <summary>
		/// Parses the signed list from its encoding.
		/// </summary>
		internal void tjfsp()
		{
			CertificateRevocationListNode list = new CertificateRevocationListNode();
			DerDecoder.wwyqv(list, this.tbsData.gvcgy);
			this.tbsCertList = list;
		}

		void dghzq.uwbbg(txldd type, bool constructed, int index)
		{
			DerDecoder.livxh(txldd.jjqjw, type, constructed);
		}

		dghzq dghzq.imspx(txldd type, bool constructed, int index)
		{
			switch (index)
			{
				case 0: return this.tbsData = new vkcao();
				case 1: return this.signatureAlgorithm = new AlgorithmIdentifier();
				case 2: return this.signature = new Asn1BitString();
				default: return null;
			}
		}

		void dghzq.jadec(byte[] buffer, int offset, int count)
		{
		}

		void dghzq.puphh()
		{
			if (this.tbsData == null)
				throw new CryptographicException("TBSCertList not found in certificate revocation list.");
			if (this.signatureAlgorithm == null)
				throw new CryptographicException("Signature algorithm not found in certificate revocation list.");
			if (this.signature == null)
				throw new CryptographicException("Signature not found in certificate revocation list.");
		}

		void dghzq.pujiw(DerEncoder writer)
		{
			writer.jenbj(this.tbsData, this.signatureAlgorithm, this.signature);
		}
	}
}
