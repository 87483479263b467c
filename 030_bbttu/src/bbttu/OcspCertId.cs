using System.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace bbttu
{
	/// <summary>
	/// OCSP certificate identifier (hash algorithm, issuer name hash, issuer key hash, serial number).
	/// </summary>
	internal class ghntw : dghzq
	{
		private AlgorithmIdentifier hashAlgorithm;
		private CcpByteArray issuerNameHash;
		private CcpByteArray issuerKeyHash;
		private Asn1Integer serialNumber;

		void dghzq.uwbbg(txldd type, bool constructed, int index)
		{
			DerDecoder.livxh(txldd.jjqjw, type, constructed);
		}

		dghzq dghzq.imspx(txldd type, bool constructed, int index)
		{
			switch (index)
			{
				case 0: return this.hashAlgorithm = new AlgorithmIdentifier();
				case 1: return this.issuerNameHash = new CcpByteArray();
				case 2: return this.issuerKeyHash = new CcpByteArray();
				case 3: return this.serialNumber = new Asn1Integer();
				default: return null;
			}
		}

		void dghzq.jadec(byte[] buffer, int offset, int count)
		{
		}

		void dghzq.puphh()
		{
			if (this.hashAlgorithm == null || this.issuerNameHash == null || this.issuerKeyHash == null || this.serialNumber == null)
				throw new CryptographicException("Invalid OCSP certificate identifier.");
		}

		void dghzq.pujiw(DerEncoder writer)
		{
			writer.jenbj(this.hashAlgorithm, this.issuerNameHash, this.issuerKeyHash, this.serialNumber);
		}
	}
}
