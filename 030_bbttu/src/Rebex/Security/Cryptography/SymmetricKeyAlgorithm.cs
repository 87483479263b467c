using System;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Symmetric cipher of the given id in CBC mode with PKCS #7 padding (hands on to .NET's AES,
	/// TripleDES, DES and RC2).
	/// </summary>
	public class SymmetricKeyAlgorithm : IDisposable
	{
		private readonly SymmetricKeyAlgorithmId id;
		private readonly SymmetricAlgorithm algorithm;

		/// <summary>
		/// Creates a cipher of the given id.
		/// </summary>
		public SymmetricKeyAlgorithm(SymmetricKeyAlgorithmId id)
		{
			this.algorithm = Create(id);
			this.id = id;
		}

		/// <summary>
		/// Gets the id of the cipher.
		/// </summary>
		public SymmetricKeyAlgorithmId Algorithm
		{
			get { return this.id; }
		}

		/// <summary>
		/// Gets or sets the key size in bits.
		/// </summary>
		public int KeySize
		{
			get { return this.algorithm.KeySize; }
			set { this.algorithm.KeySize = value; }
		}

		/// <summary>
		/// Gets or sets the key.
		/// </summary>
		public byte[] Key
		{
			get { return this.algorithm.Key; }
			set { this.algorithm.Key = value; }
		}

		/// <summary>
		/// Gets or sets the initialization vector.
		/// </summary>
		public byte[] IV
		{
			get { return this.algorithm.IV; }
			set { this.algorithm.IV = value; }
		}

		/// <summary>
		/// Creates an encryptor with the key and IV.
		/// </summary>
		public ICryptoTransform CreateEncryptor()
		{
			return this.algorithm.CreateEncryptor();
		}

		/// <summary>
		/// Creates a decryptor with the key and IV.
		/// </summary>
		public ICryptoTransform CreateDecryptor()
		{
			return this.algorithm.CreateDecryptor();
		}

		/// <summary>
		/// Releases the cipher.
		/// </summary>
		public void Dispose()
		{
			this.algorithm.Clear();
		}

		private static SymmetricAlgorithm Create(SymmetricKeyAlgorithmId id)
		{
			switch (id)
			{
				case SymmetricKeyAlgorithmId.AES:
					return Aes.Create();
				case SymmetricKeyAlgorithmId.TripleDES:
					return TripleDES.Create();
				case SymmetricKeyAlgorithmId.DES:
					return DES.Create();
				case SymmetricKeyAlgorithmId.ArcTwo:
					return RC2.Create();
				default:
					throw new CryptographicException(string.Format("Unsupported symmetric algorithm '{0}'.", id));
			}
		}
	}
}
