/*
 * Encrypts or decrypts byte buffers by XORing them with a keystream built from a sixteen-word
 * state using the ChaCha quarter-round pattern over twenty rounds. The constructor loads four
 * base-class constants, the key words, a block counter and the nonce words into the state fields;
 * qcvra later replaces only the counter and nonce. tlblo, dwrek and eubry all feed Process, which
 * turns the state into one 64-byte keystream block per pass and advances the counter each time.
 * udmtj runs Process in a key-only mode and writes the first eight output words to native memory,
 * and kwtzp zeroes all state on dispose.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace bbttu
{
	internal class ybmab : vklcd
	{
		public ybmab(byte[] key, byte[] nonce, int counter)
		{
			// vklcd.wrbwf receives the key and nonce before Initialize reads them; WordReader
			// needs at least 32 key bytes and 12 nonce bytes, or an index exception follows.
			vklcd.wrbwf(key, nonce);
			this.Initialize(key, nonce, counter, true);
		}

		public virtual bool aqjim
		{
			get
			{
				return true;
			}
		}

		public virtual bool viegf
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Only accepts whole multiples of 64 bytes, so no call ends in a partial block and a
		/// stream split across calls stays aligned to counter values.
		/// </summary>
		public int dwrek(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			if (inputCount % 64 > 0)
			{
				throw new ArgumentException("inputCount must be divisible by " + dvqos.ToString());
			}
			return this.tlblo(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
		}

		/// <summary>
		/// Allocates a fresh output array of exactly inputCount bytes; unlike dwrek it does not
		/// require a multiple of 64.
		/// </summary>
		public byte[] eubry(byte[] inputBuffer, int inputOffset, int inputCount)
		{
			byte[] array = new byte[inputCount];
			this.tlblo(inputBuffer, inputOffset, inputCount, array, 0);
			return array;
		}

		/// <summary>
		/// Passes the arguments to vklcd.qgolg before any state changes, then reports the whole
		/// input as processed.
		/// </summary>
		public override int tlblo(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			vklcd.qgolg(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
			this.Process(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset, false);
			return inputCount;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void Process(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset, bool storeKeyBlock)
		{
			// Splits the count into whole 32-bit words plus 0 to 3 tail bytes. For example, 70
			// bytes give tailBytes 2, wordBytes 68 and wordCount 17.
			int tailBytes = inputCount & 3;
			int wordBytes = inputCount - tailBytes;
			// A null input means key-block mode, and 16 forces exactly one full block.
			int wordCount = (input == null) ? 16 : (inputCount - tailBytes >> 2);
			// Empty input returns before any block is made, so the counter is not advanced.
			if (wordCount == 0 && tailBytes == 0)
			{
				return;
			}
			int tailInputOffset = inputOffset + wordBytes;
			int tailOutputOffset = outputOffset + wordBytes;
			efpks inputHandle = PooledArrays.aydyf(input, inputOffset, wordBytes, true);
			efpks outputHandle = PooledArrays.aydyf(output, outputOffset, wordBytes, false);
			try
			{
				uint[] inWords = inputHandle.hgciv;
				uint[] outWords = outputHandle.hgciv;
				// When the handle's xpros flag is set, its word array starts at the requested
				// offset, so indexing begins at 0. Otherwise the caller's position is reached by
				// dividing the byte offset by four.
				int inIndex = inputHandle.xpros ? 0 : (inputOffset >> 2);
				int outIndex = outputHandle.xpros ? 0 : (outputOffset >> 2);
				// The tail runs in the same pass as the last partial block, so the loop ends when
				// both counts reach zero. With 70 bytes, pass one XORs 16 words and pass two XORs
				// 1 word; pass two then uses x1 for the 2 tail bytes.
				while (wordCount > 0 || tailBytes > 0)
				{
					uint x0 = this.state0;
					uint x1 = this.state1;
					uint x2 = this.state2;
					uint x3 = this.state3;
					uint x4 = this.state4;
					uint x5 = this.state5;
					uint x6 = this.state6;
					uint x7 = this.state7;
					uint x8 = this.state8;
					uint x9 = this.state9;
					uint x10 = this.state10;
					uint x11 = this.state11;
					uint x12 = this.state12;
					uint x13 = this.state13;
					uint x14 = this.state14;
					uint x15 = this.state15;
					// Each iteration is four column quarter-rounds followed by four diagonal
					// quarter-rounds, so ten iterations give twenty rounds.
					for (int i = 0; i < 10; i++)
					{
						x0 += x4;
						x12 ^= x0;
						x12 = (x12 << 16 | x12 >> 16);
						x8 += x12;
						x4 ^= x8;
						x4 = (x4 << 12 | x4 >> 20);
						x0 += x4;
						x12 ^= x0;
						x12 = (x12 << 8 | x12 >> 24);
						x8 += x12;
						x4 ^= x8;
						x4 = (x4 << 7 | x4 >> 25);
						x1 += x5;
						x13 ^= x1;
						x13 = (x13 << 16 | x13 >> 16);
						x9 += x13;
						x5 ^= x9;
						x5 = (x5 << 12 | x5 >> 20);
						x1 += x5;
						x13 ^= x1;
						x13 = (x13 << 8 | x13 >> 24);
						x9 += x13;
						x5 ^= x9;
						x5 = (x5 << 7 | x5 >> 25);
						x2 += x6;
						x14 ^= x2;
						x14 = (x14 << 16 | x14 >> 16);
						x10 += x14;
						x6 ^= x10;
						x6 = (x6 << 12 | x6 >> 20);
						x2 += x6;
						x14 ^= x2;
						x14 = (x14 << 8 | x14 >> 24);
						x10 += x14;
						x6 ^= x10;
						x6 = (x6 << 7 | x6 >> 25);
						x3 += x7;
						x15 ^= x3;
						x15 = (x15 << 16 | x15 >> 16);
						x11 += x15;
						x7 ^= x11;
						x7 = (x7 << 12 | x7 >> 20);
						x3 += x7;
						x15 ^= x3;
						x15 = (x15 << 8 | x15 >> 24);
						x11 += x15;
						x7 ^= x11;
						x7 = (x7 << 7 | x7 >> 25);
						x0 += x5;
						x15 ^= x0;
						x15 = (x15 << 16 | x15 >> 16);
						x10 += x15;
						x5 ^= x10;
						x5 = (x5 << 12 | x5 >> 20);
						x0 += x5;
						x15 ^= x0;
						x15 = (x15 << 8 | x15 >> 24);
						x10 += x15;
						x5 ^= x10;
						x5 = (x5 << 7 | x5 >> 25);
						x1 += x6;
						x12 ^= x1;
						x12 = (x12 << 16 | x12 >> 16);
						x11 += x12;
						x6 ^= x11;
						x6 = (x6 << 12 | x6 >> 20);
						x1 += x6;
						x12 ^= x1;
						x12 = (x12 << 8 | x12 >> 24);
						x11 += x12;
						x6 ^= x11;
						x6 = (x6 << 7 | x6 >> 25);
						x2 += x7;
						x13 ^= x2;
						x13 = (x13 << 16 | x13 >> 16);
						x8 += x13;
						x7 ^= x8;
						x7 = (x7 << 12 | x7 >> 20);
						x2 += x7;
						x13 ^= x2;
						x13 = (x13 << 8 | x13 >> 24);
						x8 += x13;
						x7 ^= x8;
						x7 = (x7 << 7 | x7 >> 25);
						x3 += x4;
						x14 ^= x3;
						x14 = (x14 << 16 | x14 >> 16);
						x9 += x14;
						x4 ^= x9;
						x4 = (x4 << 12 | x4 >> 20);
						x3 += x4;
						x14 ^= x3;
						x14 = (x14 << 8 | x14 >> 24);
						x9 += x14;
						x4 ^= x9;
						x4 = (x4 << 7 | x4 >> 25);
					}
					// Adding the starting state back to the mixed words makes the block output;
					// without this step the rounds alone could be undone.
					x0 += this.state0;
					x1 += this.state1;
					x2 += this.state2;
					x3 += this.state3;
					x4 += this.state4;
					x5 += this.state5;
					x6 += this.state6;
					x7 += this.state7;
					x8 += this.state8;
					x9 += this.state9;
					x10 += this.state10;
					x11 += this.state11;
					x12 += this.state12;
					x13 += this.state13;
					x14 += this.state14;
					x15 += this.state15;
					// The counter advances once per block, including a partial block, so unused
					// keystream bytes at the end of a block are dropped. The next call starts at a
					// new block. In checked arithmetic, a counter at uint.MaxValue throws
					// OverflowException here.
					this.state12 = checked(this.state12 + 1U);
					if (storeKeyBlock)
					{
						// On little-endian hosts the words already have the right byte order.
						// Otherwise StateBlock swaps the bytes of each word, and FirstHalf reads
						// the first 32 bytes as a KeyBlock.
						if (BitConverter.IsLittleEndian)
						{
							this.keyBlock = new ybmab.KeyBlock(x0, x1, x2, x3, x4, x5, x6, x7);
						}
						else
						{
							this.keyBlock = new ybmab.StateBlock(x0, x1, x2, x3, x4, x5, x6, x7, x8, x9, x10, x11, x12, x13, x14, x15).FirstHalf;
						}
						return;
					}
					// blockWords is how many input words this block covers. The case number picks
					// how many are XORed, and keyWord is the next keystream word, kept for the
					// tail bytes.
					int blockWords = Math.Min(wordCount, 16);
					wordCount -= blockWords;
					uint keyWord;
					switch (blockWords)
					{
					// No whole words remain, as with 3-byte input, so the tail bytes use the first
					// word of the block.
					case 0:
						keyWord = x0;
						break;
					case 1:
						outWords[outIndex++] = inWords[inIndex++] ^ x0;
						keyWord = x1;
						break;
					case 2:
						outWords[outIndex++] = inWords[inIndex++] ^ x0;
						outWords[outIndex++] = inWords[inIndex++] ^ x1;
						keyWord = x2;
						break;
					case 3:
						outWords[outIndex++] = inWords[inIndex++] ^ x0;
						outWords[outIndex++] = inWords[inIndex++] ^ x1;
						outWords[outIndex++] = inWords[inIndex++] ^ x2;
						keyWord = x3;
						break;
					case 4:
						outWords[outIndex++] = inWords[inIndex++] ^ x0;
						outWords[outIndex++] = inWords[inIndex++] ^ x1;
						outWords[outIndex++] = inWords[inIndex++] ^ x2;
						outWords[outIndex++] = inWords[inIndex++] ^ x3;
						keyWord = x4;
						break;
					case 5:
						outWords[outIndex++] = inWords[inIndex++] ^ x0;
						outWords[outIndex++] = inWords[inIndex++] ^ x1;
						outWords[outIndex++] = inWords[inIndex++] ^ x2;
						outWords[outIndex++] = inWords[inIndex++] ^ x3;
						outWords[outIndex++] = inWords[inIndex++] ^ x4;
						keyWord = x5;
						break;
					case 6:
						outWords[outIndex++] = inWords[inIndex++] ^ x0;
						outWords[outIndex++] = inWords[inIndex++] ^ x1;
						outWords[outIndex++] = inWords[inIndex++] ^ x2;
						outWords[outIndex++] = inWords[inIndex++] ^ x3;
						outWords[outIndex++] = inWords[inIndex++] ^ x4;
						outWords[outIndex++] = inWords[inIndex++] ^ x5;
						keyWord = x6;
						break;
					case 7:
						outWords[outIndex++] = inWords[inIndex++] ^ x0;
						outWords[outIndex++] = inWords[inIndex++] ^ x1;
						outWords[outIndex++] = inWords[inIndex++] ^ x2;
						outWords[outIndex++] = inWords[inIndex++] ^ x3;
						outWords[outIndex++] = inWords[inIndex++] ^ x4;
						outWords[outIndex++] = inWords[inIndex++] ^ x5;
						outWords[outIndex++] = inWords[inIndex++] ^ x6;
						keyWord = x7;
						break;
					case 8:
						outWords[outIndex++] = inWords[inIndex++] ^ x0;
						outWords[outIndex++] = inWords[inIndex++] ^ x1;
						outWords[outIndex++] = inWords[inIndex++] ^ x2;
						outWords[outIndex++] = inWords[inIndex++] ^ x3;
						outWords[outIndex++] = inWords[inIndex++] ^ x4;
						outWords[outIndex++] = inWords[inIndex++] ^ x5;
						outWords[outIndex++] = inWords[inIndex++] ^ x6;
						outWords[outIndex++] = inWords[inIndex++] ^ x7;
						keyWord = x8;
						break;
					case 9:
						outWords[outIndex++] = inWords[inIndex++] ^ x0;
						outWords[outIndex++] = inWords[inIndex++] ^ x1;
						outWords[outIndex++] = inWords[inIndex++] ^ x2;
						outWords[outIndex++] = inWords[inIndex++] ^ x3;
						outWords[outIndex++] = inWords[inIndex++] ^ x4;
						outWords[outIndex++] = inWords[inIndex++] ^ x5;
						outWords[outIndex++] = inWords[inIndex++] ^ x6;
						outWords[outIndex++] = inWords[inIndex++] ^ x7;
						outWords[outIndex++] = inWords[inIndex++] ^ x8;
						keyWord = x9;
						break;
					case 10:
						outWords[outIndex++] = inWords[inIndex++] ^ x0;
						outWords[outIndex++] = inWords[inIndex++] ^ x1;
						outWords[outIndex++] = inWords[inIndex++] ^ x2;
						outWords[outIndex++] = inWords[inIndex++] ^ x3;
						outWords[outIndex++] = inWords[inIndex++] ^ x4;
						outWords[outIndex++] = inWords[inIndex++] ^ x5;
						outWords[outIndex++] = inWords[inIndex++] ^ x6;
						outWords[outIndex++] = inWords[inIndex++] ^ x7;
						outWords[outIndex++] = inWords[inIndex++] ^ x8;
						outWords[outIndex++] = inWords[inIndex++] ^ x9;
						keyWord = x10;
						break;
					case 11:
						outWords[outIndex++] = inWords[inIndex++] ^ x0;
						outWords[outIndex++] = inWords[inIndex++] ^ x1;
						outWords[outIndex++] = inWords[inIndex++] ^ x2;
						outWords[outIndex++] = inWords[inIndex++] ^ x3;
						outWords[outIndex++] = inWords[inIndex++] ^ x4;
						outWords[outIndex++] = inWords[inIndex++] ^ x5;
						outWords[outIndex++] = inWords[inIndex++] ^ x6;
						outWords[outIndex++] = inWords[inIndex++] ^ x7;
						outWords[outIndex++] = inWords[inIndex++] ^ x8;
						outWords[outIndex++] = inWords[inIndex++] ^ x9;
						outWords[outIndex++] = inWords[inIndex++] ^ x10;
						keyWord = x11;
						break;
					case 12:
						outWords[outIndex++] = inWords[inIndex++] ^ x0;
						outWords[outIndex++] = inWords[inIndex++] ^ x1;
						outWords[outIndex++] = inWords[inIndex++] ^ x2;
						outWords[outIndex++] = inWords[inIndex++] ^ x3;
						outWords[outIndex++] = inWords[inIndex++] ^ x4;
						outWords[outIndex++] = inWords[inIndex++] ^ x5;
						outWords[outIndex++] = inWords[inIndex++] ^ x6;
						outWords[outIndex++] = inWords[inIndex++] ^ x7;
						outWords[outIndex++] = inWords[inIndex++] ^ x8;
						outWords[outIndex++] = inWords[inIndex++] ^ x9;
						outWords[outIndex++] = inWords[inIndex++] ^ x10;
						outWords[outIndex++] = inWords[inIndex++] ^ x11;
						keyWord = x12;
						break;
					case 13:
						outWords[outIndex++] = inWords[inIndex++] ^ x0;
						outWords[outIndex++] = inWords[inIndex++] ^ x1;
						outWords[outIndex++] = inWords[inIndex++] ^ x2;
						outWords[outIndex++] = inWords[inIndex++] ^ x3;
						outWords[outIndex++] = inWords[inIndex++] ^ x4;
						outWords[outIndex++] = inWords[inIndex++] ^ x5;
						outWords[outIndex++] = inWords[inIndex++] ^ x6;
						outWords[outIndex++] = inWords[inIndex++] ^ x7;
						outWords[outIndex++] = inWords[inIndex++] ^ x8;
						outWords[outIndex++] = inWords[inIndex++] ^ x9;
						outWords[outIndex++] = inWords[inIndex++] ^ x10;
						outWords[outIndex++] = inWords[inIndex++] ^ x11;
						outWords[outIndex++] = inWords[inIndex++] ^ x12;
						keyWord = x13;
						break;
					case 14:
						outWords[outIndex++] = inWords[inIndex++] ^ x0;
						outWords[outIndex++] = inWords[inIndex++] ^ x1;
						outWords[outIndex++] = inWords[inIndex++] ^ x2;
						outWords[outIndex++] = inWords[inIndex++] ^ x3;
						outWords[outIndex++] = inWords[inIndex++] ^ x4;
						outWords[outIndex++] = inWords[inIndex++] ^ x5;
						outWords[outIndex++] = inWords[inIndex++] ^ x6;
						outWords[outIndex++] = inWords[inIndex++] ^ x7;
						outWords[outIndex++] = inWords[inIndex++] ^ x8;
						outWords[outIndex++] = inWords[inIndex++] ^ x9;
						outWords[outIndex++] = inWords[inIndex++] ^ x10;
						outWords[outIndex++] = inWords[inIndex++] ^ x11;
						outWords[outIndex++] = inWords[inIndex++] ^ x12;
						outWords[outIndex++] = inWords[inIndex++] ^ x13;
						keyWord = x14;
						break;
					case 15:
						outWords[outIndex++] = inWords[inIndex++] ^ x0;
						outWords[outIndex++] = inWords[inIndex++] ^ x1;
						outWords[outIndex++] = inWords[inIndex++] ^ x2;
						outWords[outIndex++] = inWords[inIndex++] ^ x3;
						outWords[outIndex++] = inWords[inIndex++] ^ x4;
						outWords[outIndex++] = inWords[inIndex++] ^ x5;
						outWords[outIndex++] = inWords[inIndex++] ^ x6;
						outWords[outIndex++] = inWords[inIndex++] ^ x7;
						outWords[outIndex++] = inWords[inIndex++] ^ x8;
						outWords[outIndex++] = inWords[inIndex++] ^ x9;
						outWords[outIndex++] = inWords[inIndex++] ^ x10;
						outWords[outIndex++] = inWords[inIndex++] ^ x11;
						outWords[outIndex++] = inWords[inIndex++] ^ x12;
						outWords[outIndex++] = inWords[inIndex++] ^ x13;
						outWords[outIndex++] = inWords[inIndex++] ^ x14;
						keyWord = x15;
						break;
					case 16:
						outWords[outIndex++] = inWords[inIndex++] ^ x0;
						outWords[outIndex++] = inWords[inIndex++] ^ x1;
						outWords[outIndex++] = inWords[inIndex++] ^ x2;
						outWords[outIndex++] = inWords[inIndex++] ^ x3;
						outWords[outIndex++] = inWords[inIndex++] ^ x4;
						outWords[outIndex++] = inWords[inIndex++] ^ x5;
						outWords[outIndex++] = inWords[inIndex++] ^ x6;
						outWords[outIndex++] = inWords[inIndex++] ^ x7;
						outWords[outIndex++] = inWords[inIndex++] ^ x8;
						outWords[outIndex++] = inWords[inIndex++] ^ x9;
						outWords[outIndex++] = inWords[inIndex++] ^ x10;
						outWords[outIndex++] = inWords[inIndex++] ^ x11;
						outWords[outIndex++] = inWords[inIndex++] ^ x12;
						outWords[outIndex++] = inWords[inIndex++] ^ x13;
						outWords[outIndex++] = inWords[inIndex++] ^ x14;
						outWords[outIndex++] = inWords[inIndex++] ^ x15;
						// A full block leaves no keystream word for the tail. continue starts a
						// new block, and any tail bytes are handled with the next block's words.
						continue;
					default:
						throw new ArgumentOutOfRangeException();
					}
					// Tail bytes are XORed straight into the byte arrays, using the lowest byte of
					// keyWord first. For example, 3 tail bytes use bits 0-7, 8-15 and then 16-23.
					while (tailBytes > 0)
					{
						output[tailOutputOffset++] = (byte)(input[tailInputOffset++] ^ (byte)(keyWord & 255U));
						tailBytes--;
						keyWord >>= 8;
					}
				}
				// When xpros is set, results went into the handle's own word array, so they are
				// copied back into the caller's byte array. The copy covers only the whole-word
				// bytes, because the tail was already written directly.
				if (outputHandle.xpros)
				{
					Buffer.BlockCopy(outWords, 0, output, outputOffset, wordBytes);
				}
			}
			finally
			{
				// Both handles are released even if an exception occurs inside the block loop.
				inputHandle.kbzzs();
				outputHandle.kbzzs();
			}
		}

		/// <summary>
		/// Passing setKey false keeps the key words in state4 to state11 and only rewrites the
		/// counter and nonce words.
		/// </summary>
		protected override void qcvra(byte[] nonce, int counter)
		{
			this.Initialize(null, nonce, counter, false);
		}

		[SecuritySafeCritical]
		protected override void udmtj(jaimz<byte> ctxSecureArray, IntPtr ctxIntPtr)
		{
			this.Process(null, 0, 0, null, 0, true);
			if (ctxIntPtr != IntPtr.Zero)
			{
				Marshal.StructureToPtr<ybmab.KeyBlock>(this.keyBlock, ctxIntPtr, false);
				return;
			}
			qarxj secureArray = (qarxj)ctxSecureArray;
			try
			{
				Marshal.StructureToPtr<ybmab.KeyBlock>(this.keyBlock, secureArray.eyfuw(), false);
			}
			finally
			{
				// abyyz is called in a finally block, so the array is released even if marshalling
				// throws.
				secureArray.abyyz();
			}
		}

		protected override void kwtzp(bool fDisposing)
		{
			// Zeroes the state and keyBlock only on an explicit dispose, then always calls the
			// base method.
			if (fDisposing)
			{
				this.state0 = 0U;
				this.state1 = 0U;
				this.state2 = 0U;
				this.state3 = 0U;
				this.state4 = 0U;
				this.state5 = 0U;
				this.state6 = 0U;
				this.state7 = 0U;
				this.state8 = 0U;
				this.state9 = 0U;
				this.state10 = 0U;
				this.state11 = 0U;
				this.state12 = 0U;
				this.state13 = 0U;
				this.state14 = 0U;
				this.state15 = 0U;
				this.keyBlock = default(ybmab.KeyBlock);
			}
			base.kwtzp(fDisposing);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void Initialize(byte[] key, byte[] nonce, int counter, bool setKey)
		{
			// Words 0 to 3 take the base-class constants and words 4 to 11 take the key. When
			// setKey is false, these stay as they were.
			if (setKey)
			{
				ybmab.WordReader keyWords = new ybmab.WordReader(key);
				this.state0 = uesfz;
				this.state1 = vpbbb;
				this.state2 = xxzrn;
				this.state3 = mywqx;
				this.state4 = keyWords[0];
				this.state5 = keyWords[1];
				this.state6 = keyWords[2];
				this.state7 = keyWords[3];
				this.state8 = keyWords[4];
				this.state9 = keyWords[5];
				this.state10 = keyWords[6];
				this.state11 = keyWords[7];
			}
			ybmab.WordReader nonceWords = new ybmab.WordReader(nonce);
			// A negative counter wraps around; for example, -1 becomes uint.MaxValue, so the first
			// block's increment throws.
			this.state12 = (uint)counter;
			this.state13 = nonceWords[0];
			this.state14 = nonceWords[1];
			this.state15 = nonceWords[2];
		}

		public const int eyvhv = 3;

		public const int ajvle = 255;

		public const int gblow = 8;

		public const int dvyyn = 2;

		private uint state0;

		private uint state1;

		private uint state2;

		private uint state3;

		private uint state4;

		private uint state5;

		private uint state6;

		private uint state7;

		private uint state8;

		private uint state9;

		private uint state10;

		private uint state11;

		private uint state12;

		private uint state13;

		private uint state14;

		private uint state15;

		/// <summary>
		/// Holds the first eight words of the last block made in key-block mode, for udmtj to
		/// marshal.
		/// </summary>
		private ybmab.KeyBlock keyBlock;

		/// <summary>
		/// A 64-byte overlay of sixteen little-endian words, with FirstHalf covering the same first
		/// 32 bytes as a KeyBlock.
		/// </summary>
		[StructLayout(LayoutKind.Explicit, Pack = 1, Size = 64)]
		private struct StateBlock
		{
			public StateBlock(uint state0, uint state1, uint state2, uint state3, uint state4, uint state5, uint state6, uint state7, uint state8, uint state9, uint state10, uint state11, uint state12, uint state13, uint state14, uint state15)
			{
				// Setting the whole struct to default first meets C#'s rule that every field,
				// including the overlapping FirstHalf, is assigned before the constructor returns.
				this = default(ybmab.StateBlock);
				this.Word0.Set(state0);
				this.Word1.Set(state1);
				this.Word2.Set(state2);
				this.Word3.Set(state3);
				this.Word4.Set(state4);
				this.Word5.Set(state5);
				this.Word6.Set(state6);
				this.Word7.Set(state7);
				this.Word8.Set(state8);
				this.Word9.Set(state9);
				this.Word10.Set(state10);
				this.Word11.Set(state11);
				this.Word12.Set(state12);
				this.Word13.Set(state13);
				this.Word14.Set(state14);
				this.Word15.Set(state15);
			}

			[FieldOffset(0)]
			public ybmab.LittleEndianWord Word0;

			[FieldOffset(4)]
			public ybmab.LittleEndianWord Word1;

			[FieldOffset(8)]
			public ybmab.LittleEndianWord Word2;

			[FieldOffset(12)]
			public ybmab.LittleEndianWord Word3;

			[FieldOffset(16)]
			public ybmab.LittleEndianWord Word4;

			[FieldOffset(20)]
			public ybmab.LittleEndianWord Word5;

			[FieldOffset(24)]
			public ybmab.LittleEndianWord Word6;

			[FieldOffset(28)]
			public ybmab.LittleEndianWord Word7;

			[FieldOffset(32)]
			public ybmab.LittleEndianWord Word8;

			[FieldOffset(36)]
			public ybmab.LittleEndianWord Word9;

			[FieldOffset(40)]
			public ybmab.LittleEndianWord Word10;

			[FieldOffset(44)]
			public ybmab.LittleEndianWord Word11;

			[FieldOffset(48)]
			public ybmab.LittleEndianWord Word12;

			[FieldOffset(52)]
			public ybmab.LittleEndianWord Word13;

			[FieldOffset(56)]
			public ybmab.LittleEndianWord Word14;

			[FieldOffset(60)]
			public ybmab.LittleEndianWord Word15;

			[FieldOffset(0)]
			public ybmab.KeyBlock FirstHalf;
		}

		/// <summary>
		/// A 32-byte blittable block of eight words in host order, which StructureToPtr copies
		/// as-is.
		/// </summary>
		[StructLayout(LayoutKind.Explicit, Pack = 1, Size = 32)]
		private struct KeyBlock
		{
			public KeyBlock(uint state0, uint state1, uint state2, uint state3, uint state4, uint state5, uint state6, uint state7)
			{
				// FirstByte shares offset 0 with Word0 and must be assigned to satisfy the struct
				// rule; Word0 then overwrites it.
				this.FirstByte = 0;
				this.Word0 = state0;
				this.Word1 = state1;
				this.Word2 = state2;
				this.Word3 = state3;
				this.Word4 = state4;
				this.Word5 = state5;
				this.Word6 = state6;
				this.Word7 = state7;
			}

			[FieldOffset(0)]
			public byte FirstByte;

			[FieldOffset(0)]
			public uint Word0;

			[FieldOffset(4)]
			public uint Word1;

			[FieldOffset(8)]
			public uint Word2;

			[FieldOffset(12)]
			public uint Word3;

			[FieldOffset(16)]
			public uint Word4;

			[FieldOffset(20)]
			public uint Word5;

			[FieldOffset(24)]
			public uint Word6;

			[FieldOffset(28)]
			public uint Word7;
		}

		[StructLayout(LayoutKind.Explicit, Pack = 1, Size = 4)]
		private struct LittleEndianWord
		{
			public LittleEndianWord(byte byte0, byte byte1, byte byte2, byte byte3)
			{
				this = default(ybmab.LittleEndianWord);
				this.Byte0 = byte0;
				this.Byte1 = byte1;
				this.Byte2 = byte2;
				this.Byte3 = byte3;
			}

			public LittleEndianWord(uint uintValue)
			{
				this = default(ybmab.LittleEndianWord);
				this.Set(uintValue);
			}

			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			public void Set(uint v)
			{
				// On big-endian hosts this reverses the byte order. Masking keeps alternating
				// bytes, rotating each half by 8 moves them into place, and ORing joins them, so
				// 0x11223344 becomes 0x44332211.
				this.Value = (BitConverter.IsLittleEndian ? v : (LittleEndianWord.RotateLeft8(v & 4278255360U) | LittleEndianWord.RotateRight8(v & 16711935U)));
			}

			private static uint RotateRight8(uint x)
			{
				return x >> 8 | x << 24;
			}

			private static uint RotateLeft8(uint x)
			{
				return x << 8 | x >> 24;
			}

			public static implicit operator ybmab.LittleEndianWord(uint value)
			{
				return new ybmab.LittleEndianWord(value);
			}

			public static implicit operator uint(ybmab.LittleEndianWord value)
			{
				return value.Value;
			}

			[FieldOffset(0)]
			public byte Byte0;

			[FieldOffset(1)]
			public byte Byte1;

			[FieldOffset(2)]
			public byte Byte2;

			[FieldOffset(3)]
			public byte Byte3;

			[FieldOffset(0)]
			public uint Value;
		}

		private struct WordReader
		{
			public WordReader(byte[] srcArray)
			{
				this.bytes = srcArray;
			}

			/// <summary>
			/// Reads four bytes starting at index times 4, low byte first. For example, bytes 01 02
			/// 03 04 give 0x04030201, on any host.
			/// </summary>
			public uint this[int index]
			{
				get
				{
					int num = index * 4;
					return (uint)((int)this.bytes[num++] | (int)this.bytes[num++] << 8 | (int)this.bytes[num++] << 16 | (int)this.bytes[num] << 24);
				}
			}

			private byte[] bytes;
		}
	}
}
