using System.Security.Cryptography;
using bbttu;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Blowfish in CBC or ECB mode on the project's own cipher core (BlowfishCore).
	/// </summary>
	public class BlowfishManaged : Blowfish
	{
		public override void GenerateIV()
		{
			IVValue = CryptoHelper.GetRandomBytes(BlockSizeValue >> 3);
		}

		public override void GenerateKey()
		{
			KeyValue = CryptoHelper.GetRandomBytes(KeySizeValue >> 3);
		}

		public override CipherMode Mode
		{
			get { return ModeValue; }
			set
			{
				if (value != CipherMode.CBC && value != CipherMode.ECB)
					throw new CryptographicException(lvfcm.rrtbw("Mode {0} not supported.", new object[] { value }));
				ModeValue = value;
			}
		}

		public override PaddingMode Padding
		{
			get { return PaddingValue; }
			set
			{
				if (value != PaddingMode.None && value != PaddingMode.PKCS7 && value != PaddingMode.Zeros)
					throw new CryptographicException(lvfcm.rrtbw("Padding mode {0} not supported.", new object[] { value }));
				PaddingValue = value;
			}
		}

		public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
		{
			CryptoHelper.gsjkw(ref rgbKey, ref rgbIV, KeySizeValue, BlockSizeValue, ModeValue, LegalKeySizesValue);
			return new ayokr(new BlowfishCore(rgbKey), rgbIV, ModeValue, PaddingValue, true);
		}

		public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
		{
			CryptoHelper.gsjkw(ref rgbKey, ref rgbIV, KeySizeValue, BlockSizeValue, ModeValue, LegalKeySizesValue);
			return new ayokr(new BlowfishCore(rgbKey), rgbIV, ModeValue, PaddingValue, false);
		}
	}
}
