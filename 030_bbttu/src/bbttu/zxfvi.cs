using Rebex.Security.Cryptography.Pkcs;

namespace bbttu
{
	/// <summary>
	/// Generating and parsing asymmetric keys stored in the PKCS#8 PrivateKeyInfo ASN.1 structure.
	/// </summary>
	internal class zxfvi : jfjxq
	{
		private readonly fzrue keyDescriptor;
		
		private zxfvi(fzrue descriptor)
		{
			keyDescriptor = descriptor;
		}
		
		public static jfjxq hxgaz(string name)
		{
			// Returns null unless oxxhc gives a nonzero value for the name and a descriptor is
			// found for it.
			if (sghif.oxxhc(name) != 0 && fzrue.leosl(name) is fzrue found)
			{
				return new zxfvi(found);
			}
			return null;
		}
		
		qwuda jfjxq.scizm(PrivateKeyInfo privateKeyInfo)
		{
			// Each call creates a fresh key from the descriptor, so nothing is shared between
			// results.
			sghif key = keyDescriptor.kzbif();
			key.ulhtu(privateKeyInfo);
			return key;
		}
		
		qwuda jfjxq.spiid(PublicKeyInfo publicKeyInfo)
		{
			sghif key = keyDescriptor.kzbif();
			key.tjgii(publicKeyInfo);
			return key;
		}
		
		qwuda jfjxq.ebkvx()
		{
			sghif key = keyDescriptor.kzbif();
			key.eiasw();
			return key;
		}
	}
}
