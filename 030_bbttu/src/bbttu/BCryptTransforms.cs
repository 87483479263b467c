using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Implementation;

namespace bbttu
{
	/// <summary>
	/// Direction of a cipher transform.
	/// </summary>
	internal enum azwxy
	{
		xmcly = 0, // encryption
		wjlga = 1, // decryption
		Encryption = xmcly,
		Decryption = wjlga,
	}

	/// <summary>
	/// A symmetric algorithm: its key, IV, sizes and transforms.
	/// </summary>
	internal interface oubnm
	{
		KeySizes[] zwzyg { get; } // legal block sizes
		KeySizes[] buisz { get; } // legal key sizes
		byte[] kfyiw { get; set; } // key
		int pmtce { get; set; } // key size in bits
		byte[] wodmr { get; set; } // IV
		ICryptoTransform cqwvx();
		ICryptoTransform yehhq(byte[] rgbKey, byte[] rgbIV);
		ICryptoTransform uxdvr();
		ICryptoTransform oscmd(byte[] rgbKey, byte[] rgbIV);
		void ohuiy(); // generates an IV
		void mtozq(); // generates a key
	}

	/// <summary>
	/// A CNG cipher transform: the key imported into the provider of the parameters, the IV
	/// (updated by each call, so blocks chain) and the direction.
	/// </summary>
	[SecuritySafeCritical]
	internal abstract class ytagh : ICryptoTransform
	{
		protected zegqj.btzau nbqrx;
		protected byte[] omlsq;
		protected readonly azwxy uhydp;
		private readonly int blockSize;
		private bool disposed;

		protected ytagh(BCryptTransformParams parameters)
		{
			if (parameters == null)
				throw new ArgumentNullException("parameters");
			uhydp = parameters.TransformMode;
			omlsq = parameters.IV;
			blockSize = parameters.BlockSize ?? 16;
			zegqj.fqxbx(zegqj.BCryptGenerateSymmetricKey((zegqj.xvqdo)parameters.AlgorithmHandle, out nbqrx, IntPtr.Zero, 0, parameters.Key, parameters.Key.Length, 0));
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

		public virtual bool CanReuseTransform
		{
			get { return false; }
		}

		public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			cpvbk.arlrq(inputBuffer, inputOffset, inputCount);
			if (outputBuffer == null)
				throw new ArgumentNullException("outputBuffer");
			return ajlvf(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
		}

		public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
		{
			cpvbk.arlrq(inputBuffer, inputOffset, inputCount);
			return jddyu(inputBuffer, inputOffset, inputCount);
		}

		/// <summary>Transforms whole blocks into the output; returns the bytes written.</summary>
		protected abstract int ajlvf(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset);

		/// <summary>Transforms the last data; returns it.</summary>
		protected abstract byte[] jddyu(byte[] input, int inputOffset, int inputCount);

		/// <summary>
		/// Where the output of count input bytes goes: the output buffer from its offset, or a new
		/// buffer when the rest of it is too short (the caller copies it back).
		/// </summary>
		protected jaimz<byte> skaoc(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
		{
			if (output.Length - outputOffset >= inputCount)
				return new jaimz<byte>(output, outputOffset, output.Length - outputOffset);
			return new jaimz<byte>(new byte[inputCount]);
		}

		protected virtual void tryoo(bool disposing)
		{
			if (disposing && nbqrx != null)
				nbqrx.Dispose();
		}

		public void Dispose()
		{
			if (disposed)
				return;
			disposed = true;
			tryoo(true);
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>Parameters of an authenticated (GCM) transform.</summary>
	internal class rltce
	{
		/// <summary>Size of the authentication tag in bytes.</summary>
		public int qvmqp { get; set; }
	}

	/// <summary>An authenticated (GCM) transform: nonce, associated data and the final call.</summary>
	internal interface bzzgy : ICryptoTransform
	{
		void znvqj(byte[] rgbIV);

		void baolj(byte[] data);

		int ybynr(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset);
	}

	/// <summary>A GCM decryptor, given the tag to check.</summary>
	internal interface pkzre : bzzgy
	{
		void npjku(byte[] buffer, int offset, int count);
	}

	/// <summary>A GCM encryptor, giving the computed tag.</summary>
	internal interface ofzwr : bzzgy
	{
		int faxzx(byte[] buffer, int offset);
	}

	/// <summary>An authenticated (GCM) algorithm.</summary>
	internal interface vsazg
	{
		pkzre tsgoc(byte[] key, rltce parameters);

		ofzwr wndkw(byte[] key, rltce parameters);
	}

	/// <summary>
	/// Key size helpers.
	/// </summary>
	internal static class tzayw
	{
		/// <summary>Every size (in bits) the ranges allow.</summary>
		public static IEnumerable<int> jpxcv(this KeySizes[] sizes)
		{
			foreach (KeySizes range in sizes)
			{
				if (range.SkipSize == 0)
				{
					yield return range.MinSize;
					continue;
				}
				for (int size = range.MinSize; size <= range.MaxSize; size += range.SkipSize)
					yield return size;
			}
		}
	}
}

namespace Rebex.Security.Cryptography.Implementation
{
	/// <summary>
	/// Array conversions.
	/// </summary>
	internal static class ArrayConverter
	{
		public static byte[] Clone(byte[] array)
		{
			return (byte[])array.Clone();
		}
	}
}
