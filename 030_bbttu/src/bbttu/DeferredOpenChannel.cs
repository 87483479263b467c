using System;
using System.Threading.Tasks;

namespace bbttu
{
	/// <summary>
	/// Represents a byte channel with a deferred-open.
	/// The channel is opened upon first access.
	/// </summary>
	internal class DeferredOpenChannel : unnbc, juuai, uabmv, System.IDisposable, bgooz, mjxjm {
		private readonly qqdxo behavior;
		/// <summary>
		/// Lazy with default settings is thread-safe, so the factory runs at most once even with
		/// concurrent first use.
		/// </summary>
		private readonly System.Lazy<unnbc> channel;

		/// <summary>
		/// Initializes the deferred open channel.
		/// </summary>
		/// <param name="createChannelFunc">A callback that will open the channel on first access.</param>
		public DeferredOpenChannel( System.Func<unnbc> createChannelFunc )
			: this( createChannelFunc, qqdxo.bcctp ) {
		}

		/// <summary>
		/// Initializes the deferred open channel.
		/// </summary>
		/// <param name="createChannelFunc">A callback that will open the channel on first access.</param>
		/// <param name="behavior">The channel behavior.</param>
		public DeferredOpenChannel( System.Func<unnbc> createChannelFunc, qqdxo behavior ) {
			if ( createChannelFunc == null )
				throw new ArgumentNullException( nameof( createChannelFunc ) );

			this.channel = new System.Lazy<unnbc>( createChannelFunc );
			this.behavior = behavior;
		}

		/// <summary>
		/// Indicates if the underlying channel has been opened (i.e. the factory has been invoked).
		/// </summary>
		public bool urpxo {
			get { return this.channel.IsValueCreated; }
		}

		/// <summary>
		/// Disposes the underlying channel (if it has been opened or the behavior requires opening it).
		/// </summary>
		public void Dispose() {
			// Without the forcing flag an unopened channel is not created just to be disposed.
			if ( this.channel.IsValueCreated == false && this.ForceOpenOnClose() == false )
				return;

			// dispose
			this.channel.Value.Dispose();
		}

		/// <summary>
		/// Closes the underlying channel (if it has been opened or the behavior requires opening it).
		/// </summary>
		public Task wyyek() {
			// An unopened channel that need not be forced returns a completed task instead of
			// opening it.
			if ( this.channel.IsValueCreated == false && this.ForceOpenOnClose() == false )
				return rglfm.iajbv;

			// forward
			return this.channel.Value.wyyek();
		}

		/// <summary>
		/// Reads bytes from the underlying channel, opens it if it has not been opened yet.
		/// </summary>
		public Task<int> dahbr( System.ArraySegment<byte> p0 ) {
			return this.channel.Value.dahbr( p0 );
		}

		/// <summary>
		/// Writes bytes into the underlying channel, opens it if it has not been opened yet.
		/// </summary>
		public Task<int> ejvle( System.ArraySegment<byte> p0 ) {
			return this.channel.Value.ejvle( p0 );
		}

		/// <summary>
		/// Forwards to the underlying channel if it has been opened.
		/// </summary>
		public Task xwvmj() {
			// Unlike close, this call never opens the channel, whatever the behavior flags.
			if ( this.channel.IsValueCreated == false )
				return rglfm.txcgt;

			return this.channel.Value.xwvmj();
		}

		/// <summary>
		/// Opens the underlying channel if it has not been opened yet.
		/// </summary>
		public void xdqnr() {
			// Reading Value runs the factory; the local only forces that evaluation.
			var channelValue = this.channel.Value;
		}

		#region Private Helper

		/// <summary>
		/// Returns true if the behavior requires opening the channel in order to close it.
		/// </summary>
		/// <returns></returns>
		private bool ForceOpenOnClose() {
			// The behavior is treated as flags; any set bit of that flag forces opening.
			return ( this.behavior & qqdxo.gwskf ) != 0;
		}

		#endregion
	}
}
