namespace Rebex
{
	using System;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;

	/// <summary>
	/// Provides extension methods for <see cref="Task"/> and <see cref="Task{TResult}"/> classes.
	/// </summary>
	internal static class TaskExtensions
	{
		/// <summary>
		/// Applies timeout to a .NET Task. When a timeout occurs, <see cref="TimeoutException"/> is thrown.
		/// </summary>
		/// <param name="task">Task to apply timeout to.</param>
		/// <param name="timeout">Timeout.</param>
		/// <returns>Result of the executed task.</returns>
		/// <exception cref="ArgumentNullException">
		/// Specified task is a null reference (Nothing in Visual Basic).
		/// </exception>
		/// <exception cref="TimeoutException">
		/// Timeout occured.
		/// </exception>
		public static Task<T> WithTimeout<T>(this Task<T> task, TimeSpan timeout)
		{
			if (task == null)
			{
				throw new ArgumentNullException("task");
			}

			// A task that has already finished is returned as is, even when it faulted or was
			// cancelled, and the timeout is never applied to it.
			if (task.IsCompleted)
			{
				return task;
			}

			// A task still pending is wrapped, so the returned task is a different object from the
			// one passed in.
			return DoTimeout(task, timeout);
		}

		/// <summary>
		/// Applies timeout to a .NET Task. When a timeout occurs, <see cref="TimeoutException"/> is thrown.
		/// </summary>
		/// <param name="task">Task to apply timeout to.</param>
		/// <param name="timeout">Timeout.</param>
		/// <returns>Result of the executed task.</returns>
		/// <exception cref="ArgumentNullException">
		/// Specified task is a null reference (Nothing in Visual Basic).
		/// </exception>
		/// <exception cref="TimeoutException">
		/// Timeout occured.
		/// </exception>
		public static Task WithTimeout(this Task task, TimeSpan timeout)
		{
			if (task == null)
			{
				throw new ArgumentNullException("task");
			}

			if (task.IsCompleted)
			{
				return task;
			}

			return DoTimeout(task, timeout);
		}

		/// <summary>
		/// Applies timeout to a .NET Task. When a timeout occurs, <see cref="TimeoutException"/> is thrown.
		/// </summary>
		/// <param name="task">Task to apply timeout to.</param>
		/// <param name="milliseconds">Timeout in milliseconds.</param>
		/// <returns>Result of the executed task.</returns>
		/// <exception cref="ArgumentNullException">
		/// Specified task is a null reference (Nothing in Visual Basic).
		/// </exception>
		/// <exception cref="ArgumentOutOfRangeException">
		/// Specified timeout in milliseconds is less than -1 (infinite timeout).
		/// </exception>
		/// <exception cref="TimeoutException">
		/// Timeout occured.
		/// </exception>
		public static Task<T> WithTimeout<T>(this Task<T> task, int milliseconds)
		{
			// Negative one is allowed because Task.Delay treats -1 milliseconds as an infinite
			// wait, so the wrapper then never times out.
			if (milliseconds < -1)
			{
				throw new ArgumentOutOfRangeException("milliseconds");
			}

			// Only this overload validates the range; the TimeSpan overload passes its value
			// straight to an int cast.
			return task.WithTimeout(new TimeSpan(0, 0, 0, 0, milliseconds));
		}

		/// <summary>
		/// Applies timeout to a .NET Task. When a timeout occurs, <see cref="TimeoutException"/> is thrown.
		/// </summary>
		/// <param name="task">Task to apply timeout to.</param>
		/// <param name="milliseconds">Timeout in milliseconds.</param>
		/// <returns>Result of the executed task.</returns>
		/// <exception cref="ArgumentNullException">
		/// Specified task is a null reference (Nothing in Visual Basic).
		/// </exception>
		/// <exception cref="ArgumentOutOfRangeException">
		/// Specified timeout in milliseconds is less than -1 (infinite timeout).
		/// </exception>
		/// <exception cref="TimeoutException">
		/// Timeout occured.
		/// </exception>
		public static Task WithTimeout(this Task task, int milliseconds)
		{
			if (milliseconds < -1)
			{
				throw new ArgumentOutOfRangeException("milliseconds");
			}

			return task.WithTimeout(new TimeSpan(0, 0, 0, 0, milliseconds));
		}

