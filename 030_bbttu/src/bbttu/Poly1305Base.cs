using System;

namespace bbttu {
	/// <summary>
	/// Base class for Poly1305-MAC.
	/// </summary>
	internal abstract class Poly1305Base : System.Security.Cryptography.KeyedHashAlgorithm, Rebex.Security.Cryptography.IHashTransform, IDisposable {
		/// <summary>
		/// Size of the key in bytes.
		/// </summary>
		public const int awcxf = 32;
		
		public const int vujer = 16;
		
		/// <summary>
		/// Size of the block in bytes.
		/// </summary>
		public const int gyabt = 16;
		
		public const int cuyvn = 15;
		
		public const int fqnjx = 16;
		
		public const int ryrax = 2;
		
		public const ulong roalx = 18446744073709551611UL;
		
		public const ulong ykzyb = 18446744073709551615UL;
		
		public const ulong ogmne = (ulong)3L;
		
		public const ulong ijqdn = (ulong)1152921487695413247L;
		
		public const ulong ulyfr = (ulong)1152921487695413244L;
		
		/// <summary>
		/// The message states the key size as text; keep it in step with awcxf.
		/// </summary>
		public const string jitzo = "Key must have 32 bytes";

		/// <summary>
		/// Disposable object flag.
		/// </summary>
		private bool disposed;

		public abstract bool ipxch {
			get;
		}

		/// <summary>
		/// Calculates hash.
		/// </summary>
		/// <returns>A hash.</returns>
		public abstract byte[] GetHash();

		/// <summary>
		/// Resets internal state.
		/// </summary>
		public abstract void Reset();

		/// <summary>
		/// Sets the key.
		/// </summary>
		/// <param name="p0">A key.</param>
		protected abstract void bjtix(jaimz<byte> p0);

		/// <summary>
		/// Sets the counter.
		/// </summary>
		/// <param name="p0">Lower part of the counter.</param>
		/// <param name="p1">Higher part of the counter.</param>
		protected abstract void umxex(ulong p0, ulong p1);

		/// <summary>
		/// Hashes data.
		/// </summary>
		/// <param name="p0">Buffer.</param>
		/// <param name="p1">Data offset.</param>
		/// <param name="p2">Number of bytes.</param>
		/// <param name="p3">Indicates whether the last block should be marked.</param>
		protected abstract void iqrfl(byte[] p0, int p1, int p2, bool p3);

		/// <summary>
		/// Finalizes the processing and outputs the tag to the specified buffer.
		/// </summary>
		/// <param name="p0">A writable span of bytes where the output tag should be placed. Note that a tag is always the same size (16 bytes).</param>
		protected abstract void gjswq(jaimz<byte> p0);

		/// <summary>
		/// Initializes a new instance of the <see cref="Poly1305Base" /> class.
		/// </summary>
		protected Poly1305Base() {
			this.disposed = false;
		}

		/// <summary>
		/// Accumulates a hash.
		/// </summary>
		/// <param name="buffer">Buffer.</param>
		/// <param name="offset">Data offset.</param>
		/// <param name="count">Number of bytes.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void Process(byte[] buffer, int offset, int count) {
			// Process never marks a last block; only direct callers of qrjyn can pass true.
			this.qrjyn(buffer, offset, count, false);
		}

		/// <summary>
		/// Sets the counter.
		/// </summary>
		/// <param name="p0">Lower part of the counter.</param>
		/// <param name="p1">Higher part of the counter.</param>
		public void miars(ulong p0, ulong p1) {
			this.umxex(p0, p1);
		}

		/// <summary>
		/// Hashes data.
		/// </summary>
		/// <param name="p0">Buffer.</param>
		/// <param name="p1">Data offset.</param>
		/// <param name="p2">Number of bytes.</param>
		/// <param name="p3">Indicates whether the last block should be marked.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void qrjyn(byte[] p0, int p1, int p2, bool p3) {
			cpvbk.arlrq(p0, p1, p2);
			// The derived class receives the arguments only after cpvbk.arlrq has been called with
			// them.
			this.iqrfl(p0, p1, p2, p3);
		}

		/// <summary>
		/// Finalizes the processing and outputs the tag to the specified buffer.
		/// </summary>
		/// <param name="p0">A writable span of bytes where the output tag should be placed. Note that a tag is always the same size (16 bytes).</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public virtual void prdtw(jaimz<byte> p0) {
			// This wrapper is virtual, so a subclass may override it and bypass gjswq.
			this.gjswq(p0);
		}

		/// <summary>
		/// Sets the key.
		/// </summary>
		/// <param name="p0">A key.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void witue(jaimz<byte> p0) {
			this.bjtix(p0);
		}

		/// <summary>
		/// When overridden in a derived class, gets the input block size.
		/// </summary>
		public override int InputBlockSize {
			get {
				// Equals gyabt; the literal is repeated, so both must change together.
				return 16;
			}
		}

		/// <summary>
		/// Creates a default implementation.
		/// </summary>
		/// <param name="p0">Key.</param>
		public static Poly1305Base bqoqn(jaimz<byte> p0) {
			// Always returns a new Poly1305 built from the given key.
			return new Poly1305(p0);
		}

		/// <summary>
		/// Free used and hidden memory.
		/// </summary>
		/// <param name="disposing">If <see langword="true" />, the object gets disposed.</param>
		protected override void Dispose(bool disposing) {
			// The flag is set before base disposal, so pkutx reports disposal even if base.Dispose
			// throws.
			this.disposed = true;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Throws when <see cref="Dispose(bool)" /> has been called.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		[System.Diagnostics.Conditional("DEBUG")]
		protected void pkutx() {
			// Because of the Conditional attribute, calls to pkutx are removed from non-DEBUG
			// builds, so this check runs only in debug builds.
			if (this.disposed) {
				// The object name is a fixed string, not the runtime type name of the subclass.
				throw new ObjectDisposedException("Poly1305Base");
			}
		}
	}
}
