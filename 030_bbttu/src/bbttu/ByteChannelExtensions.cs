using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace bbttu
{
	/// <summary>
	/// Provides extra methods for byte channels.
	/// </summary>
	internal static class ByteChannelExtensions
	{
		/// <summary>
		/// Reads until the specified buffer is filled.
		/// </summary>
		/// <param name="channel">Channel.</param>
		/// <param name="data">Data.</param>
		public static async Task bebyh( this mjxjm channel, jaimz<byte> data )
		{
			// The loop ends only once the whole buffer is filled; a read returning 0 means the
			// channel has ended, so an end-of-stream error is thrown.
			var remaining = data.ozxfu;
			while ( remaining > 0 ) {
				// Each read targets the unfilled tail: with a length of 10 and 4 bytes still
				// missing, the slice starts at offset 6.
				var received = await channel.dahbr( (ArraySegment<byte>)data.lblgx( data.ozxfu - remaining ) ).ConfigureAwait( false );
				if ( received == 0 )
					throw new EndOfStreamException();
				// A read may return fewer bytes than requested, so the remainder is tracked and
				// the loop issues further reads.
				remaining -= received;
			}
		}

		/// <summary>
		/// Reads up to the specified number of bytes with timeout.
		/// </summary>
		/// <param name="channel">Channel.</param>
		/// <param name="data">Data.</param>
		/// <param name="timeout">The timeout.</param>
		public static Task<int> xaizm( this mjxjm channel, ArraySegment<byte> data, TimeSpan timeout )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );

			// The read is started before the timeout wrapper is applied, so it begins at once;
			// only waiting on it is bounded.
			return zegkc.cwied<int>( channel.dahbr( data ), timeout );
		}

		/// <summary>
		/// Reads up to the specified number of bytes with cancellation.
		/// </summary>
		/// <param name="channel">Channel.</param>
		/// <param name="data">Data.</param>
		/// <param name="cancellationToken">Cancellation token.</param>
		public static Task<int> kclgj( this mjxjm channel, ArraySegment<byte> data, CancellationToken cancellationToken )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );

			// The read itself gets no token; the token only bounds how long the returned task
			// waits.
			return zegkc.vtlxs<int>( channel.dahbr( data ), cancellationToken );
		}

		/// <summary>
		/// Reads up to the specified number of bytes with timeout and cancellation.
		/// </summary>
		/// <param name="channel">Channel.</param>
		/// <param name="data">Data.</param>
		/// <param name="timeout">The timeout (in milliseconds).</param>
		/// <param name="cancellationToken">Cancellation token.</param>
		public static Task<int> ylimj( this mjxjm channel, ArraySegment<byte> data, int timeout, CancellationToken cancellationToken )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );

			// An int timeout is taken as milliseconds, so 1500 becomes a TimeSpan of 1.5 seconds.
			return zegkc.ggfbi<int>( channel.dahbr( data ), TimeSpan.FromMilliseconds( timeout ), cancellationToken );
		}

		/// <summary>
		/// Reads up to the specified number of bytes with timeout and cancellation.
		/// </summary>
		/// <param name="channel">Channel.</param>
		/// <param name="data">Data.</param>
		/// <param name="timeout">The timeout.</param>
		/// <param name="cancellationToken">Cancellation token.</param>
		public static Task<int> wrymw( this mjxjm channel, ArraySegment<byte> data, TimeSpan timeout, CancellationToken cancellationToken )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );

			return zegkc.ggfbi<int>( channel.dahbr( data ), timeout, cancellationToken );
		}

		/// <summary>
		/// Writes up to the specified number of bytes with timeout.
		/// </summary>
		/// <param name="channel">Channel.</param>
		/// <param name="data">Data.</param>
		/// <param name="timeout">The timeout (in milliseconds).</param>
		public static Task<int> dpcdd( this juuai channel, ArraySegment<byte> data, int timeout )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );

			// The write is started before the timeout wrapper is applied, so it is already in
			// flight when the timer begins.
			return zegkc.cwied<int>( channel.ejvle( data ), TimeSpan.FromMilliseconds( timeout ) );
		}

		/// <summary>
		/// Writes up to the specified number of bytes with timeout.
		/// </summary>
		/// <param name="channel">Channel.</param>
		/// <param name="data">Data.</param>
		/// <param name="timeout">The timeout.</param>
		public static Task<int> gvqzb( this juuai channel, ArraySegment<byte> data, TimeSpan timeout )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );

			return zegkc.cwied<int>( channel.ejvle( data ), timeout );
		}

		/// <summary>
		/// Writes up to the specified number of bytes with cancellation.
		/// </summary>
		/// <param name="channel">Channel.</param>
		/// <param name="data">Data.</param>
		/// <param name="cancellationToken">Cancellation token.</param>
		public static Task<int> pvedm( this juuai channel, ArraySegment<byte> data, CancellationToken cancellationToken )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );

			return zegkc.vtlxs<int>( channel.ejvle( data ), cancellationToken );
		}

		/// <summary>
		/// Writes up to the specified number of bytes with timeout and cancellation.
		/// </summary>
		/// <param name="channel">Channel.</param>
		/// <param name="data">Data.</param>
		/// <param name="timeout">The timeout.</param>
		/// <param name="cancellationToken">Cancellation token.</param>
		public static Task<int> lrkqf( this juuai channel, ArraySegment<byte> data, TimeSpan timeout, CancellationToken cancellationToken )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );

			return zegkc.ggfbi<int>( channel.ejvle( data ), timeout, cancellationToken );
		}

		/// <summary>
		/// Writes up to the specified number of bytes with timeout and cancellation.
		/// </summary>
		/// <param name="channel">Channel.</param>
		/// <param name="data">Data.</param>
		/// <param name="timeout">The timeout (in milliseconds).</param>
		/// <param name="cancellationToken">Cancellation token.</param>
		public static Task<int> grfgq( this juuai channel, ArraySegment<byte> data, int timeout, CancellationToken cancellationToken )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );

			return zegkc.ggfbi<int>( channel.ejvle( data ), TimeSpan.FromMilliseconds( timeout ), cancellationToken );
		}

		/// <summary>
		/// Writes all of the specified data.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="data">The buffer to write from.</param>
		/// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
		public static Task zsaxy( this juuai channel, jaimz<byte> data )
		{
			// No cancellation is possible through this overload; the whole buffer is written or
			// the write task fails.
			return wbbbf( channel, (ArraySegment<byte>)data, CancellationToken.None );
		}

		/// <summary>
		/// Applies a timeout to an asynchronous write operation.
		/// If the operation times-out, a timeout exception is thrown.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="data">The buffer to write from.</param>
		/// <param name="timeout">The timeout (in milliseconds).</param>
		/// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
		public static Task bytjc( this juuai channel, jaimz<byte> data, int timeout )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );

			// The timeout covers the whole multi-step write, not each single write to the channel.
			return zegkc.bsrhd( zsaxy( channel, data ), TimeSpan.FromMilliseconds( timeout ) );
		}

		/// <summary>
		/// Applies a timeout to an asynchronous write operation.
		/// If the operation times-out, a timeout exception is thrown.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="data">The buffer to write from.</param>
		/// <param name="timeout">The timeout.</param>
		/// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
		public static Task tinwu( this juuai channel, jaimz<byte> data, TimeSpan timeout )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );

			return zegkc.bsrhd( zsaxy( channel, data ), timeout );
		}

		/// <summary>
		/// Applies a cancellation token to an asynchronous write operation.
		/// If the operation is cancelled, an exception is thrown.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="data">The buffer to write from.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
		public static Task wbbbf( this juuai channel, ArraySegment<byte> data, CancellationToken cancellationToken )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );
			// A default ArraySegment has a null array; it is rejected here before the conversion
			// that follows.
			if ( data.Array == null )
				throw new ArgumentException( "Array cannot be null.", nameof( data ) );

			// The token is checked by the write loop between writes and is also applied to waiting
			// on the combined task, so cancellation is observed even while a single write is
			// pending.
			return zegkc.gtwrh( WriteAllAsync( channel, (jaimz<byte>)data, cancellationToken ), cancellationToken );
		}

		/// <summary>
		/// Applies a timeout and/or cancellation token to an asynchronous write operation.
		/// If the operation is cancelled, an exception is thrown.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="data">The buffer to write from.</param>
		/// <param name="timeout">The timeout.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
		public static Task gcsry( this juuai channel, jaimz<byte> data, TimeSpan timeout, CancellationToken cancellationToken )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );

			// The same token goes to both the write loop and the timeout wrapper, so either can
			// end the operation.
			return zegkc.hybkq( wbbbf( channel, (ArraySegment<byte>)data, cancellationToken ), timeout, cancellationToken );
		}

		/// <summary>
		/// Applies a timeout and/or cancellation token to an asynchronous write operation.
		/// If the operation is cancelled, an exception is thrown.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="data">The buffer to write from.</param>
		/// <param name="timeout">The timeout (in milliseconds).</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
		public static Task mrvhc( this juuai channel, jaimz<byte> data, int timeout, CancellationToken cancellationToken )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );

			return zegkc.hybkq( wbbbf( channel, (ArraySegment<byte>)data, cancellationToken ), TimeSpan.FromMilliseconds( timeout ), cancellationToken );
		}

		/// <summary>
		/// Applies a timeout and/or cancellation token to an asynchronous write operation.
		/// The channel is disposed if the operation times-out.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="data">The buffer to write from.</param>
		/// <param name="timeout">The timeout (in milliseconds).</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
		public static Task tvxej( this juuai channel, ArraySegment<byte> data, int timeout, CancellationToken cancellationToken )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );

			// The channel is disposed only when the task failed with a timeout; cancellation or
			// other faults leave it open.
			return snbrt.xbfav( zegkc.hybkq( wbbbf( channel, data, cancellationToken ), TimeSpan.FromMilliseconds( timeout ), cancellationToken ),
				t => DisposeOnTimeout( channel, t ) );
		}

		/// <summary>
		/// Applies a timeout and/or cancellation token to an asynchronous write operation.
		/// The channel is disposed if the operation times-out.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="data">The buffer to write from.</param>
		/// <param name="timeout">The timeout.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
		public static Task lajcp( this juuai channel, ArraySegment<byte> data, TimeSpan timeout, CancellationToken cancellationToken )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );

			return snbrt.xbfav( zegkc.hybkq( wbbbf( channel, data, cancellationToken ), timeout, cancellationToken ),
				t => DisposeOnTimeout( channel, t ) );
		}

		/// <summary>
		/// Applies a timeout to an asynchronous write operation.
		/// The channel is disposed if the operation times-out.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="data">The buffer to write from.</param>
		/// <param name="timeout">The timeout.</param>
		/// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
		public static Task idmpo( this juuai channel, ArraySegment<byte> data, TimeSpan timeout )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );

			// Data is converted to the whole-buffer type so every byte is written before the
			// timeout is judged.
			return snbrt.xbfav( zegkc.bsrhd( zsaxy( channel, (jaimz<byte>)data ), timeout ),
				t => DisposeOnTimeout( channel, t ) );
		}

		/// <summary>
		/// Disposes the object if the operation timed-out.
		/// </summary>
		/// <param name="disposable">The disposable.</param>
		/// <param name="op">The operation.</param>
		private static void DisposeOnTimeout( IDisposable disposable, Task op )
		{
			// Only a timeout disposes; a timed-out write may still be pending, and the channel is
			// unusable after it.
			if ( IsTimedOut( op ) ) {
				disposable.Dispose();
			}
		}

		/// <summary>
		/// Applies a timeout to an asynchronous write operation.
		/// The channel is disposed if the operation times-out.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="data">The buffer to write from.</param>
		/// <param name="timeout">The timeout (in milliseconds).</param>
		/// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
		public static Task vfvfh( this juuai channel, ArraySegment<byte> data, int timeout )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );

			return snbrt.xbfav( zegkc.bsrhd( zsaxy( channel, (jaimz<byte>)data ), TimeSpan.FromMilliseconds( timeout ) ),
				t => DisposeOnTimeout( channel, t ) );
		}

		/// <summary>
		/// Applies a timeout to an asynchronous read operation.
		/// If the operation times-out, a timeout exception is thrown.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="data">The buffer to read into.</param>
		/// <param name="timeout">The timeout (in milliseconds).</param>
		/// <returns>A <see cref="Task{TResult}"/> representing the asynchronous operation.</returns>
		public static Task<int> adzsb( this mjxjm channel, ArraySegment<byte> data, int timeout )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );

			return zegkc.cwied<int>( channel.dahbr( data ), TimeSpan.FromMilliseconds( timeout ) );
		}

		/// <summary>
		/// Applies a timeout to an asynchronous write operation.
		/// The channel is disposed if the operation times-out.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="data">The buffer to write from.</param>
		/// <param name="timeout">The timeout.</param>
		/// <returns>A <see cref="Task{TResult}"/> representing the asynchronous operation.</returns>
		public static Task<int> mkwmt( this juuai channel, ArraySegment<byte> data, TimeSpan timeout )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );

			// The continuation disposes on timeout and then passes the byte count on, or rethrows
			// the original failure.
			return snbrt.hgkso<int, int>( zegkc.cwied<int>( channel.ejvle( data ), timeout ),
				t => DisposeOnTimeoutAndGetResult( channel, t ) );
		}

		/// <summary>
		/// Applies a timeout to an asynchronous read operation.
		/// The channel is disposed if the operation times-out.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="data">The buffer to read into.</param>
		/// <param name="timeout">The timeout.</param>
		/// <returns>A <see cref="Task{TResult}"/> representing the asynchronous operation.</returns>
		public static Task<int> pmmft( this mjxjm channel, ArraySegment<byte> data, TimeSpan timeout )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );

			// A timed-out read leaves the channel disposed, so callers must not reuse it after a
			// TimeoutException.
			return snbrt.hgkso<int, int>( zegkc.cwied<int>( channel.dahbr( data ), timeout ),
				t => DisposeOnTimeoutAndGetResult( channel, t ) );
		}

		/// <summary>
		/// Applies a timeout and/or cancellation token to an asynchronous read operation.
		/// The channel is disposed if the operation times-out.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="data">The buffer to read into.</param>
		/// <param name="timeout">The timeout (in milliseconds).</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>A <see cref="Task{TResult}"/> representing the asynchronous operation.</returns>
		public static Task<int> jwjwl( this mjxjm channel, ArraySegment<byte> data, int timeout, CancellationToken cancellationToken )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );

			return
				snbrt.hgkso<int, int>( zegkc.ggfbi<int>( channel.dahbr( data ), TimeSpan.FromMilliseconds( timeout ), cancellationToken ),
					t => DisposeOnTimeoutAndGetResult( channel, t ) );
		}

		/// <summary>
		/// Applies a timeout and/or cancellation token to an asynchronous read operation.
		/// The channel is disposed if the operation times-out.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="data">The buffer to read into.</param>
		/// <param name="timeout">The timeout.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>A <see cref="Task{TResult}"/> representing the asynchronous operation.</returns>
		public static Task<int> jfnvx( this mjxjm channel, ArraySegment<byte> data, TimeSpan timeout, CancellationToken cancellationToken )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );

			return
				snbrt.hgkso<int, int>( zegkc.ggfbi<int>( channel.dahbr( data ), timeout, cancellationToken ),
					t => DisposeOnTimeoutAndGetResult( channel, t ) );
		}

		/// <summary>
		/// Applies a timeout to an asynchronous read operation.
		/// The channel is disposed if the operation times-out.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="data">The buffer to read into.</param>
		/// <param name="timeout">The timeout (in milliseconds).</param>
		/// <returns>A <see cref="Task{TResult}"/> representing the asynchronous operation.</returns>
		public static Task<int> hxfwf( this mjxjm channel, ArraySegment<byte> data, int timeout )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );

			return
				snbrt.hgkso<int, int>( zegkc.cwied<int>( channel.dahbr( data ), TimeSpan.FromMilliseconds( timeout ) ),
					t => DisposeOnTimeoutAndGetResult( channel, t ) );
		}

		/// <summary>
		/// Applies a timeout and/or cancellation token to an asynchronous write operation.
		/// The channel is disposed if the operation times-out.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="data">The buffer to write from.</param>
		/// <param name="timeout">The timeout (in milliseconds).</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>A <see cref="Task{TResult}"/> representing the asynchronous operation.</returns>
		public static Task<int> cgfzx( this juuai channel, ArraySegment<byte> data, int timeout, CancellationToken cancellationToken )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );

			return
				snbrt.hgkso<int, int>( zegkc.ggfbi<int>( channel.ejvle( data ), TimeSpan.FromMilliseconds( timeout ), cancellationToken ),
					t => DisposeOnTimeoutAndGetResult( channel, t ) );
		}

		/// <summary>
		/// Applies a timeout and/or cancellation token to an asynchronous write operation.
		/// The channel is disposed if the operation times-out.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="data">The buffer to write from.</param>
		/// <param name="timeout">The timeout.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>A <see cref="Task{TResult}"/> representing the asynchronous operation.</returns>
		public static Task<int> fgigq( this juuai channel, ArraySegment<byte> data, TimeSpan timeout, CancellationToken cancellationToken )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );

			return
				snbrt.hgkso<int, int>( zegkc.ggfbi<int>( channel.ejvle( data ), timeout, cancellationToken ),
					t => DisposeOnTimeoutAndGetResult( channel, t ) );
		}

		/// <summary>
		/// Applies a timeout to an asynchronous write operation.
		/// The channel is disposed if the operation times-out.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="data">The buffer to write from.</param>
		/// <param name="timeout">The timeout (in milliseconds).</param>
		/// <returns>A <see cref="Task{TResult}"/> representing the asynchronous operation.</returns>
		public static Task<int> kmuos( this juuai channel, ArraySegment<byte> data, int timeout )
		{
			if ( channel == null )
				throw new ArgumentNullException( nameof( channel ) );

			return
				snbrt.hgkso<int, int>( zegkc.cwied<int>( channel.ejvle( data ), TimeSpan.FromMilliseconds( timeout ) ),
					t => DisposeOnTimeoutAndGetResult( channel, t ) );
		}

		/// <summary>
		/// Returns the result value.
		/// An object is disposed if the task timed-out.
		/// </summary>
		/// <param name="disposable">The disposable.</param>
		/// <param name="task">The task.</param>
		/// <returns>The return value of the task.</returns>
		private static int DisposeOnTimeoutAndGetResult( IDisposable disposable, Task<int> task )
		{
			if ( IsTimedOut( task ) ) {
				disposable.Dispose();
			}

			// Called before Result so that a faulted or cancelled task passes on its original
			// failure; the dispose above has already run by then.
			snbrt.ajnjp( task );

			return task.Result;
		}

		/// <summary>
		/// Returns true if the task faulted with a timeout exception.
		/// </summary>
		/// <param name="task">The task.</param>
		private static bool IsTimedOut( Task task )
		{
			// Only the first inner exception is checked; a timeout found later in the list does
			// not count.
			return task.IsFaulted && task.Exception != null && task.Exception.InnerExceptions != null && task.Exception.InnerExceptions.Count > 0 && task.Exception.InnerExceptions[ 0 ] is TimeoutException;
		}

		#region Internal Write Helpers

		/// <summary>
		/// Writes the specified data until all of it is sent.
		/// </summary>
		/// <param name="channel">Channel.</param>
		/// <param name="data">Data.</param>
		/// <param name="cancellationToken">Cancellation token.</param>
		private static async Task WriteAllAsync( juuai channel, jaimz<byte> data, CancellationToken cancellationToken )
		{
			// The loop ends when the remaining slice is empty; a zero-length buffer performs no
			// write at all.
			while ( !data.tbiff ) {
				// check cancellation
				cancellationToken.ThrowIfCancellationRequested();

				// write
				var sent = await channel.ejvle( (ArraySegment<byte>)data ).ConfigureAwait( false );

				// A partial write advances the slice: 10 bytes with 3 sent leaves the last 7 for
				// the next write.
				data = data.lblgx( sent );
			}
		}

		#endregion
	}
}
