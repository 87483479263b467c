/*
 * Static helpers for fixed-size integer reads and writes in both byte orders, for big-endian
 * unsigned integer byte arrays, and for comparing, slicing, joining, XOR-ing and searching byte
 * arrays. The integer readers and writers index the array directly and move a local copy of the
 * offset, so callers pass the start position and get no updated position back. The integer-array
 * helpers treat index 0 as the most significant byte and either trim, pad or resize so that a
 * two's-complement reader sees a non-negative value. Several helpers return the input instance
 * unchanged when no work is needed, so callers must not assume they received a fresh copy.
 */
using System;

namespace bbttu
{
	/// <summary>
	/// Holds no state; every method works only on its arguments, and writers fill caller-owned
	/// buffers in place.
	/// </summary>
	internal static class ByteArrayHelper
	{
		public static ushort ReadUInt16LE(byte[] source, int offset)
		{
			return (ushort)ReadInt16LE(source, offset);
		}

		public static short ReadInt16LE(byte[] source, int offset)
		{
			// Low byte first: bytes 0x34, 0x12 give 0x1234; ++offset changes only the local
			// parameter.
			return (short)(source[offset] | (source[++offset] << 8));
		}

		public static uint ReadUInt32LE(byte[] source, int offset)
		{
			return (uint)ReadInt32LE(source, offset);
		}

		public static int ReadInt32LE(byte[] source, int offset)
		{
			return source[offset] | (source[++offset] << 8) | (source[++offset] << 16) | (source[++offset] << 24);
		}

		public static ulong ReadUInt64LE(byte[] source, int offset)
		{
			return (ulong)ReadInt64LE(source, offset);
		}

		public static long ReadInt64LE(byte[] source, int offset)
		{
			// The low half is read as unsigned so that widening it to long zero-extends; a signed
			// int with its top bit set would sign-extend and OR ones into the high 32 bits.
			return (ReadUInt32LE(source, offset) | ((long)ReadUInt32LE(source, offset + 4) << 32));
		}

		public static ushort ReadUInt16BE(byte[] source, int offset)
		{
			return (ushort)ReadInt16BE(source, offset);
		}

		public static short ReadInt16BE(byte[] source, int offset)
		{
			return (short)((source[offset] << 8) | source[++offset]);
		}

		public static uint ReadUInt32BE(byte[] source, int offset)
		{
			return (uint)ReadInt32BE(source, offset);
		}

		public static int ReadInt32BE(byte[] source, int offset)
		{
			return ((source[offset] << 24) | (source[++offset] << 16) | (source[++offset] << 8) | source[++offset]);
		}

		public static ulong ReadUInt64BE(byte[] source, int offset)
		{
			return (ulong)ReadInt64BE(source, offset);
		}

		public static long ReadInt64BE(byte[] source, int offset)
		{
			// Same reasoning as the little-endian form: the low word stays a uint, so the OR
			// cannot disturb the high word.
			return ((long)ReadUInt32BE(source, offset) << 32 | ReadUInt32BE(source, offset + 4));
		}

		public static uint ReadUIntLE(byte[] source, int offset, int length)
		{
			// Reads 0 to 4 little-endian bytes into a uint; for length 3 and bytes 01 02 03 the
			// result is 0x030201, and any other length throws ArgumentException.
			switch (length)
			{
				case 0:
					return 0;
				case 1:
					return source[offset];
				case 2:
					return ((uint)source[offset]) | ((uint)source[offset + 1] << 8);
				case 3:
					return ((uint)source[offset]) | ((uint)source[offset + 1] << 8) | ((uint)source[offset + 2] << 16);
				case 4:
					return ReadUInt32LE(source, offset);
				default:
					throw new ArgumentException();
			}
		}

		public static float ReadSingle(byte[] source, int offset)
		{
			// Unlike the integer readers, BitConverter uses the platform's byte order
			// (BitConverter.IsLittleEndian), not a fixed one.
			return BitConverter.ToSingle(source, offset);
		}

