/*
 * Sets up an abstract Twofish symmetric cipher with a 192-bit default key and 128-bit blocks, and
 * creates TwofishManaged instances.
 */
using bbttu;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
    public abstract class Twofish : SymmetricAlgorithm
    {
        protected Twofish()
        {
            base.KeySizeValue = 192;
			base.BlockSizeValue = 128;
			base.LegalKeySizesValue = bbttu.pjtoh.yjtwm();
			base.LegalBlockSizesValue = bbttu.pjtoh.vdbpx();
		}

		public new static Twofish Create()
		{
			return new TwofishManaged();
		}
	}
}
