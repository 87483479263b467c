/*
 * Provides the shared streaming machinery for MD4 and MD5: four 32-bit state words, a 64-byte
 * block buffer and a running bit length. Process hands each full block to the subclass's
 * ProcessBlock and keeps any remainder buffered. GetHash pads the data, appends the length and
 * returns the state as 16 little-endian bytes. GetHash does not reset, so Reset must run before
 * new data is hashed.
 */
using Rebex.Security.Cryptography;
using System;
using System.Security.Cryptography;

namespace bbttu
{
	internal abstract class MdHashTransform : IHashTransform, IDisposable
	{
		protected uint stateA;

		protected uint stateB;

		protected uint stateC;

		protected uint stateD;

		protected uint[] words;

		protected byte[] blockBuffer;

		protected int bufferedCount;

		protected long bitCount;

		protected abstract void ProcessBlock(byte[] buffer, int offset);

		public MdHashTransform()
		{
			words = new uint[16];
			blockBuffer = new byte[64];
			Reset();
		}

		public void Reset()
		{
			// These are the initial chaining values shared by MD4 and MD5.
			stateA = 1732584193u;
			stateB = 4023233417u;
			stateC = 2562383102u;
			stateD = 271733878u;
			bufferedCount = 0;
			bitCount = 0L;
		}

		public void Process(byte[] buffer, int offset, int count)
		{
			if (count == 0)
			{
				return;
			}
			bitCount += count << 3;
			// Tops up a partly filled buffer first. If the input cannot fill it, the bytes are
			// appended and the method returns.
			if (bufferedCount > 0)
			{
				int num = blockBuffer.Length - bufferedCount;
				if (count < num)
				{
					Array.Copy(buffer, offset, blockBuffer, bufferedCount, count);
					bufferedCount += count;
					return;
				}
				Array.Copy(buffer, offset, blockBuffer, bufferedCount, num);
				offset += num;
				count -= num;
				ProcessBlock(blockBuffer, 0);
				bufferedCount = 0;
			}
			// Full blocks are compressed straight from the caller's array without copying.
			while (count >= blockBuffer.Length)
			{
				ProcessBlock(buffer, offset);
				offset += blockBuffer.Length;
				count -= blockBuffer.Length;
			}
			if (count > 0)
			{
				Array.Copy(buffer, offset, blockBuffer, 0, count);
				bufferedCount += count;
			}
		}

		public byte[] GetHash()
		{
			// Example: with 60 bytes buffered, the 128 marker byte makes 61, which is over 56, so
			// the rest is zeroed and processed and a second block carries only the length. With 55
			// buffered, the marker ends exactly at 56 and nothing needs clearing.
			blockBuffer[bufferedCount++] = 128;
			if (bufferedCount > 56)
			{
				Array.Clear(blockBuffer, bufferedCount, blockBuffer.Length - bufferedCount);
				ProcessBlock(blockBuffer, 0);
				Array.Clear(blockBuffer, 0, 56);
			}
			else if (bufferedCount < 56)
			{
				Array.Clear(blockBuffer, bufferedCount, 56 - bufferedCount);
			}
			// The bit length goes low word first into the last eight bytes.
			WriteUInt32(blockBuffer, 56, (uint)bitCount);
			WriteUInt32(blockBuffer, 60, (uint)(bitCount >> 32));
			ProcessBlock(blockBuffer, 0);
			byte[] array2 = new byte[16];
			WriteUInt32(array2, 0, stateA);
			WriteUInt32(array2, 4, stateB);
			WriteUInt32(array2, 8, stateC);
			WriteUInt32(array2, 12, stateD);
			return array2;
		}

		protected static void WriteUInt32(byte[] buffer, int offset, uint value)
		{
			buffer[offset] = (byte)value;
			buffer[offset + 1] = (byte)(value >> 8);
			buffer[offset + 2] = (byte)(value >> 16);
			buffer[offset + 3] = (byte)(value >> 24);
		}

		protected static uint ReadUInt32(byte[] buffer, int offset)
		{
			if (BitConverter.IsLittleEndian)
			{
				return BitConverter.ToUInt32(buffer, offset);
			}
			return (uint)(buffer[offset] | (buffer[offset + 1] << 8) | (buffer[offset + 2] << 16) | (buffer[offset + 3] << 24));
		}

		public static uint RotateLeft(uint value, int shift)
		{
			return (value << shift) | (value >> 32 - shift);
		}

		public int HashSize
		{
			get
			{
				return 128;
			}
		}

		public void Dispose()
		{
			Reset();
		}
	}
}
