using System;
using System.Security.Cryptography;
using bbttu;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Computes hashes with the algorithm given by its id (hands on to .NET's hash algorithms; MD4,
	/// which .NET lacks, uses the library's own transform).
	/// </summary>
	public class HashingAlgorithm
	{
		private readonly HashingAlgorithmId id;

		/// <summary>
		/// Creates a hashing algorithm of the given id.
		/// </summary>
		public HashingAlgorithm(HashingAlgorithmId id)
		{
			// Fails early for an unsupported id.
			rjxoo(id, true).Dispose();
			this.id = id;
		}

		/// <summary>
		/// Creates a transform computing hashes of this algorithm piece by piece.
		/// </summary>
		public IHashTransform CreateTransform()
		{
			return new AlgorithmHashTransform(rjxoo(this.id, true));
		}

		/// <summary>
		/// Computes the hash of the data.
		/// </summary>
		public byte[] ComputeHash(byte[] data)
		{
			return ComputeHash(this.id, data);
		}

		/// <summary>
		/// Computes the hash of the data.
		/// </summary>
		public static byte[] ComputeHash(HashingAlgorithmId id, byte[] data)
		{
			if (data == null)
				throw new ArgumentNullException("data");
			return ComputeHash(id, data, 0, data.Length);
		}

		/// <summary>
		/// Computes the hash of count bytes of the data at offset.
		/// </summary>
		public static byte[] ComputeHash(HashingAlgorithmId id, byte[] data, int offset, int count)
		{
			using (HashAlgorithm algorithm = rjxoo(id, true))
			{
				return algorithm.ComputeHash(data, offset, count);
			}
		}

		/// <summary>
		/// Creates a hash algorithm; with ownFallback set, MD5 falls back to the library's own transform
		/// where the platform refuses it (FIPS mode).
		/// </summary>
		internal static HashAlgorithm rjxoo(HashingAlgorithmId id, bool ownFallback)
		{
			switch (id)
			{
				case HashingAlgorithmId.SHA1:
					return SHA1.Create();
				case HashingAlgorithmId.SHA256:
					return SHA256.Create();
				case HashingAlgorithmId.SHA384:
					return SHA384.Create();
				case HashingAlgorithmId.SHA512:
					return SHA512.Create();
				case HashingAlgorithmId.MD5:
					try
					{
						return MD5.Create();
					}
					catch (InvalidOperationException)
					{
						if (!ownFallback)
							throw;
						return new TransformHashAlgorithm(new Md5HashTransform());
					}
				case HashingAlgorithmId.MD4:
					return new TransformHashAlgorithm(new Md4HashTransform());
				default:
					throw new CryptographicException(string.Format("Unsupported hash algorithm '{0}'.", id));
			}
		}

		/// <summary>
		/// A <see cref="HashAlgorithm"/> as a hash transform.
		/// </summary>
		private sealed class AlgorithmHashTransform : IHashTransform
		{
			private static readonly byte[] empty = new byte[0];
			private readonly HashAlgorithm algorithm;

			public AlgorithmHashTransform(HashAlgorithm algorithm)
			{
				this.algorithm = algorithm;
			}

			public int HashSize
			{
				get { return this.algorithm.HashSize; }
			}

			public void Process(byte[] buffer, int offset, int count)
			{
				this.algorithm.TransformBlock(buffer, offset, count, null, 0);
			}

			public byte[] GetHash()
			{
				this.algorithm.TransformFinalBlock(empty, 0, 0);
				return this.algorithm.Hash;
			}

			public void Reset()
			{
				this.algorithm.Initialize();
			}

			public void Dispose()
			{
				this.algorithm.Dispose();
			}
		}

		/// <summary>
		/// A hash transform as a <see cref="HashAlgorithm"/>.
		/// </summary>
		private sealed class TransformHashAlgorithm : HashAlgorithm
		{
			private readonly IHashTransform transform;

			public TransformHashAlgorithm(IHashTransform transform)
			{
				this.transform = transform;
				this.HashSizeValue = transform.HashSize;
			}

			public override void Initialize()
			{
				this.transform.Reset();
			}

			protected override void HashCore(byte[] array, int ibStart, int cbSize)
			{
				this.transform.Process(array, ibStart, cbSize);
			}

			protected override byte[] HashFinal()
			{
				byte[] hash = this.transform.GetHash();
				this.transform.Reset();
				return hash;
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing)
					this.transform.Dispose();
				base.Dispose(disposing);
			}
		}
	}
}
