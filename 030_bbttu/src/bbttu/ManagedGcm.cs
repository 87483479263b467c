using System;
using System.Security.Cryptography;

namespace bbttu
{
	/// <summary>
	/// AES in Galois/Counter mode, written on .NET's AES (ECB for the counter blocks) and GHASH.
	/// The IV (<see cref="znvqj"/>) and additional data (<see cref="baolj"/>) are set before the
	/// data; whole blocks go through TransformBlock and the rest through TransformFinalBlock,
	/// which computes the tag (and, when decrypting, checks it against the one set by <see cref="npjku"/>).
	/// </summary>
	internal abstract class ualbq : ICryptoTransform
	{
		/// <summary>Direction of the transform.</summary>
		internal enum ggjmt
		{
			/// <summary>Encrypts.</summary>
			bmrpt,
			/// <summary>Decrypts.</summary>
			ryxyl,
		}

		private const int BlockSize = 16;

		private readonly ggjmt direction;
		private readonly SymmetricAlgorithm aes;
		private readonly ICryptoTransform cipher;
		private readonly ulong hashKeyHigh;
		private readonly ulong hashKeyLow;

		private byte[] iv;
		private byte[] authenticatedData;
		private byte[] expectedTag;
		private readonly byte[] tag = new byte[BlockSize];

		private bool started;
		private readonly byte[] firstCounter = new byte[BlockSize];
		private readonly byte[] counter = new byte[BlockSize];
		private readonly byte[] keyStream = new byte[BlockSize];
		private ulong hashHigh;
		private ulong hashLow;
		private long authenticatedLength;
		private long dataLength;

		protected ualbq(byte[] key, ggjmt direction)
		{
			if (key == null)
				throw new ArgumentNullException("key");
			this.direction = direction;
			this.aes = Aes.Create();
			this.aes.Mode = CipherMode.ECB;
			this.aes.Padding = PaddingMode.None;
			this.aes.Key = key;
			this.cipher = this.aes.CreateEncryptor();

			byte[] h = new byte[BlockSize];
			this.cipher.TransformBlock(h, 0, BlockSize, h, 0);
			this.hashKeyHigh = ReadUInt64(h, 0);
			this.hashKeyLow = ReadUInt64(h, 8);
		}

		public int InputBlockSize
		{
			get { return BlockSize; }
		}

		public int OutputBlockSize
		{
			get { return BlockSize; }
		}

		public bool CanTransformMultipleBlocks
		{
			get { return true; }
		}

		public bool CanReuseTransform
		{
			get { return true; }
		}

		/// <summary>Sets the IV of the next message.</summary>
		public void znvqj(byte[] rgbIV)
		{
			if (rgbIV == null)
				throw new ArgumentNullException("rgbIV");
			this.iv = rgbIV;
		}

		/// <summary>Sets the additional authenticated data of the next message.</summary>
		public void baolj(byte[] data)
		{
			this.authenticatedData = data;
		}

		/// <summary>Sets the tag the decrypted message must have (1 to 16 bytes).</summary>
		public void npjku(byte[] buffer, int offset, int count)
		{
			cpvbk.arlrq(buffer, offset, count);
			if (count < 1 || count > BlockSize)
				throw new ArgumentException("Unexpected size of the authentication tag.", "buffer");
			this.expectedTag = sjeli.ymtmv(buffer, offset, count);
		}

