/*
 * Compresses 64-byte blocks with the MD4 function and plugs into the buffering and padding of
 * MdHashTransform, which calls ProcessBlock once for each full block. Each call loads sixteen
 * little-endian words and runs three rounds of sixteen steps on copies of the four state words. It
 * then adds the results back into the state.
 */
using Rebex.Security.Cryptography;

namespace bbttu
{
	internal class Md4HashTransform : MdHashTransform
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
			// Each round cycles the target through a, d, c and b. Round 2 takes words in column
			// order 0, 4, 8, 12, 1, and so on, and round 3 takes them in the order 0, 8, 4, 12, 2,
			// 10, and so on.
			uint[] x = words;
			a = Round1(a, b, c, d, x[0], 3);
			d = Round1(d, a, b, c, x[1], 7);
			c = Round1(c, d, a, b, x[2], 11);
			b = Round1(b, c, d, a, x[3], 19);
			a = Round1(a, b, c, d, x[4], 3);
			d = Round1(d, a, b, c, x[5], 7);
			c = Round1(c, d, a, b, x[6], 11);
			b = Round1(b, c, d, a, x[7], 19);
			a = Round1(a, b, c, d, x[8], 3);
			d = Round1(d, a, b, c, x[9], 7);
			c = Round1(c, d, a, b, x[10], 11);
			b = Round1(b, c, d, a, x[11], 19);
			a = Round1(a, b, c, d, x[12], 3);
			d = Round1(d, a, b, c, x[13], 7);
			c = Round1(c, d, a, b, x[14], 11);
			b = Round1(b, c, d, a, x[15], 19);
			a = Round2(a, b, c, d, x[0], 3);
			d = Round2(d, a, b, c, x[4], 5);
			c = Round2(c, d, a, b, x[8], 9);
			b = Round2(b, c, d, a, x[12], 13);
			a = Round2(a, b, c, d, x[1], 3);
			d = Round2(d, a, b, c, x[5], 5);
			c = Round2(c, d, a, b, x[9], 9);
			b = Round2(b, c, d, a, x[13], 13);
			a = Round2(a, b, c, d, x[2], 3);
			d = Round2(d, a, b, c, x[6], 5);
			c = Round2(c, d, a, b, x[10], 9);
			b = Round2(b, c, d, a, x[14], 13);
			a = Round2(a, b, c, d, x[3], 3);
			d = Round2(d, a, b, c, x[7], 5);
			c = Round2(c, d, a, b, x[11], 9);
			b = Round2(b, c, d, a, x[15], 13);
			a = Round3(a, b, c, d, x[0], 3);
			d = Round3(d, a, b, c, x[8], 9);
			c = Round3(c, d, a, b, x[4], 11);
			b = Round3(b, c, d, a, x[12], 15);
			a = Round3(a, b, c, d, x[2], 3);
			d = Round3(d, a, b, c, x[10], 9);
			c = Round3(c, d, a, b, x[6], 11);
			b = Round3(b, c, d, a, x[14], 15);
			a = Round3(a, b, c, d, x[1], 3);
			d = Round3(d, a, b, c, x[9], 9);
			c = Round3(c, d, a, b, x[5], 11);
			b = Round3(b, c, d, a, x[13], 15);
			a = Round3(a, b, c, d, x[3], 3);
			d = Round3(d, a, b, c, x[11], 9);
			c = Round3(c, d, a, b, x[7], 11);
			b = Round3(b, c, d, a, x[15], 15);
			// Adding rather than assigning keeps the previous chaining value in the result.
			stateA += a;
			stateB += b;
			stateC += c;
			stateD += d;
		}

		/// <summary>
		/// Selection function: where a bit of b is set, the bit comes from c, and where it is
		/// clear, from d. No constant is added in round 1.
		/// </summary>
		private static uint Round1(uint a, uint b, uint c, uint d, uint x, int s)
		{
			return MdHashTransform.RotateLeft(a + ((b & c) | (~b & d)) + x, s);
		}

		/// <summary>
		/// Takes the per-bit majority of b, c and d, plus the round 2 constant.
		/// </summary>
		private static uint Round2(uint a, uint b, uint c, uint d, uint x, int s)
		{
			return MdHashTransform.RotateLeft(a + ((b & c) | (b & d) | (c & d)) + x + 1518500249u, s);
		}

		/// <summary>
		/// Takes the per-bit parity of b, c and d, plus the round 3 constant.
		/// </summary>
		private static uint Round3(uint a, uint b, uint c, uint d, uint x, int s)
		{
			return MdHashTransform.RotateLeft(a + (b ^ c ^ d) + x + 1859775393u, s);
		}
	}
}
