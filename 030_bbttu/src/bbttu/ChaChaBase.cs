using System;

namespace bbttu
{
	/// <summary>
	/// Base of the ChaCha20 stream cipher (RFC 8439): the state constants, the key and nonce
	/// checks, and the operations a cipher of this kind offers.
	/// </summary>
	internal abstract class vklcd : IDisposable
	{
		/// <summary>Block size in bytes.</summary>
		protected const int dvqos = 64;

		/// <summary>The constant words "expa", "nd 3", "2-by", "te k".</summary>
		protected const uint uesfz = 0x61707865;
		protected const uint vpbbb = 0x3320646e;
		protected const uint xxzrn = 0x79622d32;
		protected const uint mywqx = 0x6b206574;

		/// <summary>Key size (32 bytes) and nonce size (12 bytes).</summary>
		public const int KeySize = 32;
		public const int NonceSize = 12;

		private bool disposed;

		/// <summary>Checks the key (32 bytes) and the nonce (12 bytes).</summary>
		public static void wrbwf(byte[] key, byte[] nonce)
		{
			if (key == null)
				throw new ArgumentNullException("key");
			if (nonce == null)
				throw new ArgumentNullException("nonce");
			if (key.Length != KeySize)
				throw new ArgumentException("Key must be 32 bytes long.", "key");
			if (nonce.Length != NonceSize)
				throw new ArgumentException("Nonce must be 12 bytes long.", "nonce");
		}

		/// <summary>Checks the input and output buffers of a transform.</summary>
		public static void qgolg(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
		{
			cpvbk.arlrq(input, inputOffset, inputCount);
			if (output == null)
				throw new ArgumentNullException("output");
			if (outputOffset < 0 || output.Length - outputOffset < inputCount)
				throw new ArgumentOutOfRangeException("outputOffset");
		}

		/// <summary>XORs the key stream into count bytes of input, into output.</summary>
		public abstract int tlblo(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset);

		/// <summary>Sets a new nonce and block counter, keeping the key.</summary>
		protected abstract void qcvra(byte[] nonce, int counter);

		/// <summary>Writes a 32-byte key made from the next key-stream block.</summary>
		protected abstract void udmtj(jaimz<byte> ctxSecureArray, IntPtr ctxIntPtr);

		/// <summary>Clears the state.</summary>
		protected virtual void kwtzp(bool fDisposing)
		{
		}

		public void Dispose()
		{
			if (disposed)
				return;
			disposed = true;
			kwtzp(true);
			GC.SuppressFinalize(this);
		}
	}
}
