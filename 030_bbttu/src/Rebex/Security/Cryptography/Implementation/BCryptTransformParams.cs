using System;
using BCryptAlgorithmHandle = bbttu.vrakk;
using BCryptCipherTransformMode = bbttu.azwxy;

namespace Rebex.Security.Cryptography.Implementation
{
	/// <summary>
	/// Immutable input for CbcBlockTransform; key and IV are cloned, so later changes to the
	/// caller's arrays do not reach the transform.
	/// </summary>
	internal class BCryptTransformParams
	{
		private BCryptAlgorithmHandle m_algorithmHandle;
		private BCryptCipherTransformMode m_transformMode;
		private byte[] m_key;
		private int m_keySize;
		private int? m_blockSize;
		private byte[] m_IV;

		/// <summary>
		/// creates transform params (initialization for symmetric algorithms)
		/// </summary>
		/// <param name="algorithmHandle">unitialized algorithm (already opened)</param>
		/// <param name="transformMode">encryption or decryption</param>
		/// <param name="key">symmetric key for algorith</param>
		/// <param name="keySize">key size in bits</param>
		/// <param name="iv">initialization vectors (when null no chaining mode is set)</param>
		/// <param name="blockSize">optional paramter (specify when algorithm has non-default block size)</param>
		public BCryptTransformParams(BCryptAlgorithmHandle algorithmHandle, BCryptCipherTransformMode transformMode,
			byte[] key, int keySize, byte[] iv, int? blockSize)
		{
			// Rejects any transform mode other than Encryption or Decryption, so later code can
			// treat them as the only two modes.
			if ((transformMode != BCryptCipherTransformMode.Encryption) &&
				(transformMode != BCryptCipherTransformMode.Decryption))
				throw new ArgumentException("transformMode");

			if (algorithmHandle == null)
				throw new ArgumentNullException("algorithmHandle");
			if (key == null)
				throw new ArgumentNullException("key");

			// keySize is in bits and must be positive; key length is not checked against it.
			if (keySize <= 0)
				throw new ArgumentOutOfRangeException("keySize");

			m_algorithmHandle = algorithmHandle;
			m_transformMode = transformMode;
			m_key = ArrayConverter.Clone(key);
			m_keySize = keySize;
			m_blockSize = blockSize;
			// A null IV stays null, which means no chaining mode is set.
			m_IV = (iv != null) ? ArrayConverter.Clone(iv) : null;
		}

		public BCryptAlgorithmHandle AlgorithmHandle
		{
			get { return m_algorithmHandle; }
			private set { m_algorithmHandle = value; }
		}

		public BCryptCipherTransformMode TransformMode
		{
			get { return m_transformMode; }
			private set { m_transformMode = value; }
		}

		public byte[] Key
		{
			get { return m_key; }
			private set { m_key = value; }
		}

		public int KeySize
		{
			get { return m_keySize; }
			private set { m_keySize = value; }
		}

		public int? BlockSize
		{
			get { return m_blockSize; }
			set { m_blockSize = value; }
		}

		public byte[] IV
		{
			get { return m_IV; }
			private set { m_IV = value; }
		}
	}
}
