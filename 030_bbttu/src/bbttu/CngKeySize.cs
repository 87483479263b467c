/*
 * Represents an asymmetric key size in bits, together with its byte length rounded up, and orders
 * sizes by bit count. The static constructor creates eleven stock sizes once and exposes them
 * through static properties. afylh parses sizes out of RSA, DSA and DH algorithm names. Each
 * family follows the same path: strip its prefix, parse the rest as an integer, check the value
 * against the family's range and a multiple of 64, and return a new instance or null. Equality is
 * not overridden, so compare sizes with CompareTo or the relational operators, not ==.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Security;
using System.Security.Cryptography;

namespace bbttu
{
	/// <summary>
	/// Contains stock key sizes supported by the <see cref="T:bbttu.CngKeyBlobInfo" /> class.
	/// </summary>
	internal class CngKeySize : IComparable<CngKeySize>, IComparable
	{
		public const int mvncj = 255;

		public const int ftmah = 256;

		public const int fafeq = 384;

		public const int txonl = 512;

		public const int vekjc = 521;

		public const int rbwau = 1024;

		public const int yhfhg = 2048;

		public const int gobuf = 3072;

		public const int afmal = 4096;

		public const int qgwcs = 8192;

		public const int xgwtl = 16384;

		private const string TypeMismatchMessage = "Object must be of type BCryptAsymmetricAlgorithmKeySize.";

		private static readonly CngKeySize size255;
		private static readonly CngKeySize size256;
		private static readonly CngKeySize size384;
		private static readonly CngKeySize size512;
		private static readonly CngKeySize size521;
		private static readonly CngKeySize size1024;
		private static readonly CngKeySize size2048;
		private static readonly CngKeySize size3072;
		private static readonly CngKeySize size4096;
		private static readonly CngKeySize size8192;
		private static readonly CngKeySize size16384;

		private static irbty<CngKeySize> factories;

		static CngKeySize()
		{
			size255 = new CngKeySize(255);
			size256 = new CngKeySize(256);
			size384 = new CngKeySize(384);
			size512 = new CngKeySize(512);
			size521 = new CngKeySize(521);
			size1024 = new CngKeySize(1024);
			size2048 = new CngKeySize(2048);
			size3072 = new CngKeySize(3072);
			size4096 = new CngKeySize(4096);
			size8192 = new CngKeySize(8192);
			size16384 = new CngKeySize(16384);

			RegisterFactories();
		}

		public CngKeySize(int sizeInBits)
		{
			if (sizeInBits < 0)
			{
				throw new ArgumentOutOfRangeException("sizeInBits");
			}
			euomz = sizeInBits;
			// Rounds up to whole bytes: 521 bits gives (521 + 7) / 8 = 66, 256 gives 32, and 0
			// gives 0.
			mheqj = (sizeInBits + 8 - 1) / 8;
		}

		public int euomz { get; private set; }

		public int mheqj { get; private set; }

		public static CngKeySize ejutt => size256;

		public static CngKeySize xvwsz => size384;

		public static CngKeySize zodpw => size512;

		public static CngKeySize hjrbh => size521;

		public static CngKeySize uddwi => size1024;

		public static CngKeySize maioi => size2048;

		public static CngKeySize euapu => size4096;

		public static CngKeySize jaasm => size8192;

		public static CngKeySize gxtjy => size16384;

		public static CngKeySize qqyqr => size255;

		public static CngKeySize dqcio => size3072;

		public static CngKeySize afylh(string name)
		{
			// For a name in a recognised family, the result is null when the size text is not a
			// nonzero integer or falls outside that family's range.
			return factories.zzjhs(name)(name);
		}

		public int CompareTo(CngKeySize other)
		{
			// This is only a reference check, since no == overload exists; separate instances of
			// the same size fall through to the bit comparison and still return 0.
			if (this == other) return 0;
			if (other == null) return 1;
			return euomz.CompareTo(other.euomz);
		}

		public int CompareTo(object obj)
		{
			// Null sorts before every instance, as in the typed overload, and any other type
			// throws ArgumentException.
			if (obj == null) return 1;
			if (this == obj) return 0;
			if (obj is CngKeySize == false)
			{
				throw new ArgumentException(TypeMismatchMessage);
			}
			return CompareTo((CngKeySize)obj);
		}

		public static bool operator <(CngKeySize left, CngKeySize right)
		{
			// Comparer<CngKeySize>.Default treats null as smaller than any instance and two nulls as
			// equal, so these operators do not throw on null.
			return Comparer<CngKeySize>.Default.Compare(left, right) < 0;
		}

		public static bool operator >(CngKeySize left, CngKeySize right)
		{
			return Comparer<CngKeySize>.Default.Compare(left, right) > 0;
		}

		public static bool operator <=(CngKeySize left, CngKeySize right)
		{
			return Comparer<CngKeySize>.Default.Compare(left, right) <= 0;
		}

		public static bool operator >=(CngKeySize left, CngKeySize right)
		{
			return Comparer<CngKeySize>.Default.Compare(left, right) >= 0;
		}

		public override string ToString()
		{
			return lvfcm.rrtbw("Key SizeInBits: {0}, Key SizeInBytes: {1}", new object[] { euomz, mheqj });
		}
		
		private static void RegisterFactories()
		{
			// The otjxd helpers bind ParseKeySize to TryParseInt here; the lines below then add
			// one prefix stripper and one size check per family, giving each family a Func<string,
			// CngKeySize>.
			Func<Func<string, string>, Func<int, bool>, string, CngKeySize> func = otjxd.jivht<Func<string, Tuple<bool, int?>>, Func<string, string>, Func<int, bool>, string, CngKeySize>(
				ParseKeySize,
				TryParseInt
			);
			Func<string, CngKeySize> rsaFactory = otjxd.lyknx<Func<int, bool>, string, CngKeySize>(otjxd.hxmqj<Func<string, string>, Func<int, bool>, string, CngKeySize>(func, StripRsaPrefix), IsValidRsaSize);
			Func<string, CngKeySize> dsaFactory = otjxd.lyknx<Func<int, bool>, string, CngKeySize>(otjxd.hxmqj<Func<string, string>, Func<int, bool>, string, CngKeySize>(func, StripDsaPrefix), IsValidDsaSize);
			Func<string, CngKeySize> dhFactory = otjxd.lyknx<Func<int, bool>, string, CngKeySize>(otjxd.hxmqj<Func<string, string>, Func<int, bool>, string, CngKeySize>(func, StripDhPrefix), usmhr);
			// The DH selector's factory checks sizes with the public usmhr method.
			factories = dujqb.nvbeg<CngKeySize>(new Func<string, Func<string, CngKeySize>>[]
			{
				name => BclCrypto.BclCryptoAlgorithmTypeHelper.IsRsa(name) ? rsaFactory : null,
				name => BclCrypto.BclCryptoAlgorithmTypeHelper.IsDsa(name) ? dsaFactory : null,
				name => BclCrypto.BclCryptoAlgorithmTypeHelper.IsDh(name) ? dhFactory : null
			});
		}

		private static CngKeySize ParseKeySize(Func<string, Tuple<bool, int?>> parse, Func<string, string> stripPrefix, Func<int, bool> isValid, string name)
		{
			string text = stripPrefix(name);
			Tuple<bool, int?> tuple = parse(text);
			// A failed parse and a parsed zero both return null here, because TryParseInt maps
			// zero to no value.
			if (!tuple.Item1 || !tuple.Item2.HasValue) return null;
			int size = tuple.Item2.Value;
			// Returns a new instance, not a stock one; for "rsa2048" the text "2048" passes
			// IsValidRsaSize and yields new CngKeySize(2048).
			return isValid(size) ? new CngKeySize(size) : null;
		}

		private static string StripRsaPrefix(string name)
		{
			return StripPrefix(name, "rsa");
		}

		private static string StripDsaPrefix(string name)
		{
			return StripPrefix(name, "dsa");
		}

		private static string StripDhPrefix(string name)
		{
			return StripPrefix(name, "dh");
		}

		private static string StripPrefix(string name, string prefix)
		{
			// Drops the first prefix.Length characters without comparing them to the prefix; a
			// shorter name makes Substring throw ArgumentOutOfRangeException.
			return name.Substring(prefix.Length);
		}
		
		private static Tuple<bool, int?> TryParseInt(string text)
		{
			bool c = cpvbk.ndnjx(text, out int a);
			return Tuple.Create(c, a != 0 ? (int?)a : null);
		}
		
		private static bool IsValidDsaSize(int size)
		{
			// Accepts 512 to 1024 in steps of 64: 768 passes, but 1000 fails because 1000 % 64 is
			// 40.
			return IsInRange(size, 512, 1024) && IsMultipleOf64(size);
		}

		private static bool IsValidRsaSize(int size)
		{
			// Both bounds are inclusive, so 16384 is accepted and 16448 is not.
			return IsInRange(size, 512, 16384) && IsMultipleOf64(size);
		}

		public static bool usmhr(int size)
		{
			// 4096 is the largest DH size accepted; 4160 is a multiple of 64 but fails the range
			// check.
			return IsInRange(size, 512, 4096) && IsMultipleOf64(size);
		}

		private static bool IsInRange(int value, int min, int max)
		{
			return value >= min && value <= max;
		}

		private static bool IsMultipleOf64(int value)
		{
			return value % 64 == 0;
		}
	}
}
