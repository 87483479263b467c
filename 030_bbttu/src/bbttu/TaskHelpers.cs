using System;
using System.Threading;
using System.Threading.Tasks;

namespace bbttu
{
	/// <summary>
	/// Continuations and waits on tasks.
	/// </summary>
	internal static class snbrt
	{
		/// <summary>Runs the continuation when the task completes, whatever its outcome.</summary>
		public static Task xbfav(Task task, Action<Task> continuation)
		{
			return task.ContinueWith(continuation, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
		}

		/// <summary>Turns the task's outcome into a value when it completes.</summary>
		public static Task<TResult> hgkso<T, TResult>(Task<T> task, Func<Task<T>, TResult> continuation)
		{
			return task.ContinueWith(continuation, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
		}

		/// <summary>Waits for the task and returns its result, throwing its original failure.</summary>
		public static T houbj<T>(Task<T> task)
		{
			return task.GetAwaiter().GetResult();
		}

		/// <summary>Waits for the task, throwing its original failure.</summary>
		public static void ajnjp(Task task)
		{
			task.GetAwaiter().GetResult();
		}
	}

	/// <summary>
	/// Timeouts and cancellation applied to tasks: the task returned fails with
	/// <see cref="TimeoutException"/> when the time runs out, or is cancelled with the token,
	/// before the given task completes.
	/// </summary>
	internal static class zegkc
	{
		public static Task<T> cwied<T>(Task<T> task, TimeSpan timeout)
		{
			return ggfbi(task, timeout, CancellationToken.None);
		}

		public static Task<T> vtlxs<T>(Task<T> task, CancellationToken cancellationToken)
		{
			return ggfbi(task, Timeout.InfiniteTimeSpan, cancellationToken);
		}

		public static async Task<T> ggfbi<T>(Task<T> task, TimeSpan timeout, CancellationToken cancellationToken)
		{
			await hybkq(task, timeout, cancellationToken).ConfigureAwait(false);
			return await task.ConfigureAwait(false);
		}

		public static Task bsrhd(Task task, TimeSpan timeout)
		{
			return hybkq(task, timeout, CancellationToken.None);
		}

		public static Task gtwrh(Task task, CancellationToken cancellationToken)
		{
			return hybkq(task, Timeout.InfiniteTimeSpan, cancellationToken);
		}

		public static async Task hybkq(Task task, TimeSpan timeout, CancellationToken cancellationToken)
		{
			if (!task.IsCompleted)
			{
				using (var stop = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
				{
					Task delay = Task.Delay(timeout, stop.Token);
					Task first = await Task.WhenAny(task, delay).ConfigureAwait(false);
					stop.Cancel();
					if (first != task)
					{
						cancellationToken.ThrowIfCancellationRequested();
						throw new TimeoutException();
					}
				}
			}
			await task.ConfigureAwait(false);
		}
	}
}
