using System;
using System.IO;
using System.Text;

namespace bbttu
{
	/// <summary>
	/// Provides static helper methods for easier work with binary data.
	/// </summary>
	internal static class BinaryHelper
	{
		#region Data reading

		/// <summary>
		/// Reads a block of data.
		/// </summary>
		public static int ReadBlock(Stream stream, byte[] buffer, int offset, int count)
		{
			// Loops until count bytes arrive, because Stream.Read may return fewer bytes than
			// asked for. Returns the total read, which is less than count only when the stream
			// ends first.
			var ret = 0;
			while (ret < count)
			{
				// The first read is taken on its own so that a zero result at the start leaves ret
				// at zero rather than a negative value.
				if (ret != 0)
				{
					int c = stream.Read(buffer, (offset + ret), (count - ret));
					if (c <= 0)
						break;

					ret += c;
				}
				else
				{
					ret = stream.Read(buffer, offset, count);
					if (ret <= 0)
						break;
				}
			}

			return ret;
		}

		/// <summary>
		/// Reads a specified count of bytes from the given stream.
		/// The data are stored in a specified buffer at a specified offset.
		/// </summary>
		public static void ReadExact(Stream stream, byte[] buffer, int offset, int count)
		{
			long position = 0;
			ReadExact(stream, buffer, offset, count, ref position);
		}

		/// <summary>
		/// Reads a specified count of bytes from the given stream.
		/// The data are stored in a specified buffer at a specified offset.
		/// </summary>
		public static void ReadExact(Stream stream, byte[] buffer, int offset, int count, ref long position)
		{
			// The position is decreased by the bytes actually read, so a caller tracking remaining
			// bytes sees the true count even when the read falls short and throws.
			int ret = ReadBlock(stream, buffer, offset, count);
			position -= ret;
			// A short read throws only after position has been updated.
			if (ret < count)
				throw new InvalidOperationException("Not enough data within the stream.");
		}

		/// <summary>
		/// Reads an unsigned short integer in the low endian format.
		/// </summary>
		public static ushort ReadUInt16(Stream stream, byte[] buffer, int offset)
		{
			// The value is decoded from buffer at offset, so buffer needs room for two bytes
			// there; the bytes read stay in buffer.
			ReadExact(stream, buffer, offset, 2);
			return ToUInt16(buffer, ref offset);
		}

		/// <summary>
		/// Reads an unsigned short integer in the low endian format.
		/// </summary>
		public static ushort ReadUInt16(Stream stream, byte[] buffer, int offset, ref long position)
		{
			// position drops by 2 here, not inside ReadExact, because the overload called without
			// position keeps its own local counter.
			ReadExact(stream, buffer, offset, 2);
			position -= 2;
			return ToUInt16(buffer, ref offset);
		}

		/// <summary>
		/// Reads an unsigned integer in the low endian order.
		/// </summary>
		public static uint ReadUInt32(Stream stream, byte[] buffer, int offset)
		{
			ReadExact(stream, buffer, offset, 4);
			return ToUInt32(buffer, ref offset);
		}

		/// <summary>
		/// Reads an unsigned integer in the low endian order.
		/// </summary>
		public static uint ReadUInt32(Stream stream, byte[] buffer, int offset, ref long position)
		{
			ReadExact(stream, buffer, offset, 4);
			position -= 4;
			return ToUInt32(buffer, ref offset);
		}

		/// <summary>
		/// Converts two next bytes of a buffer to an unsigned short integer in the low endian format.
		/// </summary>
		public static ushort ToUInt16(byte[] buffer, ref int offset)
		{
			// Operands are evaluated left to right, so the byte at offset is the low byte. For
			// example, bytes 0x34 0x12 give 0x1234, and offset advances by 2.
			return (ushort)(buffer[offset++] | buffer[offset++] << 8);
		}

