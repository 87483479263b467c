using System;
using System.Numerics;
using System.Security.Cryptography;
using Rebex.Internal;

namespace bbttu
{
	/// <summary>
	/// The Blowfish block cipher (64-bit blocks, keys of 32 to 448 bits). Its initial P-array and
	/// S-boxes are the hexadecimal digits of the fractional part of pi, computed once.
	/// </summary>
	internal sealed class BlowfishCore : IBlockCipher
	{
		private const int Rounds = 16;

		private static readonly Lazy<uint[]> piWords = new Lazy<uint[]>(ComputePiWords);

		private readonly uint[] p = new uint[Rounds + 2];
		private readonly uint[] s = new uint[4 * 256];

		public BlowfishCore(byte[] key)
		{
			if (key == null)
				throw new ArgumentNullException("key");
			if (key.Length < 4 || key.Length > 56)
				throw new CryptographicException("Specified key is not a valid size for this algorithm.");

			uint[] pi = piWords.Value;
			Array.Copy(pi, 0, p, 0, p.Length);
			Array.Copy(pi, p.Length, s, 0, s.Length);

			int k = 0;
			for (int i = 0; i < p.Length; i++)
			{
				uint word = 0;
				for (int j = 0; j < 4; j++)
				{
					word = (word << 8) | key[k];
					k = (k + 1) % key.Length;
				}
				p[i] ^= word;
			}

			uint left = 0, right = 0;
			for (int i = 0; i < p.Length; i += 2)
			{
				Encrypt(ref left, ref right);
				p[i] = left;
				p[i + 1] = right;
			}
			for (int i = 0; i < s.Length; i += 2)
			{
				Encrypt(ref left, ref right);
				s[i] = left;
				s[i + 1] = right;
			}
		}

		/// <summary>Legal key sizes: 32 to 448 bits in steps of 8.</summary>
		public static KeySizes[] cjqpt()
		{
			return new[] { new KeySizes(32, 448, 8) };
		}

		/// <summary>Legal block size: 64 bits.</summary>
		public static KeySizes[] eaizp()
		{
			return new[] { new KeySizes(64, 64, 0) };
		}

		public int BlockSize
		{
			get { return 8; }
		}

		private uint F(uint x)
		{
			return ((s[x >> 24] + s[256 + ((x >> 16) & 0xFF)]) ^ s[512 + ((x >> 8) & 0xFF)]) + s[768 + (x & 0xFF)];
		}

		private void Encrypt(ref uint left, ref uint right)
		{
			uint l = left, r = right;
			for (int i = 0; i < Rounds; i++)
			{
				l ^= p[i];
				r ^= F(l);
				uint t = l; l = r; r = t;
			}
			uint u = l; l = r; r = u;
			r ^= p[Rounds];
			l ^= p[Rounds + 1];
			left = l;
			right = r;
		}

		private void Decrypt(ref uint left, ref uint right)
		{
			uint l = left, r = right;
			for (int i = Rounds + 1; i > 1; i--)
			{
				l ^= p[i];
				r ^= F(l);
				uint t = l; l = r; r = t;
			}
			uint u = l; l = r; r = u;
			r ^= p[1];
			l ^= p[0];
			left = l;
			right = r;
		}

		public void EncryptBlock(byte[] input, int inputOffset, byte[] output, int outputOffset)
		{
			uint l = ReadUInt32(input, inputOffset), r = ReadUInt32(input, inputOffset + 4);
			Encrypt(ref l, ref r);
			WriteUInt32(output, outputOffset, l);
			WriteUInt32(output, outputOffset + 4, r);
		}

		public void DecryptBlock(byte[] input, int inputOffset, byte[] output, int outputOffset)
		{
			uint l = ReadUInt32(input, inputOffset), r = ReadUInt32(input, inputOffset + 4);
			Decrypt(ref l, ref r);
			WriteUInt32(output, outputOffset, l);
			WriteUInt32(output, outputOffset + 4, r);
		}

		private static uint ReadUInt32(byte[] buffer, int offset)
		{
			return ((uint)buffer[offset] << 24) | ((uint)buffer[offset + 1] << 16) | ((uint)buffer[offset + 2] << 8) | buffer[offset + 3];
		}

		private static void WriteUInt32(byte[] buffer, int offset, uint value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		/// <summary>
		/// The first 18 + 1024 32-bit words of the fractional part of pi, from Machin's formula
		/// pi = 16 atan(1/5) - 4 atan(1/239) in fixed point.
		/// </summary>
		private static uint[] ComputePiWords()
		{
			const int words = Rounds + 2 + 4 * 256;
			const int guardBits = 64;
			int bits = words * 32 + guardBits;
			BigInteger one = BigInteger.One << bits;
			BigInteger pi = 16 * ArcTanInverse(5, one) - 4 * ArcTanInverse(239, one);
			BigInteger fraction = (pi - 3 * one) >> guardBits;
			uint[] result = new uint[words];
			for (int i = 0; i < words; i++)
				result[i] = (uint)((fraction >> ((words - 1 - i) * 32)) & uint.MaxValue);
			return result;
		}

		private static BigInteger ArcTanInverse(int x, BigInteger one)
		{
			BigInteger xSquared = x * x;
			BigInteger term = one / x;
			BigInteger sum = term;
			for (int n = 1; !term.IsZero; n++)
			{
				term /= xSquared;
				BigInteger part = term / (2 * n + 1);
				sum = (n & 1) == 1 ? sum - part : sum + part;
			}
			return sum;
		}
	}
}
