/*
 * Sets up an abstract Blowfish symmetric cipher with a 256-bit default key and 64-bit blocks, and
 * creates BlowfishManaged instances.
 */
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
	public abstract class Blowfish : SymmetricAlgorithm
	{
		protected Blowfish()
		{
			base.KeySizeValue = 256;
			base.BlockSizeValue = 64;
			base.LegalKeySizesValue = bbttu.BlowfishCore.cjqpt();
			base.LegalBlockSizesValue = bbttu.BlowfishCore.eaizp();
		}

		public static new Blowfish Create()
		{
			return new BlowfishManaged();
		}
	}

}