		/// <summary>
		/// Applies cancellation token (that allows to cancel the task) to a .NET task.
		/// When cancellation is requested by the token, <see cref="OperationCanceledException"/> is thrown.
		/// </summary>
		/// <param name="task">Task to apply cancellation support.</param>
		/// <param name="cancellationToken">Cancellation token that makes it possible to cancel the task.
		/// <see cref="CancellationToken.None"/> can be used if cancellation support is not needed.</param>
		/// <returns>Result of the executed task.</returns>
		/// <exception cref="ArgumentNullException">
		/// Specified task is a null reference (Nothing in Visual Basic).
		/// </exception>
		/// <exception cref="OperationCanceledException">
		/// Task was canceled using the cancellation token parameter.
		/// </exception>
		public static Task<T> WithCancellation<T>(this Task<T> task, CancellationToken cancellationToken)
		{
			if (task == null)
			{
				throw new ArgumentNullException("task");
			}

			// An already finished task, or a token that can never be cancelled, needs no wrapper,
			// so the original task is returned.
			if (task.IsCompleted || cancellationToken.Equals(CancellationToken.None))
			{
				return task;
			}

			// A token that is already cancelled throws here synchronously, before any wrapper task
			// is created.
			cancellationToken.ThrowIfCancellationRequested();

			return DoCancel(task, cancellationToken);
		}

		/// <summary>
		/// Applies cancellation token (that allows to cancel the task) to a .NET task.
		/// When cancellation is requested by the token, <see cref="OperationCanceledException"/> is thrown.
		/// </summary>
		/// <param name="task">Task to apply cancellation support.</param>
		/// <param name="cancellationToken">Cancellation token that makes it possible to cancel the task.
		/// <see cref="CancellationToken.None"/> can be used if cancellation support is not needed.</param>
		/// <returns>Result of the executed task.</returns>
		/// <exception cref="ArgumentNullException">
		/// Specified task is a null reference (Nothing in Visual Basic).
		/// </exception>
		/// <exception cref="OperationCanceledException">
		/// Task was cancelled using the cancellation token parameter.
		/// </exception>
		public static Task WithCancellation(this Task task, CancellationToken cancellationToken)
		{
			if (task == null)
			{
				throw new ArgumentNullException("task");
			}

			if (task.IsCompleted || cancellationToken.Equals(CancellationToken.None))
			{
				return task;
			}

			cancellationToken.ThrowIfCancellationRequested();

			return DoCancel(task, cancellationToken);
		}

		/// <summary>
		/// Applies both a timeout (specified using <see cref="TimeSpan"/>) and cancelation support (specified using <see cref="CancellationToken"/>).
		/// When a timeout occurs, <see cref="TimeoutException"/> is thrown,
		/// when cancellation is requested by the token, <see cref="OperationCanceledException"/> is thrown.
		/// </summary>
		/// <param name="task">Task to apply timeout and cancellation support.</param>
		/// <param name="timeout">Timeout of the task.</param>
		/// <param name="cancellationToken">Cancellation token that makes it possible to cancel the task.
		/// <see cref="CancellationToken.None"/> can be used if cancellation support is not needed.</param>
		/// <returns>Result of the executed task.</returns>
		/// <exception cref="ArgumentNullException">
		/// Specified task is a null reference (Nothing in Visual Basic).
		/// </exception>
		/// <exception cref="TimeoutException">
		/// Timeout occured.
		/// </exception>
		/// <exception cref="OperationCanceledException">
		/// Task was cancelled using the cancellation token parameter.
		/// </exception>
		public static Task WithCancellation(this Task task, TimeSpan timeout, CancellationToken cancellationToken)
		{
			// The timeout wrapper is applied first and the cancellation wrapper wraps it, so
			// either a timeout or a cancellation ends the wait.
			return task.WithTimeout(timeout).WithCancellation(cancellationToken);
		}

