using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Security;
using System.Security.Cryptography;

namespace bbttu
{
	/// <summary>
	/// Contains stock key sizes supported by the <see cref="T:bbttu.tungv" /> class.
	/// </summary>
	internal class satbl : IComparable<satbl>, IComparable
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

		/// <summary>
		/// Stock sizes. afylh always builds new instances, so comparisons must use euomz or the
		/// ordering operators, not reference equality.
		/// </summary>
		private static readonly satbl size255;
		private static readonly satbl size256;
		private static readonly satbl size384;
		private static readonly satbl size512;
		private static readonly satbl size521;
		private static readonly satbl size1024;
		private static readonly satbl size2048;
		private static readonly satbl size3072;
		private static readonly satbl size4096;
		private static readonly satbl size8192;
		private static readonly satbl size16384;

		private static irbty<satbl> factories;

		static satbl()
		{
			size255 = new satbl(255);
			size256 = new satbl(256);
			size384 = new satbl(384);
			size512 = new satbl(512);
			size521 = new satbl(521);
			size1024 = new satbl(1024);
			size2048 = new satbl(2048);
			size3072 = new satbl(3072);
			size4096 = new satbl(4096);
			size8192 = new satbl(8192);
			size16384 = new satbl(16384);

			RegisterFactories();
		}

		public satbl(int sizeInBits)
		{
			if (sizeInBits < 0)
			{
				throw new ArgumentOutOfRangeException("sizeInBits");
			}
			euomz = sizeInBits;
			// Rounds up to whole bytes: 521 bits gives 66 bytes, 255 bits gives 32 bytes and 2048
			// bits gives 256 bytes.
			mheqj = (sizeInBits + 8 - 1) / 8;
		}

		public int euomz { get; private set; }

		public int mheqj { get; private set; }

		public static satbl ejutt => size256;

		public static satbl xvwsz => size384;

		public static satbl zodpw => size512;

		public static satbl hjrbh => size521;

		public static satbl uddwi => size1024;

		public static satbl maioi => size2048;

		public static satbl euapu => size4096;

		public static satbl jaasm => size8192;

		public static satbl gxtjy => size16384;

		public static satbl qqyqr => size255;

		public static satbl dqcio => size3072;

		public static satbl afylh(string name)
		{
			return factories.zzjhs(name)(name);
		}

		public int CompareTo(satbl other)
		{
			// Without an == overload this is reference equality; equal sizes in distinct instances
			// still reach the euomz comparison.
			if (this == other) return 0;
			if (other == null) return 1;
			return euomz.CompareTo(other.euomz);
		}

		public int CompareTo(object obj)
		{
			if (obj == null) return 1;
			if (this == obj) return 0;
			if (obj is satbl == false)
			{
				throw new ArgumentException(TypeMismatchMessage);
			}
			return CompareTo((satbl)obj);
		}

		public static bool operator <(satbl left, satbl right)
		{
			// Comparer<satbl>.Default treats null as smaller than any instance and two nulls as
			// equal, so these operators do not throw on null.
			return Comparer<satbl>.Default.Compare(left, right) < 0;
		}

		public static bool operator >(satbl left, satbl right)
		{
			return Comparer<satbl>.Default.Compare(left, right) > 0;
		}

		public static bool operator <=(satbl left, satbl right)
		{
			return Comparer<satbl>.Default.Compare(left, right) <= 0;
		}

		public static bool operator >=(satbl left, satbl right)
		{
			return Comparer<satbl>.Default.Compare(left, right) >= 0;
		}

		public override string ToString()
		{
			return lvfcm.rrtbw("Key SizeInBits: {0}, Key SizeInBytes: {1}", new object[] { euomz, mheqj });
		}
		
		private static void RegisterFactories()
		{
			Func<Func<string, string>, Func<int, bool>, string, satbl> func = otjxd.jivht<Func<string, Tuple<bool, int?>>, Func<string, string>, Func<int, bool>, string, satbl>(
				ParseKeySize,
				TryParseInt
			);
			Func<string, satbl> rsaFactory = otjxd.lyknx<Func<int, bool>, string, satbl>(otjxd.hxmqj<Func<string, string>, Func<int, bool>, string, satbl>(func, StripRsaPrefix), IsValidRsaSize);
			Func<string, satbl> dsaFactory = otjxd.lyknx<Func<int, bool>, string, satbl>(otjxd.hxmqj<Func<string, string>, Func<int, bool>, string, satbl>(func, StripDsaPrefix), IsValidDsaSize);
			Func<string, satbl> dhFactory = otjxd.lyknx<Func<int, bool>, string, satbl>(otjxd.hxmqj<Func<string, string>, Func<int, bool>, string, satbl>(func, StripDhPrefix), usmhr);
			factories = dujqb.nvbeg<satbl>(new Func<string, Func<string, satbl>>[]
			{
				name => BclCrypto.BclCryptoAlgorithmTypeHelper.IsRsa(name) ? rsaFactory : null,
				name => BclCrypto.BclCryptoAlgorithmTypeHelper.IsDsa(name) ? dsaFactory : null,
				name => BclCrypto.BclCryptoAlgorithmTypeHelper.IsDh(name) ? dhFactory : null
			});
		}

		private static satbl ParseKeySize(Func<string, Tuple<bool, int?>> parse, Func<string, string> stripPrefix, Func<int, bool> isValid, string name)
		{
			string text = stripPrefix(name);
			Tuple<bool, int?> tuple = parse(text);
			// A parse failure and a parsed zero both give null, so a name such as "rsa0" is
			// rejected before the range check.
			if (!tuple.Item1 || !tuple.Item2.HasValue) return null;
			int size = tuple.Item2.Value;
			return isValid(size) ? new satbl(size) : null;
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
			// Only the prefix length is used and its text is not compared. A name shorter than the
			// prefix throws ArgumentOutOfRangeException.
			return name.Substring(prefix.Length);
		}
		
		private static Tuple<bool, int?> TryParseInt(string text)
		{
			bool c = cpvbk.ndnjx(text, out int a);
			// Zero is mapped to null; ParseKeySize treats this the same as a parse failure.
			return Tuple.Create(c, a != 0 ? (int?)a : null);
		}
		
		private static bool IsValidDsaSize(int size)
		{
			// DSA accepts 512 to 1024 bits in steps of 64: 512, 576, and so on up to 1024.
			return IsInRange(size, 512, 1024) && IsMultipleOf64(size);
		}

		private static bool IsValidRsaSize(int size)
		{
			// RSA accepts 512 to 16384 bits in steps of 64; 2048 passes and 2050 fails.
			return IsInRange(size, 512, 16384) && IsMultipleOf64(size);
		}

		public static bool usmhr(int size)
		{
			// This check is public, unlike the RSA and DSA checks; DH accepts 512 to 4096 bits in
			// steps of 64.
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
