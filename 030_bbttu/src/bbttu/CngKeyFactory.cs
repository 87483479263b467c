/*
 * Creates key objects for one public-key algorithm name. hxgaz returns a factory only when
 * CngSecretAgreement.oxxhc gives a nonzero value for the name and a descriptor is found; otherwise
 * it returns null. Each jfjxq method asks the stored descriptor for a fresh CngSecretAgreement,
 * then fills it from private key info, from public key info, or through eiasw.
 */
using Rebex.Security.Cryptography.Pkcs;

namespace bbttu
{
	/// <summary>
	/// Generating and parsing asymmetric keys stored in the PKCS#8 PrivateKeyInfo ASN.1 structure.
	/// </summary>
	internal class CngKeyFactory : jfjxq
	{
		private readonly PublicKeyAlgorithmDescriptor keyDescriptor;
		
		private CngKeyFactory(PublicKeyAlgorithmDescriptor descriptor)
		{
			keyDescriptor = descriptor;
		}
		
		public static jfjxq hxgaz(string name)
		{
			if (CngSecretAgreement.oxxhc(name) != 0 && PublicKeyAlgorithmDescriptor.leosl(name) is PublicKeyAlgorithmDescriptor found)
			{
				return new CngKeyFactory(found);
			}
			return null;
		}
		
		qwuda jfjxq.scizm(PrivateKeyInfo privateKeyInfo)
		{
			CngSecretAgreement key = keyDescriptor.kzbif();
			key.ulhtu(privateKeyInfo);
			return key;
		}
		
		qwuda jfjxq.spiid(PublicKeyInfo publicKeyInfo)
		{
			CngSecretAgreement key = keyDescriptor.kzbif();
			key.tjgii(publicKeyInfo);
			return key;
		}
		
		qwuda jfjxq.ebkvx()
		{
			CngSecretAgreement key = keyDescriptor.kzbif();
			key.eiasw();
			return key;
		}
	}
}