		public static double ReadDouble(byte[] source, int offset)
		{
			return BitConverter.ToDouble(source, offset);
		}

		public static void WriteUInt16LE(byte[] buffer, int offset, ushort value)
		{
			// Unsigned writers cast to the signed type of the same width, which keeps every bit,
			// and reuse the signed writer.
			WriteInt16LE(buffer, offset, (short)value);
		}

		public static void WriteInt16LE(byte[] buffer, int offset, short value)
		{
			buffer[offset] = (byte)(value & 0xFF);
			buffer[++offset] = (byte)((value >> 8) & 0xFF);
		}

		public static void WriteUInt32LE(byte[] buffer, int offset, uint value)
		{
			WriteInt32LE(buffer, offset, (int)value);
		}

		public static void WriteInt32LE(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value & 0xFF);
			buffer[++offset] = (byte)((value >> 8) & 0xFF);
			buffer[++offset] = (byte)((value >> 16) & 0xFF);
			buffer[++offset] = (byte)((value >> 24) & 0xFF);
		}

		public static void WriteUInt64LE(byte[] buffer, int offset, ulong value)
		{
			WriteInt64LE(buffer, offset, (long)value);
		}

		public static void WriteInt64LE(byte[] buffer, int offset, long value)
		{
			buffer[offset] = (byte)(value & 0xFF);
			buffer[++offset] = (byte)((value >> 8) & 0xFF);
			buffer[++offset] = (byte)((value >> 16) & 0xFF);
			buffer[++offset] = (byte)((value >> 24) & 0xFF);
			buffer[++offset] = (byte)((value >> 32) & 0xFF);
			buffer[++offset] = (byte)((value >> 40) & 0xFF);
			buffer[++offset] = (byte)((value >> 48) & 0xFF);
			buffer[++offset] = (byte)((value >> 56) & 0xFF);
		}

		public static void WriteUInt16BE(byte[] buffer, int offset, ushort value)
		{
			WriteInt16BE(buffer, offset, (short)value);
		}

		public static void WriteInt16BE(byte[] buffer, int offset, short value)
		{
			buffer[offset++] = (byte)((value >> 8) & 0xFF);
			buffer[offset] = (byte)(value & 0xFF);
		}

		public static void WriteUInt32BE(byte[] buffer, int offset, uint value)
		{
			WriteInt32BE(buffer, offset, (int)value);
		}

		public static void WriteInt32BE(byte[] buffer, int offset, int value)
		{
			buffer[offset++] = (byte)((value >> 24) & 0xFF);
			buffer[offset++] = (byte)((value >> 16) & 0xFF);
			buffer[offset++] = (byte)((value >> 8) & 0xFF);
			buffer[offset] = (byte)(value & 0xFF);
		}

		public static void WriteUInt64BE(byte[] buffer, int offset, ulong value)
		{
			WriteInt64BE(buffer, offset, (long)value);
		}

		public static void WriteInt64BE(byte[] buffer, int offset, long value)
		{
			buffer[offset++] = (byte)((value >> 56) & 0xFF);
			buffer[offset++] = (byte)((value >> 48) & 0xFF);
			buffer[offset++] = (byte)((value >> 40) & 0xFF);
			buffer[offset++] = (byte)((value >> 32) & 0xFF);
			buffer[offset++] = (byte)((value >> 24) & 0xFF);
			buffer[offset++] = (byte)((value >> 16) & 0xFF);
			buffer[offset++] = (byte)((value >> 8) & 0xFF);
			buffer[offset] = (byte)(value & 0xFF);
		}

		public static byte[] TrimLeadingZeros(byte[] source)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			// An empty input is treated as zero and becomes one zero byte.
			if (source.Length == 0)
				return new byte[1];

			// Returns the same instance, not a copy, when there is nothing to trim.
			if (source[0] != 0x00)
				return source;

			// An all-zero input such as {0,0,0} gives length 1 and so the result {0}; {0,0,5,6}
			// gives length 2 and {5,6}.
			var length = GetSignificantLength(source);
			var result = new byte[length];

