using System;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Shared checks and random data for the cryptographic classes.
	/// </summary>
	internal static class CryptoHelper
	{
		private static readonly RandomNumberGenerator random = RandomNumberGenerator.Create();

		/// <summary>Whether the system allows only FIPS-validated algorithms.</summary>
		public static bool UseFipsAlgorithmsOnly
		{
			get { return CryptoConfig.AllowOnlyFipsAlgorithms; }
		}

		/// <summary>Whether the Windows CNG library is there to be used (Windows Vista and later).</summary>
		public static bool cyefc
		{
			get
			{
				OperatingSystem os = Environment.OSVersion;
				return os.Platform == PlatformID.Win32NT && os.Version.Major >= 6;
			}
		}

		/// <summary>Returns count random bytes.</summary>
		public static byte[] GetRandomBytes(int count)
		{
			byte[] data = new byte[count];
			lock (random)
			{
				random.GetBytes(data);
			}
			return data;
		}

		/// <summary>Returns count random bytes (a new key or seed).</summary>
		public static byte[] mohcr(int count)
		{
			return GetRandomBytes(count);
		}

		/// <summary>
		/// Checks the key and IV given to CreateEncryptor or CreateDecryptor and replaces them with
		/// copies: the key must have a legal size; ECB takes no IV, other modes take one of the
		/// block size (a random one when none is given).
		/// </summary>
		public static void gsjkw(ref byte[] key, ref byte[] iv, int keySize, int blockSize, CipherMode mode, KeySizes[] legalKeySizes)
		{
			if (key == null)
				throw new ArgumentNullException("rgbKey");
			int bits = key.Length * 8;
			bool legal = false;
			foreach (KeySizes sizes in legalKeySizes)
			{
				if (bits >= sizes.MinSize && bits <= sizes.MaxSize && (sizes.SkipSize == 0 ? bits == sizes.MinSize : (bits - sizes.MinSize) % sizes.SkipSize == 0))
				{
					legal = true;
					break;
				}
			}
			if (!legal)
				throw new CryptographicException("Specified key is not a valid size for this algorithm.");
			key = (byte[])key.Clone();

			if (mode == CipherMode.ECB)
			{
				iv = null;
				return;
			}
			int blockBytes = blockSize >> 3;
			if (iv == null)
			{
				iv = GetRandomBytes(blockBytes);
				return;
			}
			if (iv.Length != blockBytes)
				throw new CryptographicException("Specified initialization vector (IV) does not match the block size for this algorithm.");
			iv = (byte[])iv.Clone();
		}
	}
}