		/// <summary>
		/// Converts next four bytes of a buffer to an unsigned integer in the low endian order.
		/// </summary>
		public static uint ToUInt32(byte[] buffer, ref int offset)
		{
			// The top byte is shifted as a separate uint so that a byte of 0x80 or more does not
			// sign-extend through the int arithmetic. For example, bytes 01 00 00 80 give
			// 0x80000001.
			return (uint)(buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16)) | (uint)(buffer[offset++] << 24);
		}

		/// <summary>
		/// Converts next eight bytes of a buffer to a 64-bit integer in the low endian order.
		/// </summary>
		public static long ToInt64(byte[] buffer, ref int offset)
		{
			// The low word is read first, so the first four bytes become bits 0 to 31. The uint is
			// widened without a sign, so it never spills into the high half.
			return (ToUInt32(buffer, ref offset) | ((long)ToUInt32(buffer, ref offset) << 32));
		}

		#endregion

		#region Data writing

		/// <summary>
		/// Writes 16-bit integer to the given buffer using the low endian order.
		/// </summary>
		public static void WriteUInt16(ushort value, byte[] buffer, ref int offset)
		{
			// Casting to byte keeps only the low eight bits. For example, 0x1234 is written as
			// 0x34 then 0x12.
			buffer[offset++] = (byte)value;
			buffer[offset++] = (byte)(value >> 8);
		}

		/// <summary>
		/// Writes 32-bit integer to the given buffer using the low endian order.
		/// </summary>
		public static void WriteUInt32(uint value, byte[] buffer, ref int offset)
		{
			// Bytes go out lowest first, matching ToUInt32. For example, 0x11223344 is written as
			// 44 33 22 11.
			buffer[offset++] = (byte)value;
			buffer[offset++] = (byte)(value >> 8);
			buffer[offset++] = (byte)(value >> 16);
			buffer[offset++] = (byte)(value >> 24);
		}

		/// <summary>
		/// Writes 64-bit integer to the given buffer using the low endian order.
		/// </summary>
		public static void WriteInt64(long value, byte[] buffer, ref int offset)
		{
			// Same order as ToInt64, so a round trip keeps negative values. For example, -1 is
			// written as eight bytes of 0xFF.
			buffer[offset++] = (byte)value;
			buffer[offset++] = (byte)(value >> 8);
			buffer[offset++] = (byte)(value >> 16);
			buffer[offset++] = (byte)(value >> 24);
			buffer[offset++] = (byte)(value >> 32);
			buffer[offset++] = (byte)(value >> 40);
			buffer[offset++] = (byte)(value >> 48);
			buffer[offset++] = (byte)(value >> 56);
		}

		/// <summary>
		/// Converts a specified part of a byte array to a string and amends the offset.
		/// </summary>
		public static string GetString(byte[] bytes, ref int offset, int count, Encoding encoding)
		{
			// offset advances by the byte count, not by the string length, because the two differ
			// for multi-byte encodings.
			string str = encoding.GetString(bytes, offset, count);
			offset += count;
			return str;
		}

		/// <summary>
		/// Fills a specific part of an array.
		/// </summary>
		public static void Fill(byte[] buffer, int offset, int count, byte value)
		{
			// Below four bytes the seed block would not fit, so the bytes are written one by one.
			// A count of zero or less writes nothing.
			if (count < 4)
			{
				while (count-- > 0)
					buffer[offset++] = value;

				return;
			}

			// Fill the first four bytes.
			buffer[offset + 0] = value;
			buffer[offset + 1] = value;
			buffer[offset + 2] = value;
			buffer[offset + 3] = value;

			// Copy these four bytes in blocks of sizes (4, 4, 8, 16 ...).
			for (var gap = 4; gap < count; gap <<= 1)
			{
				// Each pass copies the already-filled prefix onto the region after it, doubling
				// the filled length. For example, with count 20, gaps of 4, 8 and 16 copy 4, 8 and
				// 4 bytes. The source never overlaps the destination.
				Array.Copy(buffer, offset, buffer, (offset + gap), Math.Min(gap, (count - gap)));
			}
		}

		#endregion
	}
}
