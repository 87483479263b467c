using System;
using System.Threading.Tasks;

namespace bbttu
{
	/// <summary>
	/// Represents a byte channel wrapper for pre-buffered data.
	/// Once the supplied data is gone, reading is redirected to the underlying channel.
	/// </summary>
	internal class PrebufferedChannel : unnbc, juuai, uabmv, System.IDisposable, bgooz, mjxjm {
		private readonly unnbc inner;
		private System.ArraySegment<byte> prebuffered;

		/// <summary>
		/// Initializes the byte channel wrapper for pre-buffered data.
		/// </summary>
		/// <param name="inner"></param>
		/// <param name="prebuffered"></param>
		public PrebufferedChannel( unnbc inner, System.ArraySegment<byte> prebuffered ) {
			this.inner = inner;
			this.prebuffered = prebuffered;
		}

		/// <summary>
		/// Disposes the underlying channel.
		/// </summary>
		public void Dispose() {
			this.inner.Dispose();
		}

		/// <summary>
		/// Closes the underlying channel.
		/// </summary>
		public Task wyyek() {
			return this.inner.wyyek();
		}

		/// <summary>
		/// Reads up to the specified number of bytes. Pre-buffered data is returned first, then reroutes to the underlying channel.
		/// </summary>
		public Task<int> dahbr( System.ArraySegment<byte> p0 ) {
			// Buffered bytes are served alone; a read never mixes them with bytes from the inner
			// channel.
			if ( this.prebuffered.Count > 0 ) {
				// forward the buffered data
				var count = Math.Min( this.prebuffered.Count, p0.Count );

				// The copy is bounded by the smaller count: 5 buffered bytes into a 3-byte target
				// copies 3 and leaves 2.
				Array.Copy( this.prebuffered.Array, this.prebuffered.Offset, p0.Array, p0.Offset, count );
				// The segment advances over what was copied, so the same bytes are never returned
				// twice.
				this.prebuffered = new ArraySegment<byte>( this.prebuffered.Array, this.prebuffered.Offset + count, this.prebuffered.Count - count );

				// Returned as an already completed task; no asynchronous read takes place.
				return rglfm.arwko<int>( count );
			}

			// forward the call
			return this.inner.dahbr( p0 );
		}

		/// <summary>
		/// Writes bytes into the underlying channel.
		/// </summary>
		public Task<int> ejvle( System.ArraySegment<byte> p0 ) {
			return this.inner.ejvle( p0 );
		}

		/// <summary>
		/// Forwards to the underlying channel.
		/// </summary>
		public Task xwvmj() {
			return this.inner.xwvmj();
		}
	}
}
