using System;

namespace bbttu
{
	/// <summary>
	/// BLAKE2b hash core (RFC 7693).
	/// </summary>
	internal static class Blake2bCore
	{
		private const int BlockSize = 128;

		/// <summary>
		/// No key.
		/// </summary>
		public static readonly byte[] wlonh = new byte[0];

		private static readonly ulong[] IV =
		{
			0x6a09e667f3bcc908UL, 0xbb67ae8584caa73bUL, 0x3c6ef372fe94f82bUL, 0xa54ff53a5f1d36f1UL,
			0x510e527fade682d1UL, 0x9b05688c2b3e6c1fUL, 0x1f83d9abfb41bd6bUL, 0x5be0cd19137e2179UL,
		};

		private static readonly byte[,] Sigma =
		{
			{ 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 },
			{ 14, 10, 4, 8, 9, 15, 13, 6, 1, 12, 0, 2, 11, 7, 5, 3 },
			{ 11, 8, 12, 0, 5, 2, 15, 13, 10, 14, 3, 6, 7, 1, 9, 4 },
			{ 7, 9, 3, 1, 13, 12, 11, 14, 2, 6, 5, 10, 4, 0, 15, 8 },
			{ 9, 0, 5, 7, 2, 4, 10, 15, 14, 1, 11, 12, 6, 8, 3, 13 },
			{ 2, 12, 6, 10, 0, 11, 8, 3, 4, 13, 7, 5, 15, 14, 1, 9 },
			{ 12, 5, 1, 15, 14, 13, 4, 10, 0, 7, 6, 3, 9, 2, 8, 11 },
			{ 13, 11, 7, 14, 12, 1, 3, 9, 5, 0, 15, 4, 8, 6, 2, 10 },
			{ 6, 15, 14, 9, 11, 3, 0, 8, 12, 2, 13, 7, 1, 4, 10, 5 },
			{ 10, 2, 8, 4, 7, 6, 1, 5, 15, 11, 9, 14, 3, 12, 13, 0 },
		};

		/// <summary>
		/// Hash state.
		/// </summary>
		internal struct afkgb
		{
			internal ulong[] h;
			internal byte[] block;
			internal int blockLength;
			internal ulong counter;
			internal int outputLength;

			/// <summary>
			/// Clears the state.
			/// </summary>
			public void rkvow()
			{
				if (this.h != null)
					Array.Clear(this.h, 0, this.h.Length);
				if (this.block != null)
					Array.Clear(this.block, 0, this.block.Length);
				this.blockLength = 0;
				this.counter = 0;
			}
		}

		/// <summary>
		/// Starts a hash of outputLength bytes (1-64) with the key (0-64 bytes).
		/// </summary>
		public static afkgb oxwed(jaimz<byte> key, int outputLength)
		{
			if (outputLength < 1 || outputLength > 64)
				throw new ArgumentOutOfRangeException("outputLength");
			if (key.ozxfu > 64)
				throw new ArgumentOutOfRangeException("key");

			afkgb state = new afkgb();
			state.h = (ulong[])IV.Clone();
			state.h[0] ^= 0x01010000UL ^ ((ulong)key.ozxfu << 8) ^ (ulong)outputLength;
			state.block = new byte[BlockSize];
			state.outputLength = outputLength;
			if (key.ozxfu > 0)
			{
				Array.Copy(key.lnuqj, key.mlcbp, state.block, 0, key.ozxfu);
				state.blockLength = BlockSize;
			}
			return state;
		}

		/// <summary>
		/// Adds data to the hash.
		/// </summary>
		public static void lsjug(ref afkgb state, jaimz<byte> data)
		{
			byte[] array = data.lnuqj;
			int offset = data.mlcbp;
			int count = data.ozxfu;
			while (count > 0)
			{
				// The last block is kept until the end, as it is compressed with the final flag.
				if (state.blockLength == BlockSize)
				{
					state.counter += BlockSize;
					Compress(ref state, false);
					state.blockLength = 0;
				}
				int n = Math.Min(BlockSize - state.blockLength, count);
				Array.Copy(array, offset, state.block, state.blockLength, n);
				state.blockLength += n;
				offset += n;
				count -= n;
			}
		}

		/// <summary>
		/// Finishes the hash into the output (its length is the hash length).
		/// </summary>
		public static void ijadv(ref afkgb state, jaimz<byte> output)
		{
			if (output.ozxfu != state.outputLength)
				throw new ArgumentException("Output length does not match the hash length.", "output");
			state.counter += (ulong)state.blockLength;
			Array.Clear(state.block, state.blockLength, BlockSize - state.blockLength);
			Compress(ref state, true);
			for (int i = 0; i < state.outputLength; i++)
				output.lnuqj[output.mlcbp + i] = (byte)(state.h[i >> 3] >> (8 * (i & 7)));
		}

		/// <summary>
		/// Hashes the input with the key into the output (its length is the hash length).
		/// </summary>
		public static void gntyr(jaimz<byte> input, jaimz<byte> key, jaimz<byte> output)
		{
			afkgb state = oxwed(key, output.ozxfu);
			lsjug(ref state, input);
			ijadv(ref state, output);
			state.rkvow();
		}

		private static void Compress(ref afkgb state, bool last)
		{
			ulong[] m = new ulong[16];
			for (int i = 0; i < 16; i++)
				m[i] = BitConverter.ToUInt64(state.block, i * 8);
			if (!BitConverter.IsLittleEndian)
			{
				for (int i = 0; i < 16; i++)
				{
					byte[] b = BitConverter.GetBytes(m[i]);
					Array.Reverse(b);
					m[i] = BitConverter.ToUInt64(b, 0);
				}
			}

			ulong[] v = new ulong[16];
			Array.Copy(state.h, v, 8);
			Array.Copy(IV, 0, v, 8, 8);
			v[12] ^= state.counter;
			if (last)
				v[14] = ~v[14];

			for (int round = 0; round < 12; round++)
			{
				int s = round % 10;
				G(v, 0, 4, 8, 12, m[Sigma[s, 0]], m[Sigma[s, 1]]);
				G(v, 1, 5, 9, 13, m[Sigma[s, 2]], m[Sigma[s, 3]]);
				G(v, 2, 6, 10, 14, m[Sigma[s, 4]], m[Sigma[s, 5]]);
				G(v, 3, 7, 11, 15, m[Sigma[s, 6]], m[Sigma[s, 7]]);
				G(v, 0, 5, 10, 15, m[Sigma[s, 8]], m[Sigma[s, 9]]);
				G(v, 1, 6, 11, 12, m[Sigma[s, 10]], m[Sigma[s, 11]]);
				G(v, 2, 7, 8, 13, m[Sigma[s, 12]], m[Sigma[s, 13]]);
				G(v, 3, 4, 9, 14, m[Sigma[s, 14]], m[Sigma[s, 15]]);
			}

			for (int i = 0; i < 8; i++)
				state.h[i] ^= v[i] ^ v[i + 8];
		}

		private static void G(ulong[] v, int a, int b, int c, int d, ulong x, ulong y)
		{
			v[a] = v[a] + v[b] + x;
			v[d] = RotateRight(v[d] ^ v[a], 32);
			v[c] = v[c] + v[d];
			v[b] = RotateRight(v[b] ^ v[c], 24);
			v[a] = v[a] + v[b] + y;
			v[d] = RotateRight(v[d] ^ v[a], 16);
			v[c] = v[c] + v[d];
			v[b] = RotateRight(v[b] ^ v[c], 63);
		}

		private static ulong RotateRight(ulong value, int bits)
		{
			return (value >> bits) | (value << (64 - bits));
		}
	}
}
