/*
 * Signature block holding an algorithm, signature bits and optional certificates. imspx creates
 * each member as decoding reaches it: 0 for the algorithm, 1 for the signature, and 65536 for the
 * certificates under explicit tag 0. puphh requires the first two members, and pujiw writes them
 * back.
 */
using System.Security.Cryptography;

namespace bbttu
{
	internal class OcspSignature : dghzq
	{
		private Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier  signatureAlgorithm;
		private Asn1BitString signature;
		private Rebex.Security.Certificates.CertificateCollection certificates;

		internal OcspSignature()
		{
		}
		void dghzq.uwbbg(txldd p0, bool p1, int p2)
		{
			DerDecoder.livxh(txldd.jjqjw, p0, p1);
		}
		dghzq dghzq.imspx(txldd p0, bool p1, int p2)
		{
			if (p2 != 0)
			{
				if (p2 == 1)
				{
					this.signature = new Asn1BitString();
					return this.signature;
				}
				if (p2 != 65536)
				{
					return null;
				}
				this.certificates = new Rebex.Security.Certificates.CertificateCollection(false);
				return new ExplicitlyTaggedElement(this.certificates, 0);
			}
			this.signatureAlgorithm = new Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier();
			return this.signatureAlgorithm;
		}
		void dghzq.puphh()
		{
			if (this.signatureAlgorithm == null)
			{
				// The checks run in this order, so a block missing both members reports the
				// algorithm.
				throw new CryptographicException("SignatureAlgorithm not found in OcspRequest.");
			}
			if (this.signature == null)
			{
				throw new CryptographicException("Signature not found in OcspRequest.");
			}
		}
		void dghzq.jadec(byte[] p0, int p1, int p2)
		{
		}
		void dghzq.pujiw(DerEncoder p0)
		{
			// An empty certificate collection is left out just like a missing one, so decoding and
			// then re-encoding drops an empty tagged element.
			if (this.certificates == null || this.certificates.Count == 0)
			{
				p0.jenbj(new dghzq[]
				{
					this.signatureAlgorithm,
					this.signature
				});
				return;
			}
			p0.jenbj(new dghzq[]
			{
				this.signatureAlgorithm,
				this.signature,
				new ExplicitlyTaggedElement(this.certificates, 0)
			});
		}
	}
}