			Array.Copy(source, source.Length - length, result, 0, length);

			return result;
		}

		public static byte[] ToFixedLength(byte[] source, int targetLength, int maxTargetLength, Func<String, Exception> createException)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			// Returns the input instance itself when the length already matches, whatever its
			// leading bytes are.
			if (source.Length == targetLength)
				return source;

			for (int i = 0; i < source.Length; i++)
			{
				if (source[i] == 0x00)
					continue;

				// size is the count of bytes from the first non-zero byte to the end; for
				// {0,0,1,2} with target 3, i is 2, size is 2, and the result is {0,1,2}.
				var size = Math.Max(1, source.Length - i);

				// A value wider than targetLength is allowed to grow the result up to
				// maxTargetLength; for {1,2,3,4} with target 2 and max 4 the result is a 4-byte
				// copy.
				if (size > targetLength)
				{
					// When no factory is passed, an InvalidOperationException is thrown.
					if (size > maxTargetLength)
						throw (createException ?? (s => new InvalidOperationException(s)))(lvfcm.rrtbw("The integer does not fit into the specified number of bytes ({0}, {1}).", new object[] { size, maxTargetLength }));

					targetLength = size;
				}

				var result = new byte[targetLength];
				// Right-aligns the significant bytes so the left side stays zero-filled, keeping
				// the big-endian value unchanged.
				Array.Copy(source, i, result, targetLength - size, size);
				return result;
			}

			// Reached only when every byte is zero: the result is targetLength zero bytes.
			return new byte[targetLength];
		}

		/// <summary>
		/// Counts bytes from the first non-zero byte to the end; null gives 0 and an all-zero array
		/// gives 1, so zero still occupies one byte.
		/// </summary>
		public static int GetSignificantLength(byte[] source)
		{
			if (source == null)
				return 0;

			if (source[0] != 0x00)
				return source.Length;

			for (int i = 0; i < source.Length; i++)
			{
				if (source[i] == 0x00)
					continue;

				return Math.Max(1, source.Length - i);
			}

			return 1;
		}

		public static byte[] ToUnsignedInteger(byte[] value)
		{
			if (value == null)
				throw new ArgumentNullException("value");

			// Empty value is considered as zero.
			if (value.Length == 0)
				return new byte[] { 0x00 };

			// Reserve an extra byte for the unsigned internal representation (to avoid a negative number).
			return value[0] < 0x80 ? value : PadLeft(value, value.Length + 1);
		}

		public static byte[] PadLeft(byte[] value, int requiredLength)
		{
			var length = value.Length;

			// Returns the input instance when it is already long enough; otherwise the bytes are
			// right-aligned in a zero-filled array, so {1,2} padded to 4 becomes {0,0,1,2}.
			if (length >= requiredLength)
				return value;

			var result = new byte[requiredLength];

			value.CopyTo(result, requiredLength - value.Length);

			return result;
		}

		/// <summary>
		/// Produces the shortest big-endian form that a two's-complement reader sees as
		/// non-negative: leading zeros are dropped, but exactly one is kept when the next byte has
		/// its top bit set.
		/// </summary>
		public static byte[] NormalizeInteger(byte[] source)
		{
			if (source.Length == 0)
				return new byte[1] { 0 };

			var first = source[0];

			// A top bit set on the first byte needs one zero byte in front.
			if (first >= 0x80)
			{
				var result = new byte[source.Length + 1];
				source.CopyTo(result, 1);
				return result;
			}

			if (first > 0x00)
				return source;

			int i = 1;

			while (i < source.Length)
			{
				first = source[i];

				if (first == 0x00)
				{
					i++;
					continue;
				}

				// A leading zero is still needed before a byte of 0x80 or more; when i is 1 the
				// input already has exactly one such zero and is returned as is, otherwise i steps
				// back to keep one zero. For {0,0,0x90,1}, i goes from 2 to 1 and the result is
				// {0,0x90,1}.
				if (first >= 0x80)
				{
					if (i == 1)
						return source;

					--i;
				}

				var result = new byte[source.Length - i];
				Array.Copy(source, i, result, 0, result.Length);
				return result;
			}

			// Every byte was zero, so the result is a single zero.
			return new byte[1] { 0x00 };
		}

		public static byte[] ResizeToLength(byte[] value, int requiredLength)
		{
			if (value == null)
				throw new ArgumentNullException("value");

			if (requiredLength < 0)
				throw new ArgumentOutOfRangeException("requiredLength");

			// A positive offset is the count of excess leading bytes; a negative one is the count
			// of zero bytes to add in front.
			var offset = (value.Length - requiredLength);

			if (offset > 0)
			{
				// Check if we can just cut some extra zero bytes out:
				for (int i = 0; i < offset; i++)
				{
					if (value[i] != 0)
						throw new ArgumentException(lvfcm.rrtbw("Value is too long. Expected {0}, got {1}.", new object[] { requiredLength, value.Length }));
				}

				var result = new byte[requiredLength];
				// For {0,0,7} resized to 1 the result is {7}; {1,0,7} would have thrown above
				// because a non-zero byte would be lost.
				Array.Copy(value, offset, result, 0, result.Length);
				return result;
			}

			if (offset < 0)
			{
				// Not enough bytes. Need to pad with zeroes.
				var result = new byte[requiredLength];
				Array.Copy(value, 0, result, -offset, value.Length);
				return result;
			}

			// Equal length returns the input instance itself.
			return value;
		}

		public static byte[] Concat(params byte[][] arrays)
		{
			// Sums the lengths first so the result is allocated once, then copies each array in
			// order.
			int length = 0;

			foreach (var array in arrays)
				length += array.Length;

			var result = new byte[length];
			int offset = 0;

			foreach (var array in arrays)
			{
				if (array.Length > 0)
				{
					Array.Copy(array, 0, result, offset, array.Length);
					offset += array.Length;
				}
			}

			return result;
		}

		public static byte[] Combine(byte[] buffer1, byte[] buffer2)
		{
			// Same as Concat for exactly two arrays, without the params array.
			int length1 = buffer1.Length, length2 = buffer2.Length;
			var result = new byte[length1 + length2];

			buffer1.CopyTo(result, 0);
			buffer2.CopyTo(result, length1);

			return result;
		}

		public static Boolean AreEqual(byte[] x, byte[] y)
		{
			// Reference equality also covers the case where both are null.
			if (x == y)
				return true;
			if (x == null || y == null)
				return false;

			if (x.Length != y.Length)
				return false;

			for (int i = 0; i < x.Length; ++i)
			{
				if (x[i] != y[i])
					return false;
			}

			return true;
		}

		public static bool AreEqual(byte[] x, int xOffset, byte[] y, int yOffset, int length)
		{
			// A null x matches only a null y, whatever the offsets and length are.
			if (x == null)
				return y == null;

			if (y == null)
				return false;

			cpvbk.arlrq(x, xOffset, length);
			cpvbk.arlrq(y, yOffset, length);

			// Stops at the first mismatch, so the running time depends on where the arrays differ.
			while (length > 0)
			{
				if (x[xOffset++] != y[yOffset++])
					return false;

				--length;
			}

			return true;
		}

		/// <summary>
		/// Asks the runtime not to inline or optimize this method, so the loop runs as written.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
		public static bool AreEqualConstantTime(byte[] x, int xOffset, byte[] y, int yOffset, int length)
		{
			if (x == null)
				return y == null;

			if (y == null)
				return false;

			cpvbk.arlrq(x, xOffset, length);
			cpvbk.arlrq(y, yOffset, length);

			int d = 0;

			// Every byte in the range is visited and differences are ORed into d, so the step
			// count depends only on length, not on where a mismatch is.
			for (int i = 0; i < length; ++i)
			{
				d |= (x[xOffset++] ^ y[yOffset++]);
			}

			return d == 0;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
		internal static bool AreEqualConstantTime(jaimz<byte> x, jaimz<byte> y)
		{
			// Both x and y reporting tbiff counts as equal right away.
			if (x.tbiff)
			{
				if (y.tbiff)
					return true;
			}

			int count = x.tbbfx;

			// Only the counts are compared before returning here; the byte contents are not read.
			if (count != y.tbbfx)
				return false;

			// When both report qaljj, the comparison is handed to the array overload using their
			// lnuqj and mlcbp values.
			if (x.qaljj && y.qaljj)
				return AreEqualConstantTime(x.lnuqj, x.mlcbp, y.lnuqj, y.mlcbp, count);

			int d = 0;

			int i = 0;
			// Sixteen comparisons per pass, then the remainder loop; for count 37 that is two
			// passes (i reaches 32) and five single steps.
			while (i + 15 < count)
			{
				d |= (x[i] ^ y[i]); ++i;
				d |= (x[i] ^ y[i]); ++i;
				d |= (x[i] ^ y[i]); ++i;
				d |= (x[i] ^ y[i]); ++i;
				d |= (x[i] ^ y[i]); ++i;
				d |= (x[i] ^ y[i]); ++i;
				d |= (x[i] ^ y[i]); ++i;
				d |= (x[i] ^ y[i]); ++i;
				d |= (x[i] ^ y[i]); ++i;
				d |= (x[i] ^ y[i]); ++i;
				d |= (x[i] ^ y[i]); ++i;
				d |= (x[i] ^ y[i]); ++i;
				d |= (x[i] ^ y[i]); ++i;
				d |= (x[i] ^ y[i]); ++i;
				d |= (x[i] ^ y[i]); ++i;
				d |= (x[i] ^ y[i]); ++i;
			}
			while (i < count)
			{
				d |= (x[i] ^ y[i]); ++i;
			}

			return d == 0;
		}
 
		public static byte[] CloneBuffer(this byte[] buffer)
		{
			if (buffer == null)		// Dirty trick to have ArgumentNullException for 'buffer'
				throw new ArgumentNullException("buffer");

			return (byte[])buffer.Clone();
		}

		public static byte[] Slice(this byte[] buffer, int start, int length)
		{
			if (buffer == null)		// Dirty trick to have ArgumentNullException for 'buffer'
				throw new ArgumentNullException("buffer");

			cpvbk.arlrq(buffer, start, length);

			var result = new byte[length];
			Array.Copy(buffer, start, result, 0, length);

			return result;
		}

		public static byte[] SliceOrSelf(byte[] buffer, int start, int length)
		{
			// optimization: if the entire buffer is specified, do not create a copy
			if (start == 0 && buffer != null && buffer.Length == length)
				return buffer;

			// If buffer is null, Slice throws ArgumentNullException.
			return buffer.Slice(start, length);
		}

		/// <summary>
		/// Checks if [start, start+count) begins before targetStart and reaches into the same buffer at targetStart
		/// </summary>
		/// <param name="buffer">Source buffer</param>
		/// <param name="start">Start of the area to check</param>
		/// <param name="count">Length of the area to check</param>
		public static bool Overlaps(byte[] buffer, int start, byte[] target, int targetStart, int count)
		{
			// Only a range that starts before the target and reaches into it counts; starting at
			// or after the target is not reported, because a forward pass reads each byte before
			// it is overwritten.
			return buffer == target && start < targetStart && start + count > targetStart;
		}

		/// <summary>
		/// Writes source[sourceOffset+k] XOR target[targetOffset+k] into buffer[offset+k] for each
		/// k below count.
		/// </summary>
		public static void Xor(byte[] source, int sourceOffset, byte[] target, int targetOffset, byte[] buffer, int offset, int count)
		{
			// if we're writing to the same buffer and they areas overlap
			if (Overlaps(source, sourceOffset, buffer, offset, count) || Overlaps(target, targetOffset, buffer, offset, count))
			{
				XorBackward(source, sourceOffset, target, targetOffset, buffer, offset, count);
				return;
			}

			XorForward(source, sourceOffset, target, targetOffset, buffer, offset, count);
		}

		private static void XorForward(byte[] source, int sourceOffset, byte[] target, int targetOffset, byte[] buffer, int offset, int count)
		{
			while (count >= sizeof(int))
			{
				// Four bytes are packed little-endian into an int, XORed, and unpacked in the same
				// order, so each output byte is the XOR of the input bytes at the same position.
				int t = source[sourceOffset++] | (source[sourceOffset++] << 8) | (source[sourceOffset++] << 16) | (source[sourceOffset++] << 24);
				int b = target[targetOffset++] | (target[targetOffset++] << 8) | (target[targetOffset++] << 16) | (target[targetOffset++] << 24);
				int bm = t ^ b;

				buffer[offset++] = (byte)bm;
				buffer[offset++] = (byte)(bm >> 8);
				buffer[offset++] = (byte)(bm >> 16);
				buffer[offset++] = (byte)(bm >> 24);

				count -= sizeof(int);
			}
			// Handles the 0 to 3 bytes left after the four-byte blocks.
			while (count > 0)
			{
				buffer[offset++] = (byte)(source[sourceOffset++] ^ target[targetOffset++]);
				count--;
			}
		}

		// IMPLEMENTATION OF THE FUNCTION ABOVE WHEN THE BUFFERS OVERLAP

		private static void XorBackward(byte[] source, int sourceOffset, byte[] target, int targetOffset, byte[] buffer, int offset, int count)
		{
			// Moves every index to the last byte of its range, so the core walks all three ranges
			// downward.
			int i = count - 1;
			int s = sourceOffset + i;
			int t = targetOffset + i;
			int o = offset + i;
			int c = count;
			XorBackwardCore(source, s, target, t, buffer, o, c);
		}

		private static void XorBackwardCore(byte[] source, int sourceOffset, byte[] target, int targetOffset, byte[] buffer, int offset, int count)
		{
			while (count >= sizeof(int))
			{
				// The byte read first (the highest index) goes into the low bits and is written
				// back to the highest output index, so the positions still line up; all four reads
				// in a block happen before any of its writes.
				int t = source[sourceOffset--] | (source[sourceOffset--] << 8) | (source[sourceOffset--] << 16) | (source[sourceOffset--] << 24);
				int b = target[targetOffset--] | (target[targetOffset--] << 8) | (target[targetOffset--] << 16) | (target[targetOffset--] << 24);
				int bm = t ^ b;

				buffer[offset--] = (byte)bm;
				buffer[offset--] = (byte)(bm >> 8);
				buffer[offset--] = (byte)(bm >> 16);
				buffer[offset--] = (byte)(bm >> 24);

				count -= sizeof(int);
			}
			while (count > 0)
			{
				buffer[offset--] = (byte)(source[sourceOffset--] ^ target[targetOffset--]);
				count--;
			}
		}

		public static bool IsNullOrEmpty(byte[] buffer)
		{
			return buffer == null || buffer.Length == 0;
		}

		/// <summary>
		/// Returns the index of the first full occurrence of bytes within [start, start+count), or
		/// -1; Array.IndexOf finds each candidate first byte, and the inner loop checks the rest.
		/// </summary>
		public static int IndexOf(byte[] buffer, byte[] bytes, int start, int count)
		{
			int r = start + count;
			int i = Array.IndexOf(buffer, bytes[0], start, count);

			while (i >= 0)
			{
				int j = i;
				int k = 0;

				// The loop exits with k equal to bytes.Length on a full match, or with j equal to
				// r when the window ends partway through the pattern.
				while (++k < bytes.Length && ++j < r)
				{
					if (bytes[k] != buffer[j])
						break;
				}

				if (k == bytes.Length)
					return i;

				// Running out of window means any later candidate has even less room. For "ABCAB"
				// and "ABD", the candidate at 3 hits the end, so -1 is returned without further
				// search.
				if (j == r)
					return -1;

				i++;
				// Searches again from the next position, within the same end bound r.
				i = Array.IndexOf(buffer, bytes[0], i, r - i);
			}

			return -1;
		}
	}
}
