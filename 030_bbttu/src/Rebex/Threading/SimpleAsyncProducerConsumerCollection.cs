using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Rebex.Threading
{
	/// <summary>
	/// A producer/consumer queue whose consumers can asynchronously wait for the next value.
	/// </summary>
	/// <typeparam name="T">The type of data stored in the collection.</typeparam>
	/// <remarks>
	/// <para>
	/// This type provides <see cref="Produce(T)"/> and <see cref="ProduceAsync(T)"/> methods (for enabling producers) along with the <see cref="ConsumeAsync(CancellationToken)"/> method (for enabling consumers). The collection is its own awaiter, which is how consumers wait for notifications of available data.
	/// </para>
	/// <para>
	/// By default, continuations are run on the thread pool.
	/// </para>
	/// </remarks>
	internal class SimpleAsyncProducerConsumerCollection<T> : IAsyncProducerConsumerCollection<T>, INotifyCompletion, IDisposable
	{
		/// <summary>
		/// The error message used when a consumer doesn't observe a fatal error.
		/// </summary>
		private const string ConsumerDidntObserve = "Awaiter operation failed.";

		/// <summary>
		/// The value indicating whether to attempt to try inline continuations.
		/// </summary>
		private readonly bool _tryInlineContinuations;

		/// <summary>
		/// The queue of items being stored.
		/// </summary>
		private readonly Queue<T> _queue;

		/// <summary>
		/// The cancellation signal for the consumer.
		/// </summary>
		private CancellationToken _cancellationToken;

		/// <summary>
		/// The awaiting consumer. This is <c>null</c> if there isn't one, the consumer has been notified about new data, or the consumer has cancelled consumption.
		/// </summary>
		private Action _continuation;

		/// <summary>
		/// The registration that removes the consumer from the collection when it requests cancellation.
		/// </summary>
		private CancellationTokenRegistration _cancellationRegistration;
		/// <summary>
		/// The wait-callback to invoke.
		/// </summary>
		private static readonly WaitCallback OnNotifyConsumerAsync = state => ((Action)state)();

		/// <summary>
		/// The cancellation callback that invokes <see cref="NotifyConsumer"/>.
		/// </summary>
		private static readonly Action<object> OnCancel = state => NotifyConsumer((SimpleAsyncProducerConsumerCollection<T>)state);

		/// <summary>
		/// A value indicating whether this instance has been disposed.
		/// </summary>
		private bool _disposed;

		/// <summary>
		/// The exception raised during an <see cref="OnCompleted"/> operation.
		/// </summary>
		private Exception _onCompletedException;

		/// <summary>
		/// Creates a collection that runs continuations on the thread pool.
		/// </summary>
		public SimpleAsyncProducerConsumerCollection()
			: this(false)
		{
		}

		/// <summary>
		/// Creates an empty collection.
		/// </summary>
		/// <param name="tryInlineContinuations">A value indicating whether to run continuations on the producer's thread instead of the thread pool.</param>
		public SimpleAsyncProducerConsumerCollection(bool tryInlineContinuations)
		{
			_tryInlineContinuations = tryInlineContinuations;
			_queue = new Queue<T>();
			_cancellationToken = CancellationToken.None;
			_continuation = null;
			_disposed = false;
			_onCompletedException = null;
		}

		/// <summary>
		/// Attempts to add a new value to the collection. The new value will be available to consumers when this method returns.
		/// </summary>
		/// <param name="item">The value to add to the collection.</param>
		/// <exception cref="ObjectDisposedException">The collection is disposed.</exception>
		public void Produce(T item)
		{
			CheckDisposed();

			Enqueue(item);
		}

		/// <summary>
		/// Adds a new value to the collection without waiting for it to become available. Consumers will eventually receive this value.
		/// </summary>
		/// <param name="item">The value to add to the collection.</param>
		/// <exception cref="ObjectDisposedException">The collection is disposed.</exception>
		public Task ProduceAsync(T item)
		{
			CheckDisposed();

			Enqueue(item);

			return InternalConstants.CompletedTask;
		}

		/// <summary>
		/// Asynchronously consumes a value from the collection.
		/// </summary>
		/// <param name="cancellationToken">A cancellation token that can be used to cancel the wait for the next value.</param>
		/// <returns>A task containing the next available value in the collection.</returns>
		/// <exception cref="ObjectDisposedException">The collection is disposed.</exception>
		public async Task<T> ConsumeAsync(CancellationToken cancellationToken)
		{
			CheckDisposed();
			// Awaiting the collection itself makes it the awaiter; a cancelled wait yields an
			// empty OptionalItem, and reading Item on it throws OperationCanceledException.
			return (await WithCancellation(cancellationToken)).Item;
		}

		/// <summary>
		/// Supplies the cancellation token observed while a consumer waits for the next value.
		/// </summary>
		/// <param name="token">A cancellation token that can be used to cancel the wait.</param>
		public SimpleAsyncProducerConsumerCollection<T> WithCancellation(CancellationToken token)
		{
			CheckDisposed();
			// The token is stored on the instance, so only one consumer may be waiting at a time;
			// a second WithCancellation call replaces the token of the first.
			_cancellationToken = token;
			return this;
		}

		/// <summary>
		/// Creates a snapshot copy of this collection. This is only used for debugging purposes.
		/// </summary>
		public T[] ToArrayForDebugging()
		{
			CheckDisposed();
			lock (_queue)
				return _queue.ToArray();
		}

		/// <summary>
		/// Returns the awaiter used by consumers, which is the collection itself.
		/// </summary>
		public SimpleAsyncProducerConsumerCollection<T> GetAwaiter()
		{
			return this;
		}

		/// <summary>
		/// Gets a value indicating whether the queue contains any items.
		/// </summary>
		public bool IsCompleted
		{
			get
			{
				CheckDisposed();
				lock (_queue)
					return _queue.Count > 0;
			}
		}

		/// <summary>
		/// Removes a value from the queue once the consumer has been resumed. Returns an empty item if the wait was cancelled.
		/// </summary>
		public SimpleAsyncProducerConsumerCollection<T>.OptionalItem GetResult()
		{
			CheckDisposed();

			try
			{
				lock (_queue)
				{
					if (_onCompletedException != null)
						throw new InvalidOperationException(ConsumerDidntObserve, _onCompletedException);

					// Cancellation takes priority over queued data: once the token is cancelled,
					// nothing is dequeued even if items arrived, so they stay for the next
					// consumer.
					if (_cancellationToken.IsCancellationRequested)
						return default(OptionalItem);

					// The queue is non-empty here in normal use, because the continuation is only
					// released when Count > 0 or on cancellation.
					return (OptionalItem)Dequeue();
				}
			}
			finally
			{
				// Clearing the stored error lets the collection be awaited again after a failed
				// OnCompleted or notification.
				_onCompletedException = null;
				// The registration exists only if Register was called, which requires
				// CanBeCanceled; disposing it stops a later cancellation from notifying a consumer
				// that has already finished.
				if (_cancellationToken.CanBeCanceled)
					_cancellationRegistration.Dispose();
			}
		}

		/// <summary>
		/// Schedules the continuation to run when new data arrives or when the wait is cancelled. If the queue already contains items, the continuation runs immediately.
		/// </summary>
		/// <param name="continuation">The continuation. This may run inline or in the thread pool context.</param>
		public void OnCompleted(Action continuation)
		{
			CheckDisposed();

			var bMustSynchronouslyComplete = false;
			lock (_queue)
			{
				// If items are already present, the continuation runs on the caller's thread
				// rather than being stored, which avoids a round trip through the thread pool.
				if (_queue.Count > 0)
					bMustSynchronouslyComplete = true;
			}

			if (bMustSynchronouslyComplete)
			{
				continuation();
				return;
			}

			lock (_queue)
			{
				try
				{
					_continuation = continuation;
					if (_cancellationToken.CanBeCanceled)
						_cancellationRegistration = _cancellationToken.Register(OnCancel, this);
				}
				catch (Exception ex)
				{
					// A failure here is reported later by GetResult as an
					// InvalidOperationException rather than thrown from the await machinery.
					_onCompletedException = ex;
				}
			}

			// This re-checks the queue after the continuation is stored. An item produced between
			// the first check and the assignment would otherwise leave the consumer waiting
			// forever.
			Enqueue(this, default(T), false);
		}

		/// <summary>
		/// Optionally adds a value to the queue and notifies the waiting consumer if the queue contains items.
		/// </summary>
		private static void Enqueue(SimpleAsyncProducerConsumerCollection<T> @this, T item, bool enqueueItem)
		{
			Action continuation = null;
			var bRelease = false;
			try
			{
				lock (@this._queue)
				{
					try
					{
						// & binds tighter than |, but here the result is (continuation != null) &&
						// (Count > 0 | enqueueItem). For example, no continuation gives false, and
						// a continuation with an empty queue and no item also gives false.
						bRelease = @this._continuation != null && @this._queue.Count > 0 | enqueueItem;
						continuation = @this._continuation;

						// Enqueue the data and reset continuation, if any is available.
						if (enqueueItem)
							@this._queue.Enqueue(item);
						if (continuation == null)
							return;

						// The continuation is kept for a later producer when the queue is still
						// empty, which happens when OnCompleted itself calls this method with no
						// item.
						if (@this._queue.Count == 0)
							return;
					}
					catch (Exception)
					{
						bRelease = true;
						throw;
					}
					finally
					{
						if (bRelease)
							@this._continuation = null;
					}
				}

				// The continuation runs outside the lock, so the resumed consumer can re-enter
				// GetResult and take the lock without deadlocking.
				if (@this._tryInlineContinuations)
				{
					var onNotify = continuation;
					continuation = null;
					onNotify();
				}
				else
					ThreadPool.QueueUserWorkItem(OnNotifyConsumerAsync, continuation);
			}
			catch (Exception exception)
			{
				// If running inline fails, the continuation is still scheduled on the pool so the
				// consumer resumes and sees the error in GetResult.
				@this._onCompletedException = exception;
				if (continuation != null)
					ThreadPool.QueueUserWorkItem(OnNotifyConsumerAsync, continuation);
			}
		}

		/// <summary>
		/// Retrieves and removes the head of this queue.
		/// </summary>
		private T Dequeue()
		{
			return _queue.Dequeue();
		}

		/// <summary>
		/// Notifies the consumer if it is still waiting.
		/// </summary>
		private static void NotifyConsumer(SimpleAsyncProducerConsumerCollection<T> @this)
		{
			Action continuation = null;
			var bRelease = false;
			try
			{
				lock (@this._queue)
				{
					try
					{
						// Clearing _continuation under the lock means the cancel path and the
						// produce path can never both release the same consumer.
						bRelease = @this._continuation != null;
						continuation = @this._continuation;

						if (continuation == null)
							return;

						// Unlike Enqueue, this invokes the continuation while holding _queue;
						// Monitor is reentrant, so GetResult on the same thread can still take the
						// lock.
						if (@this._tryInlineContinuations)
						{
							var onNotify = continuation;
							continuation = null;
							onNotify();
						}
						else
							ThreadPool.QueueUserWorkItem(OnNotifyConsumerAsync, continuation);
					}
					finally
					{
						if (bRelease)
							@this._continuation = null;
					}
				}
			}
			catch (Exception exception)
			{
				@this._onCompletedException = exception;
				if (continuation != null)
					ThreadPool.QueueUserWorkItem(OnNotifyConsumerAsync, continuation);
			}
		}

		private void Enqueue(T item)
		{
			Enqueue(this, item, true);
		}

		/// <summary>
		/// Raises <see cref="ObjectDisposedException"/> if this object is disposed.
		/// </summary>
		protected void CheckDisposed()
		{
			if (_disposed)
				throw new ObjectDisposedException("SimpleAsyncProducerConsumerCollection");
		}

		/// <summary>
		/// Releases the cancellation registration and marks this collection as disposed.
		/// </summary>
		public void Dispose()
		{
			if (_disposed)
				return;

			// ExceptionGuard.Run wraps the disposal of the registration, so _disposed is set even
			// if that disposal fails.
			ExceptionGuard.Run(DisposeCancellationRegistration);
			_disposed = true;
		}

		private void DisposeCancellationRegistration()
		{
			_cancellationRegistration.Dispose();
		}

		/// <summary>
		/// Represents an optional async produced collection item.
		/// </summary>
		public struct OptionalItem
		{
			private T _item;

			private bool _isSet;

			/// <summary>
			/// Creates an OptionalItem holding a value present in the async produced collection.
			/// </summary>
			/// <param name="item">The item being held.</param>
			public OptionalItem(T item)
			{
				_item = item;
				_isSet = true;
			}

			/// <summary>
			/// Conversion operator from <typeparamref name="T"/> to <see cref="OptionalItem" />.
			/// </summary>
			/// <param name="item">The item to convert to an OptionalItem.</param>
			public static implicit operator OptionalItem(T item)
			{
				return new OptionalItem(item);
			}

			/// <summary>
			/// Gets the item in the collection, assuming there was one present to take in the first place. Will throw if the item isn't present.
			/// </summary>
			public T Item
			{
				get
				{
					if (!WasDequeued)
						throw new OperationCanceledException();
					return _item;
				}
			}

			/// <summary>
			/// Gets a value indicating whether an item was actually removed from the async produced collection.
			/// </summary>
			public bool WasDequeued
			{
				get { return _isSet; }
			}

			/// <summary>
			/// Gets a value indicating whether no item was removed from the async produced collection due to cancellation.
			/// </summary>
			public bool WasCanceled
			{
				get { return !_isSet; }
			}
		}
	}
}
