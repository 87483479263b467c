/*
 * Static helpers for the Task API. Delegates start on the default scheduler with child attachment
 * denied, and the Task factory and combinator methods are passed through unchanged. Cached
 * completed tasks are exposed as properties. BeginRun and EndRun adapt a function to the
 * IAsyncResult pattern by handing out the task itself as the IAsyncResult. FromAsync goes the
 * other way, building a task from begin and end delegates, and Upcast relays one task's outcome to
 * a task of a base result type. The static constructor builds all cached values before any member
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
namespace bbttu
{
	internal static class TaskUtil
	{
		/// <summary>
		/// IsActive compares state against 1, the StateOn value, while the static constructor
		/// starts state at 0.
		/// </summary>
		public const int StateOff = 0;
		public const int StateOn = 1;
		private static int state;
		private static int counter;
		private static bool enabled;
		/// <summary>
		/// Built once in the static constructor, so CompletedTask, ZeroTask, TrueTask and FalseTask
		/// hand out the same finished instance on every call instead of allocating.
		/// </summary>
		private static readonly Task completedTask;
		private static readonly Task<int> zeroTask;
		private static readonly Task<bool> trueTask;
		private static readonly Task<bool> falseTask;
		private static readonly Action<object> cancelCallback;
		private static readonly Action<Task, object> disposeContinuation;
		private static readonly TimerCallback completeCallback;
		public static bool Enabled
		{
			get
			{
				return TaskUtil.enabled;
			}
			set
			{
				TaskUtil.enabled = value;
			}
		}
		/// <summary>
		/// TaskScheduler.Default queues the work to the thread pool whatever scheduler the caller
		/// runs on, and DenyChildAttach stops tasks started with AttachedToParent inside the action
		/// from delaying this task's completion.
		/// </summary>
		public static Task StartAction(Action action)
		{
			return Task.Factory.StartNew(action, CancellationToken.None, TaskCreationOptions.DenyChildAttach, TaskScheduler.Default);
		}
		/// <summary>
		/// The state object is stored as the returned task's AsyncState.
		/// </summary>
		public static Task StartActionWithState(Action<object> action, object state)
		{
			return Task.Factory.StartNew(action, state, CancellationToken.None, TaskCreationOptions.DenyChildAttach, TaskScheduler.Default);
		}
		public static Task<TResult> StartFunc<TResult>(Func<TResult> function)
		{
			return Task.Factory.StartNew<TResult>(function, CancellationToken.None, TaskCreationOptions.DenyChildAttach, TaskScheduler.Default);
		}
		public static Task<TResult> StartFuncWithState<TResult>(Func<object, TResult> function, object state)
		{
			return Task.Factory.StartNew<TResult>(function, state, CancellationToken.None, TaskCreationOptions.DenyChildAttach, TaskScheduler.Default);
		}
		/// <summary>
		/// Returns a faulted Task&lt;object&gt; typed as a plain Task.
		/// </summary>
		public static Task FromException(Exception exception)
		{
			return TaskUtil.FromException<object>(exception);
		}
		public static Task<TResult> FromException<TResult>(Exception exception)
		{
			return Task.FromException<TResult>(exception);
		}
		public static Task<TResult> FromResult<TResult>(TResult result)
		{
			return Task.FromResult<TResult>(result);
		}
		/// <summary>
		/// Fields are assigned before Enabled is set and Initialize is called, so Initialize runs
		/// with every cached task and delegate already in place.
		/// </summary>
		static TaskUtil()
		{
			TaskUtil.state = 0;
			TaskUtil.counter = 0;
			TaskUtil.completedTask = TaskUtil.FromResult<object>(null);
			TaskUtil.zeroTask = TaskUtil.FromResult<int>(0);
			TaskUtil.trueTask = TaskUtil.FromResult<bool>(true);
			TaskUtil.falseTask = TaskUtil.FromResult<bool>(false);
			TaskUtil.cancelCallback = new Action<object>(TaskUtil.Callbacks.Instance.Cancel);
			TaskUtil.disposeContinuation = new Action<Task, object>(TaskUtil.Callbacks.Instance.DisposeState);
			TaskUtil.completeCallback = new TimerCallback(TaskUtil.Callbacks.Instance.Complete);
			TaskUtil.Enabled = true;
			TaskUtil.Initialize();
		}
		public static Task CompletedTask
		{
			get
			{
				return TaskUtil.completedTask;
			}
		}
		public static bool IsActive
		{
			get
			{
				// CompareExchange with -1 as both the value and the comparand writes -1 only if
				// state already holds -1, so the call never changes state and acts as an atomic
				// read of its current value.
				return TaskUtil.Enabled && Interlocked.CompareExchange(ref TaskUtil.state, -1, -1) == 1;
			}
		}
		public static int Counter
		{
			get
			{
				return TaskUtil.counter;
			}
		}
		public static Task<int> ZeroTask
		{
			get
			{
				return TaskUtil.zeroTask;
			}
		}
		public static Task<bool> TrueTask
		{
			get
			{
				return TaskUtil.trueTask;
			}
		}
		public static Task<bool> FalseTask
		{
			get
			{
				return TaskUtil.falseTask;
			}
		}
		/// <summary>
		/// Returns the same instance as CompletedTask.
		/// </summary>
		public static Task DoneTask
		{
			get
			{
				return TaskUtil.CompletedTask;
			}
		}
		public static Task Delay(int millisecondsDelay)
		{
			return Task.Delay(millisecondsDelay);
		}
		public static Task Delay(int millisecondsDelay, CancellationToken cancellationToken)
		{
			return Task.Delay(millisecondsDelay, cancellationToken);
		}
		public static Task WhenAll(IEnumerable<Task> tasks)
		{
			return Task.WhenAll(tasks);
		}
		public static Task<TResult[]> WhenAll<TResult>(IEnumerable<Task<TResult>> tasks)
		{
			return Task.WhenAll<TResult>(tasks);
		}
		public static Task WhenAll(params Task[] tasks)
		{
			return Task.WhenAll(tasks);
		}
		public static Task<TResult[]> WhenAll<TResult>(params Task<TResult>[] tasks)
		{
			return Task.WhenAll<TResult>(tasks);
		}
		public static Task<Task> WhenAny(IEnumerable<Task> tasks)
		{
			return Task.WhenAny(tasks);
		}
		public static Task<Task<TResult>> WhenAny<TResult>(IEnumerable<Task<TResult>> tasks)
		{
			return Task.WhenAny<TResult>(tasks);
		}
		public static Task<Task> WhenAny(params Task[] tasks)
		{
			return Task.WhenAny(tasks);
		}
		public static Task<Task<TResult>> WhenAny<TResult>(params Task<TResult>[] tasks)
		{
			return Task.WhenAny<TResult>(tasks);
		}
		/// <summary>
		/// The task is itself the IAsyncResult, so it must be passed back to EndRun with the same
		/// TResult.
		/// </summary>
		public static IAsyncResult BeginRun<TResult>(Func<TResult> action, AsyncCallback callback, object state)
		{
			TaskUtil.BeginRunClosure<TResult> closure = new TaskUtil.BeginRunClosure<TResult>();
			closure.function = action;
			closure.callback = callback;
			if (closure.function == null)
			{
				throw new ArgumentNullException("action");
			}
			// Passing state to StartNew makes it the task's AsyncState, which is what callers of
			// the IAsyncResult pattern read back.
			closure.task = TaskUtil.StartFuncWithState<TResult>(new Func<object, TResult>(closure.Invoke), state);
			// With a null callback, no completion handler is registered and the caller must wait
			// on the returned object or call EndRun.
			if (closure.callback != null)
			{
				snbrt.xbfav(closure.task, new Action<Task>(closure.OnCompleted));
			}
			return closure.task;
		}
		public static TResult EndRun<TResult>(IAsyncResult asyncResult)
		{
			if (asyncResult == null)
			{
				throw new ArgumentNullException("asyncResult");
			}
			Task<TResult> t;
			// Any IAsyncResult that is not a Task<TResult> is rejected, including a task from
			// BeginRun with a different TResult.
			if ((t = (asyncResult as Task<TResult>)) == null)
			{
				throw new ArgumentException(lvfcm.rrtbw("The IAsyncResult object supplied to End{0} was not returned from the corresponding Begin{0} method on this class.", new object[]
				{
					""
				}));
			}
			return snbrt.houbj<TResult>(t);
		}
		/// <summary>
		/// For example, a Task&lt;string&gt; becomes a Task&lt;object&gt; that completes, faults or
		/// is canceled when the inner task does.
		/// </summary>
		public static Task<TResult> Upcast<TInnerResult, TResult>(this Task<TInnerResult> task) where TInnerResult : TResult
		{
			TaskUtil.UpcastClosure<TInnerResult, TResult> closure = new TaskUtil.UpcastClosure<TInnerResult, TResult>();
			closure.inner = task;
			closure.source = new TaskCompletionSource<TResult>();
			snbrt.xbfav(closure.inner, new Action<Task>(closure.OnCompleted));
			return closure.source.Task;
		}
		public static Task<TR> FromAsync<TR>(Action<AsyncCallback> beginFunc, Func<IAsyncResult, TR> endFunc)
		{
			TaskUtil.FromAsyncClosure<TR> closure = new TaskUtil.FromAsyncClosure<TR>();
			closure.endFunc = endFunc;
			if (beginFunc == null)
			{
				throw new ArgumentNullException("beginFunc");
			}
			if (closure.endFunc == null)
			{
				throw new ArgumentNullException("endFunc");
			}
			closure.source = new TaskCompletionSource<TR>();
			// If beginFunc throws before it starts the operation, the returned task is faulted
			// with that exception rather than the exception reaching the caller.
			try
			{
				beginFunc(new AsyncCallback(closure.OnCallback));
			}
			catch (Exception exception)
			{
				closure.source.SetException(exception);
			}
			return closure.source.Task;
		}
		public static Task FromCanceled(CancellationToken cancellationToken)
		{
			return Task.FromCanceled(cancellationToken);
		}
		public static Task<T> FromCanceled<T>(CancellationToken cancellationToken)
		{
			return Task.FromCanceled<T>(cancellationToken);
		}
		/// <summary>
		/// Always returns false.
		/// </summary>
		[SecuritySafeCritical]
		public static bool CheckActive()
		{
			return false;
		}
		[SecuritySafeCritical]
		public static void Initialize()
		{
		}
		[SecuritySafeCritical]
		public static void Release()
		{
		}
		[Serializable]
		private sealed class Callbacks
		{
			public static readonly TaskUtil.Callbacks Instance = new TaskUtil.Callbacks();
			/// <summary>
			/// The TrySet calls return false instead of throwing when the source has already
			/// completed.
			/// </summary>
			internal void Cancel(object state)
			{
				((TaskCompletionSource<object>)state).TrySetCanceled();
			}
			internal void DisposeState(Task task, object state)
			{
				((IDisposable)state).Dispose();
			}
			internal void Complete(object state)
			{
				((TaskCompletionSource<object>)state).TrySetResult(null);
			}
		}
		/// <summary>
		/// Holds the function, the callback and the started task, so that OnCompleted can reach the
		/// task after BeginRun has returned.
		/// </summary>
		private sealed class BeginRunClosure<T0>
		{
			public Func<T0> function;
			public AsyncCallback callback;
			public Task task;
			internal T0 Invoke(object state)
			{
				return this.function();
			}
			internal void OnCompleted(Task completed)
			{
				// Hands the callback the stored task, the same object BeginRun returned, so the
				// callback can pass it to EndRun.
				this.callback(this.task);
			}
		}
		private sealed class UpcastClosure<T0, T1> where T0 : T1
		{
			public TaskCompletionSource<T1> source;
			public Task<T0> inner;
			internal void OnCompleted(Task completed)
			{
				// A canceled inner task cancels the outer one, and a completed inner task passes
				// its result, implicitly converted to T1.
				switch (completed.Status)
				{
				case TaskStatus.Canceled:
					this.source.SetCanceled();
					return;
				case TaskStatus.RanToCompletion:
					this.source.SetResult(this.inner.Result);
					return;
				case TaskStatus.Faulted:
					// The inner task's AggregateException is unwrapped to its first inner
					// exception, so the outer task is not faulted with a doubly wrapped exception.
					this.source.SetException(this.inner.Exception.InnerException);
					return;
				default:
					// Any status other than canceled, completed or faulted throws
					// InvalidOperationException.
					throw new InvalidOperationException("Unexpected task status.");
				}
			}
		}
		private sealed class FromAsyncClosure<T0>
		{
			public Func<IAsyncResult, T0> endFunc;
			public TaskCompletionSource<T0> source;
			/// <summary>
			/// Runs when the asynchronous operation finishes. An exception thrown by endFunc faults
			/// the task instead of escaping the callback.
			/// </summary>
			internal void OnCallback(IAsyncResult asyncResult)
			{
				try
				{
					T0 result = this.endFunc(asyncResult);
					this.source.SetResult(result);
				}
				catch (Exception exception)
				{
					this.source.SetException(exception);
				}
			}
		}
	}
}
