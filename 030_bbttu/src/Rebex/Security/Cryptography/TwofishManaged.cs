/*
 * Provides the concrete Twofish cipher. It limits the mode and padding choices, generates random
 * keys and IVs sized from the current settings, and builds encrypting or decrypting transforms
 * over a pjtoh key object.
 */
using bbttu;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
	public class TwofishManaged : Twofish
	{
		public TwofishManaged() : this(false)
		{
		}

		/// <summary>
		/// The public constructor passes false, so public construction throws while
		/// CryptoHelper.UseFipsAlgorithmsOnly is set.
		/// </summary>
		internal TwofishManaged(bool skipFipsCheck)
		{
			if (!skipFipsCheck && CryptoHelper.UseFipsAlgorithmsOnly)
			{
				throw new CryptographicException("Algorithm not supported in FIPS-compliant mode.");
			}
		}

		public override void GenerateIV()
		{
			// Converts bits to bytes: the 128-bit block gives a 16-byte IV.
			IVValue = CryptoHelper.GetRandomBytes(BlockSizeValue >> 3);
		}

		public override void GenerateKey()
		{
			KeyValue = CryptoHelper.GetRandomBytes(KeySizeValue >> 3);
		}

		public override CipherMode Mode
		{
			get
			{
				return ModeValue;
			}
			set
			{
				// Any mode other than CBC or ECB throws and leaves ModeValue unchanged.
				if (value != CipherMode.CBC && value != CipherMode.ECB)
				{
					throw new CryptographicException(lvfcm.rrtbw("Mode {0} not supported.", new object[]
					{
						value
					}));
				}
				ModeValue = value;
			}
		}

		public override PaddingMode Padding
		{
			get
			{
				return PaddingValue;
			}
			set
			{
				if (value != PaddingMode.None && value != PaddingMode.PKCS7 && value != PaddingMode.Zeros)
				{
					throw new CryptographicException(lvfcm.rrtbw("Padding mode {0} not supported.", new object[]
					{
						value
					}));
				}
				PaddingValue = value;
			}
		}

		public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
		{
			// Key and IV are passed by reference along with the sizes, mode and legal key sizes,
			// so they may be replaced before use. The encryptor and decryptor differ only in the
			// final flag.
			CryptoHelper.gsjkw(ref rgbKey, ref rgbIV, KeySizeValue, BlockSizeValue, ModeValue, LegalKeySizesValue);
			return new ayokr(new pjtoh(rgbKey), rgbIV, ModeValue, PaddingValue, true);
		}

		public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
		{
			CryptoHelper.gsjkw(ref rgbKey, ref rgbIV, KeySizeValue, BlockSizeValue, ModeValue, LegalKeySizesValue);
			return new ayokr(new pjtoh(rgbKey), rgbIV, ModeValue, PaddingValue, false);
		}
	}
}
