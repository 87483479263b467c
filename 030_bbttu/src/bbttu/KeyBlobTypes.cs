using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace bbttu
{
	/// <summary>
	/// Byte-array helpers.
	/// </summary>
	internal static class sjeli
	{
		/// <summary>The two arrays joined.</summary>
		public static byte[] mkehd(byte[] first, byte[] second)
		{
			byte[] result = new byte[first.Length + second.Length];
			Buffer.BlockCopy(first, 0, result, 0, first.Length);
			Buffer.BlockCopy(second, 0, result, first.Length, second.Length);
			return result;
		}

		/// <summary>Returns a copy of count bytes at offset.</summary>
		public static byte[] ymtmv(byte[] array, int offset, int count)
		{
			byte[] copy = new byte[count];
			Buffer.BlockCopy(array, offset, copy, 0, count);
			return copy;
		}

		/// <summary>The big-endian number without its leading zero bytes (at least one byte).</summary>
		public static byte[] hppfq(byte[] data)
		{
			int start = 0;
			while (start < data.Length - 1 && data[start] == 0)
				start++;
			return start == 0 ? data : ymtmv(data, start, data.Length - start);
		}

		/// <summary>The big-endian number padded with leading zero bytes to length bytes.</summary>
		public static byte[] kalng(byte[] data, int length)
		{
			if (data.Length >= length)
				return data;
			byte[] result = new byte[length];
			Buffer.BlockCopy(data, 0, result, length - data.Length, data.Length);
			return result;
		}

		/// <summary>Returns a copy of the array.</summary>
		public static byte[] jiggq(byte[] array)
		{
			return (byte[])array.Clone();
		}

		/// <summary>Reads a big-endian 16-bit number at offset.</summary>
		public static ushort zudgg(byte[] buffer, int offset)
		{
			return (ushort)((buffer[offset] << 8) | buffer[offset + 1]);
		}

		/// <summary>Writes a 32-bit number as 4 little-endian bytes at offset.</summary>
		public static void gjlvr(byte[] buffer, int offset, uint value)
		{
			buffer[offset] = (byte)value;
			buffer[offset + 1] = (byte)(value >> 8);
			buffer[offset + 2] = (byte)(value >> 16);
			buffer[offset + 3] = (byte)(value >> 24);
		}
	}

	/// <summary>
	/// Checks of RSA parameters before they are written to a key blob.
	/// </summary>
	internal static class agjvk
	{
		/// <summary>Fails unless the public part (modulus and exponent) is present.</summary>
		public static void ikhwx(ref RSAParameters parameters)
		{
			if (parameters.Modulus == null || parameters.Exponent == null)
				throw new CryptographicException("Invalid RSA parameters.");
		}
	}

	/// <summary>
	/// Structures of the legacy CryptoAPI key blobs.
	/// </summary>
	internal static class mppda
	{
		/// <summary>PUBLICKEYBLOB header: BLOBHEADER followed by RSAPUBKEY.</summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		internal struct jobxr
		{
			public byte bType;
			public byte bVersion;
			public short reserved;
			public int aiKeyAlg;
			public int magic;
			public int bitlen;
			public int pubexp;
		}
	}
}
