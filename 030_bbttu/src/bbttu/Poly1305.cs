/*
 * Computes a 16-byte Poly1305-style tag: a 32-byte key yields the multiplier r (r0, r1) and the
 * final addend s (s0, s1). Input is cut into 16-byte blocks. Each block is added to the three-word
 * accumulator h0..h2, multiplied by r and reduced modulo 2^130 − 5 in ProcessBlock. ProcessData
 * holds any partial block in buffer between calls. FinalizeTag pads and absorbs that remainder,
 * reduces h, adds s, and caches the result in tag, so a finalized instance returns the same tag
 * until SetKey runs again.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace bbttu
{
	// bbttu.Poly1305
	internal class Poly1305 : Poly1305Base
	{
		/// <summary>
		/// Overlays two 64-bit words with their 16 bytes, so the tag can be copied out byte by byte
		/// or as one 16-byte block.
		/// </summary>
		[StructLayout(LayoutKind.Explicit, Pack = 1, Size = 16)]
		private struct TagBlock
		{
			[FieldOffset(0)]
			public ulong Low;

			[FieldOffset(8)]
			public ulong High;

			[FieldOffset(0)]
			public byte Byte0;

			[FieldOffset(1)]
			public byte Byte1;

			[FieldOffset(2)]
			public byte Byte2;

			[FieldOffset(3)]
			public byte Byte3;

			[FieldOffset(4)]
			public byte Byte4;

			[FieldOffset(5)]
			public byte Byte5;

			[FieldOffset(6)]
			public byte Byte6;

			[FieldOffset(7)]
			public byte Byte7;

			[FieldOffset(8)]
			public byte Byte8;

			[FieldOffset(9)]
			public byte Byte9;

			[FieldOffset(10)]
			public byte Byte10;

			[FieldOffset(11)]
			public byte Byte11;

			[FieldOffset(12)]
			public byte Byte12;

			[FieldOffset(13)]
			public byte Byte13;

			[FieldOffset(14)]
			public byte Byte14;

			[FieldOffset(15)]
			public byte Byte15;

			public TagBlock(ulong low8Bytes, ulong high8Bytes)
			{
				this = default(TagBlock);
				Low = low8Bytes;
				High = high8Bytes;
			}

			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			[SecuritySafeCritical]
			public void WriteTo(jaimz<byte> p0)
			{
				// The output is each word written least-significant byte first. On little-endian
				// hosts the in-memory layout already has this order, so the whole struct is
				// marshalled through the pinned pointer. Otherwise the bytes within each 8-byte
				// half are reversed explicitly.
				if (BitConverter.IsLittleEndian)
				{
					qarxj pinned = (qarxj)p0;
					try
					{
						Marshal.StructureToPtr(this, pinned.eyfuw(), false);
					}
					finally
					{
						// Runs abyyz in finally, so it happens even if marshalling throws.
						pinned.abyyz();
					}
				}
				else
				{
					p0[0] = Byte7;
					p0[1] = Byte6;
					p0[2] = Byte5;
					p0[3] = Byte4;
					p0[4] = Byte3;
					p0[5] = Byte2;
					p0[6] = Byte1;
					p0[7] = Byte0;
					p0[8] = Byte15;
					p0[9] = Byte14;
					p0[10] = Byte13;
					p0[11] = Byte12;
					p0[12] = Byte11;
					p0[13] = Byte10;
					p0[14] = Byte9;
					p0[15] = Byte8;
				}
			}
		}

		private const uint LowWordMask = 4294967295u;

		private const int WordBits = 32;

		/// <summary>
		/// The low two bits of the third accumulator word are bits 128 and 129 of the 130-bit
		/// value.
		/// </summary>
		private const ulong TopBitsMask = 3uL;

		private const ulong ClearTopBitsMask = ulong.MaxValue - TopBitsMask;

		public const int ulpbi = 3;

		/// <summary>
		/// r0/r1 are key words 0 and 1 after masking. s0/s1 are words 2 and 3, added only at
		/// finalization.
		/// </summary>
		private ulong r0;

		private ulong r1;

		private ulong s0;

		private ulong s1;

		/// <summary>
		/// Accumulator, least significant word first. h2 holds only the few bits above bit 128.
		/// </summary>
		private ulong h0;

		private ulong h1;

		private ulong h2;

		private byte[] buffer;

		private int bufferLength;

		private bool finalized;

		private TagBlock tag;

		private struct DoubleWord
		{
			public ulong Low;

			public ulong High;
		}

		private struct Difference
		{
			public ulong Value;

			public ulong Borrow;
		}

		private struct Sum
		{
			public ulong Value;

			public ulong Carry;
		}

		private struct KeyReader
		{
			private jaimz<byte> data;

			private int bitLength;

			private int offset;

			public ulong this[int index]
			{
				get
				{
					// Assembles 8 bytes at offset + index*8 as a little-endian ulong. For example,
					// index 2 reads key bytes 16..23, with byte 16 as the lowest byte.
					byte[] bytes = data.lnuqj;
					int num = offset + index * 8;
					uint num2 = (uint)(bytes[num++] | (bytes[num++] << 8) | (bytes[num++] << 16) | (bytes[num++] << 24));
					return ((ulong)(uint)(bytes[num++] | (bytes[num++] << 8) | (bytes[num++] << 16) | (bytes[num] << 24)) << WordBits) | num2;
				}
			}

			public int BitLength => bitLength;

			public KeyReader(jaimz<byte> srcData)
			{
				this = default(KeyReader);
				data = srcData;
				bitLength = srcData.tbbfx << 3;
				offset = srcData.mlcbp;
			}
		}

		public Poly1305(jaimz<byte> key)
		{
			SetKey(key);
		}

		public override bool ipxch => finalized;

		public override void Initialize()
		{
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public override byte[] GetHash()
		{
			byte[] array = new byte[16];
			prdtw((jaimz<byte>)array);
			return array;
		}

		public override void Reset()
		{
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		protected override void bjtix(jaimz<byte> p0)
		{
			SetKey(p0);
		}

		protected override void umxex(ulong p0, ulong p1)
		{
			ProcessBlock(p0, p1, p2: true);
		}

		protected override void iqrfl(byte[] p0, int p1, int p2, bool p3)
		{
			ProcessData(p0, p1, p2, p3);
		}

		private void ProcessData(byte[] p0, int p1, int p2, bool p3)
		{
			jaimz<byte> data = qtshy.srmpd(p0, p1, p2);
			// A call that leaves the buffer short of 16 bytes and is not final only appends to
			// buffer and returns.
			bool fillsBlock = data.tbbfx + bufferLength >= 16;
			if (!(fillsBlock || p3))
			{
				data.prgdw(qtshy.srmpd(buffer, bufferLength, data.tbbfx));
				bufferLength += data.tbbfx;
				return;
			}
			// Completes the pending partial block with the first 16 − bufferLength new bytes. For
			// example, with 5 bytes buffered, 11 bytes are taken and then data is advanced by 11.
			if (fillsBlock && bufferLength > 0)
			{
				int count = 16 - bufferLength;
				jaimz<byte> head = data.ovner(0, count);
				head.prgdw(qtshy.srmpd(buffer, bufferLength, count));
				data = data.lblgx(count);
				ProcessBlocks(qtshy.srmpd(buffer, 0, 16), p1: true);
				ClearBuffer();
				bufferLength = 0;
			}
			// Whole 16-byte blocks are hashed straight from the input. Only the tail of fewer than
			// 16 bytes (length & 15) is buffered.
			int remainder = data.tbbfx & 0xF;
			if (data.tbbfx >= 16)
			{
				ProcessBlocks(data.ovner(0, data.tbbfx - remainder), p1: true);
			}
			if (remainder <= 0)
			{
				return;
			}
			jaimz<byte> tail = data.ovner(data.tbbfx - remainder, remainder);
			tail.prgdw(qtshy.srmpd(buffer, bufferLength, remainder));
			// On a final call the tail is zero-padded to 16 bytes and hashed as a full block,
			// including the 2^128 bit. The buffer is then cleared so later padding starts from
			// zeros.
			if (p3)
			{
				ProcessBlocks(qtshy.srmpd(buffer, 0, 16), p1: true);
				ClearBuffer();
				bufferLength = 0;
				return;
			}
			bufferLength += remainder;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		protected override void HashCore(byte[] array, int ibStart, int cbSize)
		{
			cpvbk.sssok(array, "array", ibStart, "ibStart", cbSize, "cbSize");
			iqrfl(array, ibStart, cbSize, p3: false);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		protected override byte[] HashFinal()
		{
			return GetHash();
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		protected override void gjswq(jaimz<byte> p0)
		{
			FinalizeTag(p0);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && buffer != null)
			{
				ClearBuffer();
				qlpdc<byte>.qegsd.zkwcs(buffer, false);
			}
			base.Dispose(disposing);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void ClearBuffer()
		{
			Array.Clear(buffer, 0, buffer.Length);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void SetKey(jaimz<byte> p0)
		{
			// Only a 32-byte key is accepted. Any other length throws before any state changes.
			switch (p0.tbbfx)
			{
			default:
			{
				throw new ArgumentException(jitzo, "key");
			}
			case 32:
			{
				finalized = false;
				KeyReader reader = new KeyReader(p0);
				r0 = reader[0] & ijqdn;
				r1 = reader[1] & ulyfr;
				s0 = reader[2];
				s1 = reader[3];
				h0 = 0uL;
				h1 = 0uL;
				h2 = 0uL;
				bufferLength = 0;
				if (buffer == null)
				{
					buffer = qlpdc<byte>.qegsd.zpvfs(InputBlockSize);
				}
				// Zeroing here, and after every absorbed buffer, is what makes the padding in
				// FinalizeTag and ProcessData zero bytes.
				ClearBuffer();
				break;
			}
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void ProcessBlocks(jaimz<byte> p0, bool p1)
		{
			mxsyh words = PooledArrays.xwqth(p0.lnuqj, p0.mlcbp, p0.ozxfu, true);
			try
			{
				ulong[] values = words.rmmbz;
				// i counts 8-byte words. Each pass consumes two, so a 32-byte slice gives two
				// ProcessBlock calls.
				int i = p0.tbbfx >> 3;
				int num = 0;
				// When xjiqb is false, the word array is indexed from the slice's own start (mlcbp
				// / 8) instead of from 0.
				if (!words.xjiqb)
				{
					num = p0.mlcbp >> 3;
				}
				while (i > 0)
				{
					ulong low = values[num++];
					ulong high = values[num++];
					ProcessBlock(low, high, p1);
					i -= 2;
				}
			}
			finally
			{
				// krobj runs in finally, so it happens even if processing throws.
				words.krobj();
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void ProcessBlock(ulong p0, ulong p1, bool p2)
		{
			ulong acc2 = h2;
			AddWithCarry(h0, p0, 0uL, out Sum sum0);
			AddWithCarry(h1, p1, sum0.Carry, out Sum sum1);
			ulong acc0 = sum0.Value;
			ulong acc1 = sum1.Value;
			// p2 adds 2^128, the bit just above a full 16-byte block. Final partial blocks pass
			// false because their padding byte 1 already marks the end.
			acc2 = ((!p2) ? (acc2 + sum1.Carry) : (acc2 + sum1.Carry + 1));
			Multiply(acc0, r0, out DoubleWord d0r0);
			Multiply(acc1, r0, out DoubleWord d1r0);
			Multiply(acc2, r0, out DoubleWord d2r0);
			Multiply(acc0, r1, out DoubleWord d0r1);
			Multiply(acc1, r1, out DoubleWord d1r1);
			Multiply(acc2, r1, out DoubleWord d2r1);
			// Products are summed by 64-bit column: word k of h·r gathers acc_i·r_j with i + j =
			// k. Only the low word of d2r1 is kept, because acc2 stays small.
			Add128(ref d1r0, ref d0r1, out DoubleWord mid1);
			Add128(ref d2r0, ref d1r1, out DoubleWord mid2);
			ulong low = d0r0.Low;
			AddWithCarry(mid1.Low, d0r0.High, 0uL, out Sum t1);
			AddWithCarry(mid2.Low, mid1.High, t1.Carry, out Sum t2);
			AddWithCarry(d2r1.Low, mid2.High, t2.Carry, out Sum t3);
			// Splits the product at bit 130. The bits above it form c·4 in high, with the low two
			// bits cleared. Because 2^130 ≡ 5, the code adds c·4 and then c (high after
			// ShiftRight2) to the low 130 bits, which adds 5c in total.
			ulong num3 = t2.Value & 3;
			DoubleWord high = default(DoubleWord);
			high.Low = t2.Value & ClearTopBitsMask;
			high.High = t3.Value;
			AddWithCarry(low, high.Low, 0uL, out Sum r0Sum);
			AddWithCarry(t1.Value, high.High, r0Sum.Carry, out Sum r1Sum);
			num3 += r1Sum.Carry;
			ShiftRight2(ref high);
			AddWithCarry(r0Sum.Value, high.Low, 0uL, out r0Sum);
			AddWithCarry(r1Sum.Value, high.High, r0Sum.Carry, out r1Sum);
			num3 += r1Sum.Carry;
			h0 = r0Sum.Value;
			h1 = r1Sum.Value;
			h2 = num3;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void FinalizeTag(jaimz<byte> p0)
		{
			if (!finalized)
			{
				// The remaining bytes are followed by a single 1 byte, and the rest of the cleared
				// buffer stays zero. The block is hashed without the 2^128 bit.
				if (bufferLength > 0)
				{
					buffer[bufferLength] = 1;
					ProcessBlocks((jaimz<byte>)buffer, p1: false);
				}
				// Subtracts the three-word constant (ykzyb:roalx with 3 on top). The difference is
				// kept only when the top word does not borrow, so h ends below that constant.
				Difference diff0 = SubtractWithBorrow(h0, roalx, 0uL);
				Difference diff1 = SubtractWithBorrow(h1, ykzyb, diff0.Borrow);
				if (SubtractWithBorrow(h2, 3uL, diff1.Borrow).Borrow == 0)
				{
					h0 = diff0.Value;
					h1 = diff1.Value;
				}
				// Adds s modulo 2^128. The carry out of sum1 is dropped, and h2 is ignored.
				AddWithCarry(h0, s0, 0uL, out Sum sum0);
				AddWithCarry(h1, s1, sum0.Carry, out Sum sum1);
				tag = new TagBlock(sum0.Value, sum1.Value);
				finalized = true;
			}
			// Runs on every call, so repeated finalization rewrites the same cached tag.
			tag.WriteTo(p0);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static void AddWithCarry(ulong p0, ulong p1, ulong p2, out Sum p3)
		{
			p3.Value = p0 + p1 + p2;
			// The carry is the top bit of the majority of p0, p1 and the inverted sum. For
			// example, ulong.MaxValue + 1 + 0 gives Value 0 and Carry 1. This is valid only for p2
			// of 0 or 1.
			p3.Carry = (p0 & p1 | ((p0 | p1) & ~p3.Value)) >> 63;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static Difference SubtractWithBorrow(ulong p0, ulong p1, ulong p2)
		{
			Difference result = default(Difference);
			ulong num = p0 - p1 - p2;
			result.Value = num;
			// The borrow comes from the top bit. For example, 0 − 1 − 0 gives Value ulong.MaxValue
			// and Borrow 1.
			result.Borrow = ((~p0 & p1) | (~(p0 ^ p1) & result.Value)) >> 63;
			return result;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static void Add128(ref DoubleWord p0, ref DoubleWord p1, out DoubleWord p2)
		{
			ulong low = p0.Low;
			ulong low2 = p1.Low;
			AddWithCarry(low, low2, 0uL, out Sum lowSum);
			AddWithCarry(p0.High, p1.High, lowSum.Carry, out Sum highSum);
			p2.Low = lowSum.Value;
			p2.High = highSum.Value;
		}

		private static void Multiply(ulong p0, ulong p1, out DoubleWord p2)
		{
			// Builds the full 64×64→128-bit product from 32-bit halves. Low wraps modulo 2^64.
			// High collects the upper halves of the cross terms plus the carry out of the middle
			// 32-bit column.
			ulong num = p0 & 0xFFFFFFFFu;
			ulong num2 = p0 >> 32;
			ulong num3 = p1 & 0xFFFFFFFFu;
			ulong num4 = p1 >> 32;
			ulong num5 = num * num3;
			p2.Low = num5 + (num2 * num3 << 32) + (num * num4 << 32);
			p2.High = num2 * num4 + ((num5 >> 32) + (num2 * num3 & 0xFFFFFFFFu) + (num * num4 & 0xFFFFFFFFu) >> 32 & 0xFFFFFFFFu) + (num2 * num3 >> 32) + (num * num4 >> 32);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void ShiftRight2(ref DoubleWord p0)
		{
			// The two low bits of High move into the top of Low. For example, High 1 and Low 0
			// become High 0 and Low 2^62.
			ulong low = (p0.Low >> 2) | ((p0.High & 3) << 62);
			ulong high = p0.High;
			p0.High = high >> 2;
			p0.Low = low;
		}
	}
}
