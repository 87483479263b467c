/*
 * Expands KeySizes ranges into individual sizes and exposes one shared KeyFormat instance for each
 * key type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography.Implementation
{
	#region HashMethodExtensions

	internal static class HashMethodExtensions
	{
		public static IEnumerable<int> ToRange(this KeySizes keySizes)
		{
			if (keySizes == null)
				throw new ArgumentNullException("keySizes");
			// KeySizes(128, 256, 64) yields 128, 192 and 256. A SkipSize of zero or less yields
			// MinSize alone, and MinSize above MaxSize yields nothing. The null check runs only
			// when enumeration starts, because this is an iterator.
			for (int keySize = keySizes.MinSize; keySize <= keySizes.MaxSize; keySize += keySizes.SkipSize)
			{
				yield return keySize;
				if (keySizes.SkipSize <= 0)
					yield break;
			}
		}

		public static IEnumerable<int> ToRange(this IEnumerable<KeySizes> keySizesCollection)
		{
			if (keySizesCollection == null)
				throw new ArgumentNullException("keySizesCollection");
			// Unlike the iterator above, this throws on null at call time and flattens each range
			// in order.
			return keySizesCollection.SelectMany<KeySizes, int>(ToRange);
		}
	}

	#endregion

	#region KeyFormats

	internal static class KeyFormats
	{
		public static KeyFormat Rsa
		{
			get { return s_rsa; }
		}

		public static KeyFormat Dsa
		{
			get { return s_dsa; }
		}

		public static KeyFormat Ecdsa
		{
			get { return s_ecdsa; }
		}

		public static CurveKeyFormat EdDsa
		{
			get { return s_edDsa; }
		}

		public static KeyFormat DiffieHellman
		{
			get { return s_diffieHellman; }
		}

		/// <summary>
		/// Created once per type and shared by every caller through the properties above.
		/// </summary>
		private static readonly KeyFormat s_rsa = new RsaKeyFormat();
		private static readonly KeyFormat s_dsa = new DsaKeyFormat();
		private static readonly KeyFormat s_ecdsa = new EcdsaKeyFormat();
		private static readonly CurveKeyFormat s_edDsa = new EdDsaKeyFormat();
		private static readonly KeyFormat s_diffieHellman = new DiffieHellmanKeyFormat();
	}

	#endregion
}
