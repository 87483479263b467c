using System;
using System.Security.Cryptography;
using Rebex.Internal;

namespace bbttu
{
	/// <summary>
	/// The Twofish block cipher (128-bit blocks, 128, 192 or 256-bit keys), with the key-dependent
	/// S-boxes folded into four lookup tables when the key is set.
	/// </summary>
	internal sealed class pjtoh : IBlockCipher
	{
		private const int Rounds = 16;

		private static readonly byte[] q0 = BuildPermutation(
			new byte[] { 0x8, 0x1, 0x7, 0xD, 0x6, 0xF, 0x3, 0x2, 0x0, 0xB, 0x5, 0x9, 0xE, 0xC, 0xA, 0x4 },
			new byte[] { 0xE, 0xC, 0xB, 0x8, 0x1, 0x2, 0x3, 0x5, 0xF, 0x4, 0xA, 0x6, 0x7, 0x0, 0x9, 0xD },
			new byte[] { 0xB, 0xA, 0x5, 0xE, 0x6, 0xD, 0x9, 0x0, 0xC, 0x8, 0xF, 0x3, 0x2, 0x4, 0x7, 0x1 },
			new byte[] { 0xD, 0x7, 0xF, 0x4, 0x1, 0x2, 0x6, 0xE, 0x9, 0xB, 0x3, 0x0, 0x8, 0x5, 0xC, 0xA });

		private static readonly byte[] q1 = BuildPermutation(
			new byte[] { 0x2, 0x8, 0xB, 0xD, 0xF, 0x7, 0x6, 0xE, 0x3, 0x1, 0x9, 0x4, 0x0, 0xA, 0xC, 0x5 },
			new byte[] { 0x1, 0xE, 0x2, 0xB, 0x4, 0xC, 0x3, 0x7, 0x6, 0xD, 0xA, 0x5, 0xF, 0x9, 0x0, 0x8 },
			new byte[] { 0x4, 0xC, 0x7, 0x5, 0x1, 0x6, 0x9, 0xA, 0x0, 0xE, 0xD, 0x8, 0x2, 0xB, 0x3, 0xF },
			new byte[] { 0xB, 0x9, 0x5, 0x1, 0xC, 0x3, 0xD, 0xE, 0x6, 0x4, 0x7, 0xF, 0x2, 0x0, 0x8, 0xA });

		private static readonly byte[,] mds =
		{
			{ 0x01, 0xEF, 0x5B, 0x5B },
			{ 0x5B, 0xEF, 0xEF, 0x01 },
			{ 0xEF, 0x5B, 0x01, 0xEF },
			{ 0xEF, 0x01, 0xEF, 0x5B },
		};

		private static readonly byte[,] rs =
		{
			{ 0x01, 0xA4, 0x55, 0x87, 0x5A, 0x58, 0xDB, 0x9E },
			{ 0xA4, 0x56, 0x82, 0xF3, 0x1E, 0xC6, 0x68, 0xE5 },
			{ 0x02, 0xA1, 0xFC, 0xC1, 0x47, 0xAE, 0x3D, 0x19 },
			{ 0xA4, 0x55, 0x87, 0x5A, 0x58, 0xDB, 0x9E, 0x03 },
		};

		private readonly uint[] subkeys = new uint[40];
		private readonly uint[][] sbox = { new uint[256], new uint[256], new uint[256], new uint[256] };

		public pjtoh(byte[] key)
		{
			if (key == null)
				throw new ArgumentNullException("key");
			if (key.Length != 16 && key.Length != 24 && key.Length != 32)
				throw new CryptographicException("Specified key is not a valid size for this algorithm.");

			int k = key.Length / 8;
			uint[] even = new uint[k], odd = new uint[k], sWords = new uint[k];
			for (int i = 0; i < k; i++)
			{
				even[i] = ToUInt32(key, 8 * i);
				odd[i] = ToUInt32(key, 8 * i + 4);
				byte[] v = new byte[4];
				for (int row = 0; row < 4; row++)
				{
					byte sum = 0;
					for (int col = 0; col < 8; col++)
						sum ^= Multiply(rs[row, col], key[8 * i + col], 0x14D);
					v[row] = sum;
				}
				sWords[k - 1 - i] = ToUInt32(v, 0);
			}

			const uint rho = 0x01010101;
			for (int i = 0; i < 20; i++)
			{
				uint a = H((uint)(2 * i) * rho, even);
				uint b = RotateLeft(H((uint)(2 * i + 1) * rho, odd), 8);
				subkeys[2 * i] = a + b;
				subkeys[2 * i + 1] = RotateLeft(a + 2 * b, 9);
			}

			for (int x = 0; x < 256; x++)
			{
				uint word = (uint)(x | (x << 8) | (x << 16) | (x << 24));
				byte[] y = Permute(word, sWords);
				for (int j = 0; j < 4; j++)
					sbox[j][x] = MdsColumn(j, y[j]);
			}
		}

