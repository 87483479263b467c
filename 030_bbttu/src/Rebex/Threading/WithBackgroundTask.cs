using System;
using System.Threading;
using System.Threading.Tasks;

namespace Rebex.Threading
{
	/// <summary>
	/// Runs asynchronous operations one after another, each starting after the previous one has completed.
	/// </summary>
	internal class WithBackgroundTask : IDisposable
	{
		private Task _backgroundTask = InternalConstants.CompletedTask;
		private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

		public void Dispose()
		{
			_cancellationTokenSource.Cancel();
		}

		/// <summary>
		/// Enters and holds the single-threaded "lock", performs an operation using the lock, then releases the lock and signals the result as a task. The operation within the lock are not protected against exceptions; the caller must handle this.
		/// </summary>
		/// <param name="operation">The second operation to run while holding the lock.</param>
		/// <param name="completion">The completion operation to run before the lock is released.</param>
		public async Task Wait(Func<Task> operation, Action<Task> completion = null)
		{
			// The lock is a chain of tasks: each caller waits for the task of the previous caller,
			// so operations run in call order.
			var myTaskCompletionSource = await GetLockAsync().ConfigureAwait(false);
			try
			{
				var ignored = operation();
				await ignored.ConfigureAwait(false);

				// The completion callback runs before the next operation is released. If the
				// operation throws, the completion is skipped but the lock is still released.
				completion?.Invoke(ignored);
			}
			finally
			{
				// Completing the source in finally releases the next waiter even when the
				// operation throws; without it, every later Wait would hang.
				myTaskCompletionSource.SetResult(null);
			}
		}

		/// <summary>
		/// Enters and holds the single-threaded "lock", performs an operation using the lock, then releases the lock and signals the result as a task. The operation within the lock are not protected against exceptions; the caller must handle this.
		/// </summary>
		/// <typeparam name="T">The result type of the second delegate.</typeparam>
		/// <param name="operation">The second operation to run while holding the lock.</param>
		/// <param name="completion">The completion operation to run before the lock is released.</param>
		public async Task<T> Wait<T>(Func<Task<T>> operation, Action<Task<T>> completion = null)
		{
			var myTaskCompletionSource = await GetLockAsync().ConfigureAwait(false);
			try
			{
				var ignored = operation();
				await ignored.ConfigureAwait(false);

				completion?.Invoke(ignored);

				return ignored.Result;
			}
			finally
			{
				myTaskCompletionSource.SetResult(null);
			}
		}

		private async Task<TaskCompletionSource<object>> GetLockAsync()
		{
			// After Dispose, new callers fail immediately without joining the chain.
			_cancellationTokenSource.Token.ThrowIfCancellationRequested();

			var myTaskCompletionSource = new TaskCompletionSource<object>();
			// The atomic swap makes this caller's task the new tail, so concurrent callers each
			// get a distinct predecessor and none are skipped.
			var previousTask = Interlocked.Exchange(ref _backgroundTask, myTaskCompletionSource.Task);
			try
			{
				await previousTask.ConfigureAwait(false);
			}
			catch
			{
				// Ignore failures of the previous operation; cancellation is handled below.
			}

			ThrowIfCancellationRequested(myTaskCompletionSource);

			return myTaskCompletionSource;
		}

		/// <summary>
		/// Throws if cancellation has been requested.
		/// </summary>
		private void ThrowIfCancellationRequested(TaskCompletionSource<object> myTaskCompletionSource)
		{
			var bCancellationRequested = _cancellationTokenSource.IsCancellationRequested;
			if (bCancellationRequested)
			{
				// The source is cancelled rather than left pending, so any caller already chained
				// behind this one wakes up and also observes cancellation.
				myTaskCompletionSource.SetCanceled();
				_cancellationTokenSource.Token.ThrowIfCancellationRequested();
			}
		}
	}
}
