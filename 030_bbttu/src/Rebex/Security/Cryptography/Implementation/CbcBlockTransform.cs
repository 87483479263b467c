/*
 * Base for block cipher transforms that run through BCrypt. The constructor takes a validated
 * BCryptTransformParams, picks the BCryptEncrypt or BCryptDecrypt entry point, settles the block
 * size and generates a symmetric key handle. TransformBlock and TransformFinalBlock check their
 * arguments and then call the abstract Internal methods that subclasses implement. Subclasses call
 * GetOutputSegment to get an output segment that is safe when input and output overlap in the same
 * array.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography.Implementation
{
	[SecuritySafeCritical]
	internal abstract class CbcBlockTransform : ICryptoTransform
	{
		private readonly BCryptAlgorithmHandle m_algorithmHandle;
		private readonly BCrypt.BCryptCipherMode m_cipherMode;
		private readonly byte[] m_key;
		private readonly int m_keySize;
		private readonly BCryptCipherTransformMode m_transformMode;

		private bool m_disposed;
		private int m_inputBlockSize;
		private byte[] m_iv;
		private BCrypt.BCryptKeyHandle m_keyHandle;
		private int m_outputBlockSize;
		private byte[] m_outputBuffer;

		// makes sure all parameters are set in constructor
		protected CbcBlockTransform(BCryptTransformParams bCryptTransformParams)
		{
			if (bCryptTransformParams == null)
				throw new ArgumentNullException("bCryptTransformParams");

			m_transformMode = bCryptTransformParams.TransformMode;
			// BCryptTransformParams accepts only Encryption or Decryption, so every mode other
			// than Encryption here means decryption.
			m_cipherMode = bCryptTransformParams.TransformMode == BCryptCipherTransformMode.Encryption
				? new BCrypt.BCryptCipherMode(BCrypt.BCryptEncrypt)
				: new BCrypt.BCryptCipherMode(BCrypt.BCryptDecrypt);
			m_key = bCryptTransformParams.Key;
			m_keySize = bCryptTransformParams.KeySize;
			// Key and IV are the arrays held by the params object, not fresh copies; IV stays
			// settable so the chaining value can be replaced later.
			m_iv = bCryptTransformParams.IV;

			m_disposed = false;
			m_algorithmHandle = bCryptTransformParams.AlgorithmHandle;

			// Must run after m_algorithmHandle is assigned, because both steps read
			// AlgorithmHandle.
			SetBuffersSizes(bCryptTransformParams.BlockSize);
			CreateSymmetricKey();
		}

		public BCrypt.BCryptCipherMode CipherMode
		{
			get { return m_cipherMode; }
		}

		public byte[] Key
		{
			get { return m_key; }
		}

		public int KeySize
		{
			get { return m_keySize; }
		}

		public byte[] IV
		{
			get { return m_iv; }
			set { m_iv = value; }
		}

		public BCrypt.BCryptKeyHandle KeyHandle
		{
			get { return m_keyHandle; }
		}

		public BCryptCipherTransformMode TransformMode
		{
			get { return m_transformMode; }
		}

		public int InputBlockSize
		{
			get { return m_inputBlockSize; }
			private set { m_inputBlockSize = value; }
		}

		public int OutputBlockSize
		{
			get { return m_outputBlockSize; }
			private set { m_outputBlockSize = value; }
		}

		public bool CanTransformMultipleBlocks
		{
			get { return true; }
		}

		public bool CanReuseTransform
		{
			get { return true; }
		}

		protected BCryptAlgorithmHandle AlgorithmHandle
		{
			get { return m_algorithmHandle; }
		}

		public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer,
			int outputOffset)
		{
			// Input is validated here; the output check that follows measures from outputOffset to
			// the end of outputBuffer.
			PrimitiveArgumentChecker.CheckTransformFunctionInputs(inputBuffer, "inputBuffer", inputOffset, "inputOffset",
				inputCount, "inputCount");

			//outputBuffer size check
			PrimitiveArgumentChecker.CheckForOutputOverflow(outputBuffer, outputOffset,
				outputBuffer.Length - outputOffset);

			return InternalTransformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
		}

		public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
		{
			PrimitiveArgumentChecker.CheckTransformFunctionInputs(inputBuffer, "inputBuffer", inputOffset, "inputOffset",
				inputCount, "inputCount");

			return InternalTransformFinalBlock(inputBuffer, inputOffset, inputCount);
		}

		public void Dispose()
		{
			if (m_disposed)
				return;
			Dispose(true);
			// The flag is set only after Dispose(true) returns, and the early return makes
			// repeated Dispose calls harmless.
			m_disposed = true;
		}

		#region Helpers

		public bool IsEncryption()
		{
			return TransformMode == BCryptCipherTransformMode.Encryption;
		}

		public bool IsDecryption()
		{
			return TransformMode == BCryptCipherTransformMode.Decryption;
		}

		protected virtual void Dispose(bool disposing)
		{
			// The key handle is released only on explicit disposal, and only if key generation
			// assigned it.
			if (!disposing || (m_keyHandle == null))
				return;
			m_keyHandle.Dispose();
		}

		/// <summary>
		/// Calls to this method exist only in DEBUG builds, so use after disposal is detected only
		/// there.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Conditional("DEBUG")]
		protected void CheckDisposeStatus()
		{
			if (!m_disposed)
				return;
			throw new ObjectDisposedException(GetType().FullName);
		}

		protected abstract int InternalTransformBlock(byte[] inputBuffer, int inputOffset, int inputCount,
			byte[] outputBuffer, int outputOffset);

		protected abstract byte[] InternalTransformFinalBlock(byte[] inputBuffer, int inputOffset,
			int inputCount);

		protected BufferSegment<byte> GetOutputSegment(byte[] inputBuffer, int inputOffset, int count,
			byte[] outputBuffer, int outputOffset)
		{
			// Different arrays cannot alias, so results go straight into the caller's output.
			if (inputBuffer != outputBuffer)
				return BufferSegments.Create<byte>(outputBuffer, outputOffset);

			// If the ranges overlap within the same array, output goes to a reused scratch buffer
			// at offset 0; otherwise it is written in place at outputOffset.
			bool mustCopyToBuffer = Misc.RangesOverlap(inputOffset, count, outputOffset);
			byte[] buffer = mustCopyToBuffer ? GetOutputBuffer(count) : outputBuffer;
			int bufferOffset = mustCopyToBuffer ? 0 : outputOffset;
			return BufferSegments.Create<byte>(buffer, bufferOffset);
		}

		#endregion

		#region Init code

		private void SetBuffersSizes(int? blockSize)
		{
			// An explicit block size wins; otherwise the algorithm's "BlockLength" property is
			// used, and input and output sizes are kept equal.
			InputBlockSize = OutputBlockSize = blockSize ?? Misc.GetIntProperty("BlockLength", (BCrypt.SafeAlgorithmHandle)AlgorithmHandle);
		}

		private void CreateSymmetricKey()
		{
			// A null pair means no preset key object buffer, so Misc.NullBuffer and a length of 0
			// are passed instead.
			Tuple<BCrypt.SafeHGlobalHandle, int> keySocket = Misc.GetKnownKeySocketPair(AlgorithmHandle);

			try
			{
				BCrypt.CheckStatus(BCrypt.BCryptGenerateSymmetricKey(
					(BCrypt.SafeAlgorithmHandle)AlgorithmHandle, out m_keyHandle, keySocket != null ? keySocket.Item1 : Misc.NullBuffer,
					keySocket != null ? keySocket.Item2 : 0, Key, KeySize, 0));

				// The key socket is attached to the new handle only when generation succeeded,
				// because CheckStatus is called first.
				if (keySocket != null)
					m_keyHandle.SetKeySocket(keySocket.Item1);
			}
			finally
			{
				// The finally block disposes Item1 whether key generation succeeded or failed.
				if (keySocket != null)
					keySocket.Item1.Dispose();
			}
		}

		private byte[] GetOutputBuffer(int maxOutputfferLength)
		{
			// The scratch buffer only grows: after a 32-byte request, a 16-byte request reuses it,
			// while a 64-byte request allocates a new array.
			if ((m_outputBuffer == null) || (m_outputBuffer.Length < maxOutputfferLength))
				m_outputBuffer = new byte[maxOutputfferLength];
			return m_outputBuffer;
		}

		#endregion
	}
}