		/// <summary>Legal key sizes: 128 to 256 bits in steps of 64.</summary>
		public static KeySizes[] yjtwm()
		{
			return new[] { new KeySizes(128, 256, 64) };
		}

		/// <summary>Legal block size: 128 bits.</summary>
		public static KeySizes[] vdbpx()
		{
			return new[] { new KeySizes(128, 128, 0) };
		}

		public int BlockSize
		{
			get { return 16; }
		}

		public void EncryptBlock(byte[] input, int inputOffset, byte[] output, int outputOffset)
		{
			uint r0 = ToUInt32(input, inputOffset) ^ subkeys[0];
			uint r1 = ToUInt32(input, inputOffset + 4) ^ subkeys[1];
			uint r2 = ToUInt32(input, inputOffset + 8) ^ subkeys[2];
			uint r3 = ToUInt32(input, inputOffset + 12) ^ subkeys[3];
			for (int round = 0; round < Rounds; round++)
			{
				uint t0 = G(r0);
				uint t1 = G(RotateLeft(r1, 8));
				uint f0 = t0 + t1 + subkeys[2 * round + 8];
				uint f1 = t0 + 2 * t1 + subkeys[2 * round + 9];
				uint n2 = RotateRight(r2 ^ f0, 1);
				uint n3 = RotateLeft(r3, 1) ^ f1;
				r2 = r0; r3 = r1; r0 = n2; r1 = n3;
			}
			FromUInt32(r2 ^ subkeys[4], output, outputOffset);
			FromUInt32(r3 ^ subkeys[5], output, outputOffset + 4);
			FromUInt32(r0 ^ subkeys[6], output, outputOffset + 8);
			FromUInt32(r1 ^ subkeys[7], output, outputOffset + 12);
		}

		public void DecryptBlock(byte[] input, int inputOffset, byte[] output, int outputOffset)
		{
			uint r2 = ToUInt32(input, inputOffset) ^ subkeys[4];
			uint r3 = ToUInt32(input, inputOffset + 4) ^ subkeys[5];
			uint r0 = ToUInt32(input, inputOffset + 8) ^ subkeys[6];
			uint r1 = ToUInt32(input, inputOffset + 12) ^ subkeys[7];
			for (int round = Rounds - 1; round >= 0; round--)
			{
				uint t0 = G(r2);
				uint t1 = G(RotateLeft(r3, 8));
				uint f0 = t0 + t1 + subkeys[2 * round + 8];
				uint f1 = t0 + 2 * t1 + subkeys[2 * round + 9];
				uint p0 = RotateLeft(r0, 1) ^ f0;
				uint p1 = RotateRight(r1 ^ f1, 1);
				r0 = r2; r1 = r3; r2 = p0; r3 = p1;
			}
			FromUInt32(r0 ^ subkeys[0], output, outputOffset);
			FromUInt32(r1 ^ subkeys[1], output, outputOffset + 4);
			FromUInt32(r2 ^ subkeys[2], output, outputOffset + 8);
			FromUInt32(r3 ^ subkeys[3], output, outputOffset + 12);
		}

		private uint G(uint x)
		{
			return sbox[0][x & 0xFF] ^ sbox[1][(x >> 8) & 0xFF] ^ sbox[2][(x >> 16) & 0xFF] ^ sbox[3][x >> 24];
		}