		/// <summary>Transforms the last part of the message into the output and finishes it.</summary>
		public int ybynr(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			if (outputBuffer == null)
				throw new ArgumentNullException("outputBuffer");
			Begin();
			Process(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
			Finish();
			return inputCount;
		}

		/// <summary>Copies the tag of the last finished message to the view.</summary>
		protected void gsxfy(jaimz<byte> target)
		{
			qtshy.srmpd<byte>(this.tag, 0, Math.Min(target.tbbfx, BlockSize)).prgdw(target);
		}

		public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			cpvbk.arlrq(inputBuffer, inputOffset, inputCount);
			if (inputCount % BlockSize != 0)
				throw new ArgumentException("Input is not a whole number of blocks.", "inputCount");
			Begin();
			Process(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
			return inputCount;
		}

		public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
		{
			cpvbk.arlrq(inputBuffer, inputOffset, inputCount);
			byte[] output = new byte[inputCount];
			ybynr(inputBuffer, inputOffset, inputCount, output, 0);
			return output;
		}

		private void Begin()
		{
			if (this.started)
				return;
			if (this.iv == null || this.iv.Length == 0)
				throw new CryptographicException("IV is not set.");

			this.hashHigh = 0;
			this.hashLow = 0;
			if (this.iv.Length == 12)
			{
				Buffer.BlockCopy(this.iv, 0, this.firstCounter, 0, 12);
				this.firstCounter[12] = 0;
				this.firstCounter[13] = 0;
				this.firstCounter[14] = 0;
				this.firstCounter[15] = 1;
			}
			else
			{
				HashData(this.iv, 0, this.iv.Length);
				HashLengths(0, (long)this.iv.Length * 8);
				WriteUInt64(this.firstCounter, 0, this.hashHigh);
				WriteUInt64(this.firstCounter, 8, this.hashLow);
				this.hashHigh = 0;
				this.hashLow = 0;
			}
			Buffer.BlockCopy(this.firstCounter, 0, this.counter, 0, BlockSize);

			byte[] data = this.authenticatedData ?? new byte[0];
			HashData(data, 0, data.Length);
			this.authenticatedLength = data.Length;
			this.dataLength = 0;
			this.started = true;
		}

		private void Process(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
		{
			for (int done = 0; done < count; done += BlockSize)
			{
				int length = Math.Min(BlockSize, count - done);
				if (this.direction == ggjmt.ryxyl)
					HashData(input, inputOffset + done, length);

				IncrementCounter();
				this.cipher.TransformBlock(this.counter, 0, BlockSize, this.keyStream, 0);
				for (int i = 0; i < length; i++)
					output[outputOffset + done + i] = (byte)(input[inputOffset + done + i] ^ this.keyStream[i]);

				if (this.direction == ggjmt.bmrpt)
					HashData(output, outputOffset + done, length);
			}
			this.dataLength += count;
		}

		private void Finish()
		{
			HashLengths(this.authenticatedLength * 8, this.dataLength * 8);
			this.cipher.TransformBlock(this.firstCounter, 0, BlockSize, this.tag, 0);
			for (int i = 0; i < 8; i++)
			{
				this.tag[i] ^= (byte)(this.hashHigh >> (56 - 8 * i));
				this.tag[8 + i] ^= (byte)(this.hashLow >> (56 - 8 * i));
			}
			this.started = false;

			if (this.direction == ggjmt.ryxyl && this.expectedTag != null)
			{
				int difference = 0;
				for (int i = 0; i < this.expectedTag.Length; i++)
					difference |= this.expectedTag[i] ^ this.tag[i];
				if (difference != 0)
					throw new CryptographicException("The authentication tag does not match.");
			}
		}

		private void IncrementCounter()
		{
			for (int i = BlockSize - 1; i >= 12; i--)
			{
				if (++this.counter[i] != 0)
					break;
			}
		}

		/// <summary>GHASH over the data, zero-padded to whole blocks.</summary>
		private void HashData(byte[] data, int offset, int count)
		{
			byte[] block = new byte[BlockSize];
			for (int done = 0; done < count; done += BlockSize)
			{
				int length = Math.Min(BlockSize, count - done);
				Array.Clear(block, 0, BlockSize);
				Buffer.BlockCopy(data, offset + done, block, 0, length);
				HashBlock(ReadUInt64(block, 0), ReadUInt64(block, 8));
			}
		}

		private void HashLengths(long first, long second)
		{
			HashBlock((ulong)first, (ulong)second);
		}

		/// <summary>Y = (Y xor X) * H in GF(2^128).</summary>
		private void HashBlock(ulong high, ulong low)
		{
			ulong x0 = this.hashHigh ^ high;
			ulong x1 = this.hashLow ^ low;
			ulong z0 = 0, z1 = 0;
			ulong v0 = this.hashKeyHigh, v1 = this.hashKeyLow;
			for (int i = 0; i < 128; i++)
			{
				ulong bit = i < 64 ? (x0 >> (63 - i)) & 1 : (x1 >> (127 - i)) & 1;
				if (bit != 0)
				{
					z0 ^= v0;
					z1 ^= v1;
				}
				bool carry = (v1 & 1) != 0;
				v1 = (v1 >> 1) | (v0 << 63);
				v0 >>= 1;
				if (carry)
					v0 ^= 0xE100000000000000UL;
			}
			this.hashHigh = z0;
			this.hashLow = z1;
		}

		private static ulong ReadUInt64(byte[] data, int offset)
		{
			ulong value = 0;
			for (int i = 0; i < 8; i++)
				value = (value << 8) | data[offset + i];
			return value;
		}

		private static void WriteUInt64(byte[] data, int offset, ulong value)
		{
			for (int i = 0; i < 8; i++)
				data[offset + i] = (byte)(value >> (56 - 8 * i));
		}

		public void Dispose()
		{
			this.cipher.Dispose();
			this.aes.Clear();
			Array.Clear(this.tag, 0, BlockSize);
		}
	}
}