		/// <summary>
		/// Applies both a timeout (specified using <see cref="TimeSpan"/>) and cancelation support (specified using <see cref="CancellationToken"/>).
		/// When a timeout occurs, <see cref="TimeoutException"/> is thrown,
		/// when cancellation is requested by the token, <see cref="OperationCanceledException"/> is thrown.
		/// </summary>
		/// <param name="task">Task to apply timeout and cancellation support.</param>
		/// <param name="timeout">Timeout of the task.</param>
		/// <param name="cancellationToken">Cancellation token that makes it possible to cancel the task.
		/// <see cref="CancellationToken.None"/> can be used if cancellation support is not needed.</param>
		/// <returns>Result of the executed task.</returns>
		/// <exception cref="ArgumentNullException">
		/// Specified task is a null reference (Nothing in Visual Basic).
		/// </exception>
		/// <exception cref="TimeoutException">
		/// Timeout occured.
		/// </exception>
		/// <exception cref="OperationCanceledException">
		/// Task was cancelled using the cancellation token parameter.
		/// </exception>
		public static Task<T> WithCancellation<T>(this Task<T> task, TimeSpan timeout, CancellationToken cancellationToken)
		{
			return task.WithTimeout(timeout).WithCancellation(cancellationToken);
		}

		/// <summary>
		/// Cancellation only stops the wait; the inner task is not signalled and keeps running.
		/// </summary>
		private static async Task<T> DoCancel<T>(Task<T> task, CancellationToken cancellationToken)
		{
			var tcs = new TaskCompletionSource<T>();
			// The handler is cached in a static field and gets the completion source as its state,
			// so no closure is allocated per call.
			var ctr = cancellationToken.Register(
				StaticOperationCanceledExceptionHandler<T>.DelegateHandler,
				tcs);

			T result;
			try
			{
				// If the token fires first, tcs.Task wins the race and the wait fails with a
				// cancellation error bound to this token.
				if (task != await Task.WhenAny(task, tcs.Task).ConfigureAwait(false))
				{
					throw new OperationCanceledException(cancellationToken);
				}

				// Awaiting the finished task passes on its result, or its own fault or
				// cancellation.
				result = await task.ConfigureAwait(false);
			}
			finally
			{
				// The registration is removed on every path so the token keeps no reference to the
				// completion source.
				ctr.Dispose();
			}

			return result;
		}

		private static async Task DoCancel(Task task, CancellationToken cancellationToken)
		{
			var tcs = new TaskCompletionSource<object>();
			var ctr = cancellationToken.Register(
				StaticOperationCanceledExceptionHandler<object>.DelegateHandler,
				tcs);

			try
			{
				if (task != await Task.WhenAny(task, tcs.Task).ConfigureAwait(false))
				{
					throw new OperationCanceledException(cancellationToken);
				}

				await task.ConfigureAwait(false);
			}
			finally
			{
				ctr.Dispose();
			}
		}

		private static async Task DoTimeout(Task task, TimeSpan timeout)
		{
			using (var cts = new CancellationTokenSource())
			{
				// The TimeSpan is cast to whole milliseconds, so 1.9 ms becomes 1 ms.
				var delayTask = Task.Delay((int)timeout.TotalMilliseconds, cts.Token);

				// When the delay wins, the inner task keeps running and any later failure it has
				// is never observed here.
				if (task != await Task.WhenAny(task, delayTask).ConfigureAwait(false))
				{
					throw new TimeoutException();
				}

				// The pending delay is cancelled so its timer is released once the task has won.
				cts.Cancel();

				// Awaiting again passes on the task's own exception or cancellation rather than
				// the wrapping one.
				await task.ConfigureAwait(false);
			}
		}

		private static async Task<T> DoTimeout<T>(Task<T> task, TimeSpan timeout)
		{
			using (var cts = new CancellationTokenSource())
			{
				var delayTask = Task.Delay((int)timeout.TotalMilliseconds, cts.Token);

				// This checks the reverse way from the non-generic version: the branch is taken
				// when the task, not the delay, finished first.
				if (delayTask != await Task.WhenAny(task, delayTask).ConfigureAwait(false))
				{
					// The delay timer is cancelled before the using block disposes its token
					// source.
					cts.Cancel();
				}
				else
				{
					throw new TimeoutException();
				}

				return await task.ConfigureAwait(false);
			}
		}

		private static class StaticOperationCanceledExceptionHandler<T>
		{
			/// <summary>
			/// TrySetCanceled is used because it does nothing when the source is already completed,
			/// instead of throwing.
			/// </summary>
			public static readonly Action<object> DelegateHandler = state => ((TaskCompletionSource<T>)state).TrySetCanceled();
		}
	}
}
