/*
 * Compresses 64-byte blocks with the MD5 function for MdHashTransform, which supplies the
 * buffering, the padding and the initial state. The sixteen little-endian words of a block feed
 * four rounds of sixteen steps. Each step mixes one word, a per-step constant and a rotation into
 * one of the copied state words. The totals are then added back into the state.
 */
using Rebex.Security.Cryptography;

namespace bbttu
{
	internal class Md5HashTransform : MdHashTransform
	{
		protected override void ProcessBlock(byte[] buffer, int offset)
		{
			uint a = stateA;
			uint b = stateB;
			uint c = stateC;
			uint d = stateD;
			int i = 0;
			while (i < words.Length)
			{
				words[i] = ReadUInt32(buffer, offset);
				i++;
				offset += 4;
			}
			// The word index for step i is i in round 1, (1 + 5i) mod 16 in round 2, (5 + 3i) mod
			// 16 in round 3 and 7i mod 16 in round 4. For step i = 1 that gives x[1], x[6], x[8]
			// and x[7], as in the calls below.
			uint[] x = words;
			// Round 1 rotates by 7, 12, 17 and 22 in turn, and each later round repeats its own
			// cycle of four shifts.
			a = FF(a, b, c, d, x[0], 7, 3614090360u);
			d = FF(d, a, b, c, x[1], 12, 3905402710u);
			c = FF(c, d, a, b, x[2], 17, 606105819u);
			b = FF(b, c, d, a, x[3], 22, 3250441966u);
			a = FF(a, b, c, d, x[4], 7, 4118548399u);
			d = FF(d, a, b, c, x[5], 12, 1200080426u);
			c = FF(c, d, a, b, x[6], 17, 2821735955u);
			b = FF(b, c, d, a, x[7], 22, 4249261313u);
			a = FF(a, b, c, d, x[8], 7, 1770035416u);
			d = FF(d, a, b, c, x[9], 12, 2336552879u);
			c = FF(c, d, a, b, x[10], 17, 4294925233u);
			b = FF(b, c, d, a, x[11], 22, 2304563134u);
			a = FF(a, b, c, d, x[12], 7, 1804603682u);
			d = FF(d, a, b, c, x[13], 12, 4254626195u);
			c = FF(c, d, a, b, x[14], 17, 2792965006u);
			b = FF(b, c, d, a, x[15], 22, 1236535329u);
			a = GG(a, b, c, d, x[1], 5, 4129170786u);
			d = GG(d, a, b, c, x[6], 9, 3225465664u);
			c = GG(c, d, a, b, x[11], 14, 643717713u);
			b = GG(b, c, d, a, x[0], 20, 3921069994u);
			a = GG(a, b, c, d, x[5], 5, 3593408605u);
			d = GG(d, a, b, c, x[10], 9, 38016083u);
			c = GG(c, d, a, b, x[15], 14, 3634488961u);
			b = GG(b, c, d, a, x[4], 20, 3889429448u);
			a = GG(a, b, c, d, x[9], 5, 568446438u);
			d = GG(d, a, b, c, x[14], 9, 3275163606u);
			c = GG(c, d, a, b, x[3], 14, 4107603335u);
			b = GG(b, c, d, a, x[8], 20, 1163531501u);
			a = GG(a, b, c, d, x[13], 5, 2850285829u);
			d = GG(d, a, b, c, x[2], 9, 4243563512u);
			c = GG(c, d, a, b, x[7], 14, 1735328473u);
			b = GG(b, c, d, a, x[12], 20, 2368359562u);
			a = HH(a, b, c, d, x[5], 4, 4294588738u);
			d = HH(d, a, b, c, x[8], 11, 2272392833u);
			c = HH(c, d, a, b, x[11], 16, 1839030562u);
			b = HH(b, c, d, a, x[14], 23, 4259657740u);
			a = HH(a, b, c, d, x[1], 4, 2763975236u);
			d = HH(d, a, b, c, x[4], 11, 1272893353u);
			c = HH(c, d, a, b, x[7], 16, 4139469664u);
			b = HH(b, c, d, a, x[10], 23, 3200236656u);
			a = HH(a, b, c, d, x[13], 4, 681279174u);
			d = HH(d, a, b, c, x[0], 11, 3936430074u);
			c = HH(c, d, a, b, x[3], 16, 3572445317u);
			b = HH(b, c, d, a, x[6], 23, 76029189u);
			a = HH(a, b, c, d, x[9], 4, 3654602809u);
			d = HH(d, a, b, c, x[12], 11, 3873151461u);
			c = HH(c, d, a, b, x[15], 16, 530742520u);
			b = HH(b, c, d, a, x[2], 23, 3299628645u);
			a = II(a, b, c, d, x[0], 6, 4096336452u);
			d = II(d, a, b, c, x[7], 10, 1126891415u);
			c = II(c, d, a, b, x[14], 15, 2878612391u);
			b = II(b, c, d, a, x[5], 21, 4237533241u);
			a = II(a, b, c, d, x[12], 6, 1700485571u);
			d = II(d, a, b, c, x[3], 10, 2399980690u);
			c = II(c, d, a, b, x[10], 15, 4293915773u);
			b = II(b, c, d, a, x[1], 21, 2240044497u);
			a = II(a, b, c, d, x[8], 6, 1873313359u);
			d = II(d, a, b, c, x[15], 10, 4264355552u);
			c = II(c, d, a, b, x[6], 15, 2734768916u);
			b = II(b, c, d, a, x[13], 21, 1309151649u);
			a = II(a, b, c, d, x[4], 6, 4149444226u);
			d = II(d, a, b, c, x[11], 10, 3174756917u);
			c = II(c, d, a, b, x[2], 15, 718787259u);
			b = II(b, c, d, a, x[9], 21, 3951481745u);
			// Feed-forward: the block's result is added to the running state rather than replacing
			// it.
			stateA += a;
			stateB += b;
			stateC += c;
			stateD += d;
		}

		/// <summary>
		/// Unlike the MD4 steps, each step adds b after rotating, so every step result depends on
		/// the neighbouring state word. FF picks each bit from c or d according to the bits of b.
		/// </summary>
		private static uint FF(uint a, uint b, uint c, uint d, uint x, int s, uint t)
		{
			return b + MdHashTransform.RotateLeft(a + ((b & c) | (~b & d)) + x + t, s);
		}

		/// <summary>
		/// GG picks each bit from b or c according to the bits of d.
		/// </summary>
		private static uint GG(uint a, uint b, uint c, uint d, uint x, int s, uint t)
		{
			return b + MdHashTransform.RotateLeft(a + ((b & d) | (c & ~d)) + x + t, s);
		}

		/// <summary>
		/// HH is the per-bit parity of b, c and d.
		/// </summary>
		private static uint HH(uint a, uint b, uint c, uint d, uint x, int s, uint t)
		{
			return b + MdHashTransform.RotateLeft(a + (b ^ c ^ d) + x + t, s);
		}

		/// <summary>
		/// II computes c XOR (b OR NOT d).
		/// </summary>
		private static uint II(uint a, uint b, uint c, uint d, uint x, int s, uint t)
		{
			return b + MdHashTransform.RotateLeft(a + (c ^ (b | ~d)) + x + t, s);
		}
	}
}
