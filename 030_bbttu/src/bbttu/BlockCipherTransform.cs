using System;
using System.Security.Cryptography;
using Rebex.Internal;

namespace bbttu
{
	/// <summary>
	/// Encrypts or decrypts with a block cipher in CBC or ECB mode, with no, PKCS #7 or zero
	/// padding. With PKCS #7 padding the decryptor holds back the last block until the final call,
	/// where the padding is checked and removed.
	/// </summary>
	internal sealed class ayokr : ICryptoTransform
	{
		private readonly IBlockCipher cipher;
		private readonly byte[] iv;
		private readonly CipherMode mode;
		private readonly PaddingMode padding;
		private readonly bool encrypt;
		private readonly int blockSize;
		private readonly byte[] register;
		private readonly byte[] work;
		private byte[] heldBlock;

		public ayokr(IBlockCipher cipher, byte[] iv, CipherMode mode, PaddingMode padding, bool encrypt)
		{
			if (cipher == null)
				throw new ArgumentNullException("cipher");
			if (mode != CipherMode.CBC && mode != CipherMode.ECB)
				throw new CryptographicException("Mode " + mode + " not supported.");
			this.cipher = cipher;
			this.blockSize = cipher.BlockSize;
			this.mode = mode;
			this.padding = padding;
			this.encrypt = encrypt;
			if (mode == CipherMode.CBC)
			{
				if (iv == null || iv.Length != blockSize)
					throw new CryptographicException("Specified initialization vector (IV) does not match the block size for this algorithm.");
				this.iv = (byte[])iv.Clone();
				this.register = (byte[])iv.Clone();
			}
			this.work = new byte[blockSize];
		}

		public int InputBlockSize
		{
			get { return blockSize; }
		}

		public int OutputBlockSize
		{
			get { return blockSize; }
		}

		public bool CanTransformMultipleBlocks
		{
			get { return true; }
		}

		public bool CanReuseTransform
		{
			get { return true; }
		}

		private bool HoldsLastBlock
		{
			get { return !encrypt && padding == PaddingMode.PKCS7; }
		}

		private void ProcessBlock(byte[] input, int inputOffset, byte[] output, int outputOffset)
		{
			if (encrypt)
			{
				if (mode == CipherMode.CBC)
				{
					for (int i = 0; i < blockSize; i++)
						work[i] = (byte)(input[inputOffset + i] ^ register[i]);
					cipher.EncryptBlock(work, 0, output, outputOffset);
					Buffer.BlockCopy(output, outputOffset, register, 0, blockSize);
				}
				else
				{
					cipher.EncryptBlock(input, inputOffset, output, outputOffset);
				}
			}
			else
			{
				if (mode == CipherMode.CBC)
				{
					byte[] previous = (byte[])register.Clone();
					Buffer.BlockCopy(input, inputOffset, register, 0, blockSize);
					cipher.DecryptBlock(input, inputOffset, work, 0);
					for (int i = 0; i < blockSize; i++)
						output[outputOffset + i] = (byte)(work[i] ^ previous[i]);
				}
				else
				{
					cipher.DecryptBlock(input, inputOffset, output, outputOffset);
				}
			}
		}

		public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			if (inputBuffer == null)
				throw new ArgumentNullException("inputBuffer");
			if (outputBuffer == null)
				throw new ArgumentNullException("outputBuffer");
			if (inputCount <= 0 || inputCount % blockSize != 0)
				throw new ArgumentException("Invalid input length.", "inputCount");

			int written = 0;
			if (HoldsLastBlock)
			{
				if (heldBlock != null)
				{
					ProcessBlock(heldBlock, 0, outputBuffer, outputOffset);
					written += blockSize;
				}
				heldBlock = new byte[blockSize];
				Buffer.BlockCopy(inputBuffer, inputOffset + inputCount - blockSize, heldBlock, 0, blockSize);
				inputCount -= blockSize;
			}
			for (int done = 0; done < inputCount; done += blockSize)
			{
				ProcessBlock(inputBuffer, inputOffset + done, outputBuffer, outputOffset + written);
				written += blockSize;
			}
			return written;
		}

		public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
		{
			if (inputBuffer == null)
				throw new ArgumentNullException("inputBuffer");
			byte[] data;
			try
			{
				data = encrypt ? EncryptFinal(inputBuffer, inputOffset, inputCount) : DecryptFinal(inputBuffer, inputOffset, inputCount);
			}
			finally
			{
				Reset();
			}
			return data;
		}

		private byte[] EncryptFinal(byte[] input, int offset, int count)
		{
			int rest = count % blockSize;
			int padLength;
			switch (padding)
			{
				case PaddingMode.PKCS7:
					padLength = blockSize - rest;
					break;
				case PaddingMode.Zeros:
					padLength = rest == 0 ? 0 : blockSize - rest;
					break;
				default:
					if (rest != 0)
						throw new CryptographicException("Length of the data to encrypt is invalid.");
					padLength = 0;
					break;
			}
			byte[] data = new byte[count + padLength];
			Buffer.BlockCopy(input, offset, data, 0, count);
			if (padding == PaddingMode.PKCS7)
			{
				for (int i = count; i < data.Length; i++)
					data[i] = (byte)padLength;
			}
			for (int done = 0; done < data.Length; done += blockSize)
				ProcessBlock(data, done, data, done);
			return data;
		}

		private byte[] DecryptFinal(byte[] input, int offset, int count)
		{
			int held = heldBlock == null ? 0 : blockSize;
			if ((count + held) % blockSize != 0)
				throw new CryptographicException("Length of the data to decrypt is invalid.");
			byte[] data = new byte[held + count];
			if (held != 0)
				Buffer.BlockCopy(heldBlock, 0, data, 0, blockSize);
			Buffer.BlockCopy(input, offset, data, held, count);
			for (int done = 0; done < data.Length; done += blockSize)
				ProcessBlock(data, done, data, done);
			if (padding != PaddingMode.PKCS7)
				return data;

			if (data.Length == 0)
				throw new CryptographicException("Padding is invalid and cannot be removed.");
			int padLength = data[data.Length - 1];
			if (padLength == 0 || padLength > blockSize)
				throw new CryptographicException("Padding is invalid and cannot be removed.");
			for (int i = data.Length - padLength; i < data.Length; i++)
			{
				if (data[i] != padLength)
					throw new CryptographicException("Padding is invalid and cannot be removed.");
			}
			byte[] result = new byte[data.Length - padLength];
			Buffer.BlockCopy(data, 0, result, 0, result.Length);
			return result;
		}

		private void Reset()
		{
			heldBlock = null;
			if (register != null)
				Buffer.BlockCopy(iv, 0, register, 0, blockSize);
		}

		public void Dispose()
		{
			Array.Clear(work, 0, work.Length);
			if (register != null)
				Array.Clear(register, 0, register.Length);
			heldBlock = null;
		}
	}
}