		/// <summary>The h function: the byte permutations keyed by the list, then the MDS matrix.</summary>
		private static uint H(uint x, uint[] list)
		{
			byte[] y = Permute(x, list);
			return MdsColumn(0, y[0]) ^ MdsColumn(1, y[1]) ^ MdsColumn(2, y[2]) ^ MdsColumn(3, y[3]);
		}

		private static byte[] Permute(uint x, uint[] list)
		{
			byte[] y = { (byte)x, (byte)(x >> 8), (byte)(x >> 16), (byte)(x >> 24) };
			int k = list.Length;
			if (k == 4)
			{
				y[0] = (byte)(q1[y[0]] ^ (byte)list[3]);
				y[1] = (byte)(q0[y[1]] ^ (byte)(list[3] >> 8));
				y[2] = (byte)(q0[y[2]] ^ (byte)(list[3] >> 16));
				y[3] = (byte)(q1[y[3]] ^ (byte)(list[3] >> 24));
			}
			if (k >= 3)
			{
				y[0] = (byte)(q1[y[0]] ^ (byte)list[2]);
				y[1] = (byte)(q1[y[1]] ^ (byte)(list[2] >> 8));
				y[2] = (byte)(q0[y[2]] ^ (byte)(list[2] >> 16));
				y[3] = (byte)(q0[y[3]] ^ (byte)(list[2] >> 24));
			}
			y[0] = q1[q0[q0[y[0]] ^ (byte)list[1]] ^ (byte)list[0]];
			y[1] = q0[q0[q1[y[1]] ^ (byte)(list[1] >> 8)] ^ (byte)(list[0] >> 8)];
			y[2] = q1[q1[q0[y[2]] ^ (byte)(list[1] >> 16)] ^ (byte)(list[0] >> 16)];
			y[3] = q0[q1[q1[y[3]] ^ (byte)(list[1] >> 24)] ^ (byte)(list[0] >> 24)];
			return y;
		}

		/// <summary>Column j of the MDS matrix times the byte, as a little-endian word.</summary>
		private static uint MdsColumn(int j, byte value)
		{
			uint result = 0;
			for (int row = 0; row < 4; row++)
				result |= (uint)Multiply(mds[row, j], value, 0x169) << (8 * row);
			return result;
		}

		private static byte Multiply(byte a, byte b, int polynomial)
		{
			int result = 0, x = a, y = b;
			while (y != 0)
			{
				if ((y & 1) != 0)
					result ^= x;
				x <<= 1;
				if ((x & 0x100) != 0)
					x ^= polynomial;
				y >>= 1;
			}
			return (byte)result;
		}

		private static byte[] BuildPermutation(byte[] t0, byte[] t1, byte[] t2, byte[] t3)
		{
			byte[] q = new byte[256];
			for (int x = 0; x < 256; x++)
			{
				int a0 = x >> 4, b0 = x & 15;
				int a1 = a0 ^ b0, b1 = (a0 ^ ((b0 >> 1) | ((b0 & 1) << 3)) ^ (8 * a0)) & 15;
				int a2 = t0[a1], b2 = t1[b1];
				int a3 = a2 ^ b2, b3 = (a2 ^ ((b2 >> 1) | ((b2 & 1) << 3)) ^ (8 * a2)) & 15;
				int a4 = t2[a3], b4 = t3[b3];
				q[x] = (byte)((b4 << 4) | a4);
			}
			return q;
		}

		private static uint ToUInt32(byte[] buffer, int offset)
		{
			return buffer[offset] | ((uint)buffer[offset + 1] << 8) | ((uint)buffer[offset + 2] << 16) | ((uint)buffer[offset + 3] << 24);
		}

		private static void FromUInt32(uint value, byte[] buffer, int offset)
		{
			buffer[offset] = (byte)value;
			buffer[offset + 1] = (byte)(value >> 8);
			buffer[offset + 2] = (byte)(value >> 16);
			buffer[offset + 3] = (byte)(value >> 24);
		}

		private static uint RotateLeft(uint x, int n)
		{
			return (x << n) | (x >> (32 - n));
		}

		private static uint RotateRight(uint x, int n)
		{
			return (x >> n) | (x << (32 - n));
		}
	}
}
