using System;
using System.Numerics;

namespace bbttu
{
	/// <summary>
	/// Arbitrary-precision integer (hands on to <see cref="BigInteger"/>).
	/// </summary>
	internal struct hfcvk : IComparable<hfcvk>, IEquatable<hfcvk>
	{
		private readonly BigInteger value;

		private hfcvk(BigInteger value)
		{
			this.value = value;
		}

		/// <summary>
		/// Two.
		/// </summary>
		public static hfcvk hrpzg
		{
			get { return new hfcvk(2); }
		}

		/// <summary>
		/// Gets a value indicating whether the number is even (its low bit is clear).
		/// </summary>
		public bool vlimw
		{
			get { return this.value.IsEven; }
		}

		/// <summary>
		/// Creates a number from unsigned big-endian bytes.
		/// </summary>
		public static hfcvk mncns(byte[] data)
		{
			return jbghu(data, 0, data.Length, 0);
		}

		/// <summary>
		/// Creates a number from unsigned bytes; order 1 means little-endian, otherwise big-endian.
		/// </summary>
		public static hfcvk jbghu(byte[] data, int offset, int count, int order)
		{
			byte[] le = new byte[count + 1];
			for (int i = 0; i < count; i++)
				le[i] = order == 1 ? data[offset + i] : data[offset + count - 1 - i];
			return new hfcvk(new BigInteger(le));
		}

		/// <summary>
		/// Returns big-endian bytes; unsigned (no sign byte) unless signed is set.
		/// </summary>
		public byte[] udopq(bool signed)
		{
			byte[] le = this.value.ToByteArray();
			int length = le.Length;
			if (!signed)
			{
				while (length > 1 && le[length - 1] == 0)
					length--;
			}
			byte[] be = new byte[length];
			for (int i = 0; i < length; i++)
				be[i] = le[length - 1 - i];
			return be;
		}

		/// <summary>
		/// Returns the non-negative remainder modulo m.
		/// </summary>
		public hfcvk uiotj(hfcvk m)
		{
			BigInteger r = BigInteger.Remainder(this.value, m.value);
			if (r.Sign < 0)
				r += BigInteger.Abs(m.value);
			return new hfcvk(r);
		}

		/// <summary>
		/// Returns this^exponent mod m.
		/// </summary>
		public hfcvk hrgyb(hfcvk exponent, hfcvk m)
		{
			return new hfcvk(BigInteger.ModPow(this.value, exponent.value, m.value));
		}

		/// <summary>
		/// Returns the negated number.
		/// </summary>
		public hfcvk vekpe()
		{
			return new hfcvk(-this.value);
		}

		/// <summary>
		/// Divides with remainder.
		/// </summary>
		public static void cxiqw(hfcvk dividend, hfcvk divisor, out hfcvk quotient, out hfcvk remainder)
		{
			BigInteger r;
			quotient = new hfcvk(BigInteger.DivRem(dividend.value, divisor.value, out r));
			remainder = new hfcvk(r);
		}

		public static implicit operator hfcvk(int value) { return new hfcvk(value); }
		public static implicit operator hfcvk(long value) { return new hfcvk(value); }

		public static hfcvk operator +(hfcvk a, hfcvk b) { return new hfcvk(a.value + b.value); }
		public static hfcvk operator -(hfcvk a, hfcvk b) { return new hfcvk(a.value - b.value); }
		public static hfcvk operator *(hfcvk a, hfcvk b) { return new hfcvk(a.value * b.value); }
		public static hfcvk operator /(hfcvk a, hfcvk b) { return new hfcvk(a.value / b.value); }
		public static hfcvk operator %(hfcvk a, hfcvk b) { return new hfcvk(a.value % b.value); }
		public static hfcvk operator -(hfcvk a) { return new hfcvk(-a.value); }
		public static hfcvk operator <<(hfcvk a, int n) { return new hfcvk(a.value << n); }
		public static hfcvk operator >>(hfcvk a, int n) { return new hfcvk(a.value >> n); }
		public static bool operator ==(hfcvk a, hfcvk b) { return a.value == b.value; }
		public static bool operator !=(hfcvk a, hfcvk b) { return a.value != b.value; }
		public static bool operator <(hfcvk a, hfcvk b) { return a.value < b.value; }
		public static bool operator >(hfcvk a, hfcvk b) { return a.value > b.value; }
		public static bool operator <=(hfcvk a, hfcvk b) { return a.value <= b.value; }
		public static bool operator >=(hfcvk a, hfcvk b) { return a.value >= b.value; }

		public int CompareTo(hfcvk other)
		{
			return this.value.CompareTo(other.value);
		}

		public bool Equals(hfcvk other)
		{
			return this.value == other.value;
		}

		public override bool Equals(object obj)
		{
			return obj is hfcvk && this.value == ((hfcvk)obj).value;
		}

		public override int GetHashCode()
		{
			return this.value.GetHashCode();
		}

		/// <summary>
		/// Returns the number in hexadecimal.
		/// </summary>
		public override string ToString()
		{
			if (this.value.Sign < 0)
				return "-" + (-this.value).ToString("X").TrimStart('0');
			string hex = this.value.ToString("X").TrimStart('0');
			return hex.Length == 0 ? "0" : hex;
		}
	}
}
