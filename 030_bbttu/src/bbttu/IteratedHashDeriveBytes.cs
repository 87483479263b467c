using System;

namespace bbttu {
	/// <summary>
	/// Derives key bytes by iterated hashing of a password and a salt.
	/// </summary>
	internal class IteratedHashDeriveBytes : System.Security.Cryptography.DeriveBytes {
		/// <summary>
		/// Hash transform.
		/// </summary>
		private Rebex.Security.Cryptography.IHashTransform m_digest;

		/// <summary>
		/// Digest size.
		/// </summary>
		private int m_digest_size;

		/// <summary>
		/// A password.
		/// </summary>
		private byte[] m_password;

		/// <summary>
		/// Count of iterations.
		/// </summary>
		private int m_iterations;

		/// <summary>
		/// A salt.
		/// </summary>
		private byte[] m_salt;

		/// <summary>
		/// A temprary block.
		/// </summary>
		private byte[] m_block;

		/// <summary>
		/// Read position in buffer.
		/// </summary>
		private int m_buffer_posiiton;

		/// <summary>
		/// End of the data in buffer.
		/// </summary>
		private int m_block_index;

		/// <summary>
		/// Buffer for derived key.
		/// </summary>
		private byte[] m_buffer;

		/// <summary>
		/// Converts the string to the <see cref="T:System.Byte[]"/> using the UTF-8 encoding.
		/// </summary>
		/// <param name="password">The string password.</param>
		/// <returns>The byte array.</returns>
		private static byte[] GetPasswordBytes(string password) {
			if (password == null) {
				throw new System.ArgumentNullException("password");
			}
			return System.Text.Encoding.UTF8.GetBytes(password);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="IteratedHashDeriveBytes"/> using the specified algorithm, string password, salt and iterations.
		/// </summary>
		/// <param name="alg">A hashing algorithm.</param>
		/// <param name="password">A string password.</param>
		/// <param name="salt">A salt.</param>
		/// <param name="iterations">The number of iterations used.</param>
		public IteratedHashDeriveBytes(Rebex.Security.Cryptography.HashingAlgorithmId alg, string password, byte[] salt, int iterations)
            : this(alg, GetPasswordBytes(password), salt, iterations) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="IteratedHashDeriveBytes" /> using the specified algorithm, byte array password, salt and iterations.
		/// </summary>
		/// <param name="alg">A hashing algorithm.</param>
		/// <param name="password">A byte array password.</param>
		/// <param name="salt">A salt.</param>
		/// <param name="iterations">The number of iterations used.</param> 
		public IteratedHashDeriveBytes(Rebex.Security.Cryptography.HashingAlgorithmId alg, byte[] password, byte[] salt, int iterations) {
			if (password == null) {
				throw new System.ArgumentNullException("password");
			}
			this.m_digest = new Rebex.Security.Cryptography.HashingAlgorithm(alg).CreateTransform();
			// HashSize is in bits, so a 160-bit hash gives a 20-byte digest and a 20-byte buffer.
			this.m_digest_size = this.m_digest.HashSize / 8;
			// The password array is kept by reference, unlike the salt, so it must stay unchanged
			// while this object is in use.
			this.m_password = password;
			// Salt and iterations go through their setters for validation, and each setter calls
			// ResetState, which sizes m_buffer from m_digest_size; that field must therefore be
			// set first.
			this.skkmb = salt;
			this.ulfos = iterations;
			this.ResetState();
		}

		/// <summary>
		/// Calculates a key block.
		/// </summary>
		/// <returns>The calculated block.</returns>
		private byte[] ComputeNextBlock() {
			// concat previous block + password + salt
			int length = this.m_block.Length + this.m_password.Length + this.m_salt.Length;
			// After a reset m_block is empty, so the first input is password + salt and later ones
			// prepend the previous block. With a 20-byte digest, 6-byte password and 8-byte salt,
			// inputs are 14 then 34 bytes.
			byte[] input = new byte[length];
			this.m_block.CopyTo(input, 0);
			this.m_password.CopyTo(input, this.m_block.Length);
			this.m_salt.CopyTo(input, this.m_block.Length + this.m_password.Length);
			this.m_block = input;

			// hash repeatedly
			for (int i = 0; i < this.m_iterations; ++i) {
				this.m_digest.Process(this.m_block, 0, this.m_block.Length);
				this.m_block = this.m_digest.GetHash();
				this.m_digest.Reset();
			}
			return this.m_block;
		}

		/// <summary>
		/// Resets the class and clears data.
		/// </summary>
		private void ResetState() {
			// clear buffers
			if (this.m_buffer != null) {
				// The old buffer is zeroed before it is dropped so derived bytes do not linger in
				// it.
				Array.Clear(this.m_buffer, 0, this.m_buffer.Length);
			}
			this.m_buffer = new byte[this.m_digest_size];
			if (this.m_block != null) {
				Array.Clear(this.m_block, 0, this.m_block.Length);
			}
			this.m_block = new byte[0];
			this.m_buffer_posiiton = 0;
			this.m_block_index = 0;
		}

		/// <summary>
		/// Resets the current object.
		/// </summary>
		public override void Reset() {
			this.ResetState();
		}

		/// <summary>
		/// Returns a derived key with desired size.
		/// </summary>
		/// <param name="cb">A size, in bytes, of returned key. The value cb must be a positive integer.</param>
		/// <returns>A derived key.</returns>
		/// <exception cref="T:System.ArgumentOutOfRangeException">For impovalid parameters.</exception>
		public override byte[] GetBytes(int cb) {
			if (cb <= 0) {
				throw new ArgumentOutOfRangeException("cb");
			}

			// get buffer
			byte[] key = new byte[cb];

			// Bytes from m_buffer_posiiton up to m_block_index are left over from the previous
			// call and are handed out first.
			int diff = this.m_block_index - this.m_buffer_posiiton;
			int posiiton = 0;

			// read from key buffer
			if (diff > 0) {
				// When cb equals the leftover count this falls through: all leftover bytes are
				// copied, the indices reset and the loop below does not run.
				if (cb < diff) {
					Array.Copy(this.m_buffer, this.m_buffer_posiiton, key, 0, cb);
					this.m_buffer_posiiton += cb;
					return key;
				}
				Array.Copy(this.m_buffer, this.m_buffer_posiiton, key, 0, diff);
				posiiton += diff;
				this.m_buffer_posiiton = 0;
				this.m_block_index = 0;
			}

			// read remaining data
			while (posiiton < cb) {
				// fetch new
				byte[] block = this.ComputeNextBlock();
				diff = cb - posiiton;
				if (diff <= this.m_digest_size) {
					Array.Copy(block, 0, key, posiiton, diff);
					posiiton += diff;
					// Both indices are 0 here, so the unused tail is saved from offset 0. With a
					// 20-byte digest, cb 30 takes one whole block and 10 bytes of the next,
					// keeping 10 for the next call.
					Array.Copy(block, diff, this.m_buffer, this.m_buffer_posiiton, this.m_digest_size - diff);
					this.m_block_index = this.m_block_index + this.m_digest_size - diff;
					return key;
				}
				Array.Copy(block, 0, key, posiiton, this.m_digest_size);
				posiiton += this.m_digest_size;
			}
			return key;
		}

		/// <summary>
		/// Gets or sets a value how much iterations will be done during the key derivation.
		/// </summary>
		/// <remarks>
		/// If you change this value all previous derived data will be invalidated.
		/// </remarks>
		public int ulfos {
			get {
				return this.m_iterations;
			}
			set {
				// At least one round is required; with none the block would be the raw
				// concatenation rather than digest-sized.
				if (value <= 0) {
					throw new ArgumentOutOfRangeException("value");
				}
				this.m_iterations = value;
				this.ResetState();
			}
		}

		/// <summary>
		/// Gets or sets a salt used for key derivation.
		/// </summary>
		/// <remarks>
		/// If you change this value all previous derived data will be invalidated.
		/// </remarks>
		public byte[] skkmb {
			get {
				// A copy is returned so callers cannot alter the stored salt.
				return (byte[])this.m_salt.Clone();
			}
			set {
				if (value == null) {
					throw new ArgumentNullException("value");
				}
				if (value.Length < 8) {
					throw new ArgumentException("Not enough data.", "value");
				}
				this.m_salt = (byte[])value.Clone();
				this.ResetState();
			}
		}
	}
}
