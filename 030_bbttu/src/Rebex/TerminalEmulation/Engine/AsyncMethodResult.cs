using System;
using System.Threading;

namespace Rebex.TerminalEmulation
{
	/// <summary>
	/// An asynchronous call of one of an owner's methods, run on the thread pool: the result or
	/// error is kept for End, and the callback is called when it completes.
	/// </summary>
	internal sealed class AsyncMethodResult : IAsyncResult
	{
		public delegate object Worker(object owner, Enum method, object[] args);

		private readonly bool isTask;
		private readonly Worker worker;
		private readonly object owner;
		private readonly Enum method;
		private readonly SynchronizationContext context;
		private readonly AsyncCallback callback;
		private readonly object[] args;
		private readonly ManualResetEvent done = new ManualResetEvent(false);
		private volatile bool completed;
		private int ended;

		public AsyncMethodResult(bool isTask, Worker worker, object owner, Enum method, SynchronizationContext context, AsyncCallback callback, object state, object[] args)
		{
			this.isTask = isTask;
			this.worker = worker;
			this.owner = owner;
			this.method = method;
			this.context = context;
			this.callback = callback;
			AsyncState = state;
			this.args = args;
		}

		public object AsyncState { get; private set; }

		public WaitHandle AsyncWaitHandle => done;

		public bool CompletedSynchronously => false;

		public bool IsCompleted => completed;

		public object Result { get; private set; }

		public Exception Error { get; private set; }

		public void Start()
		{
			ThreadPool.QueueUserWorkItem(delegate
			{
				try
				{
					Result = worker(owner, method, args);
				}
				catch (Exception ex)
				{
					Error = ex;
				}
				completed = true;
				done.Set();
				if (callback != null)
				{
					if (context != null)
					{
						context.Post(delegate { callback(this); }, null);
					}
					else
					{
						callback(this);
					}
				}
			});
		}

		/// <summary>Waits for the call to complete; each call can be ended once, by its owner, for one of the given methods.</summary>
		public static AsyncMethodResult End(IAsyncResult asyncResult, object owner, string methodName, params Enum[] methods)
		{
			if (asyncResult == null)
			{
				throw new ArgumentNullException("asyncResult");
			}
			AsyncMethodResult result = asyncResult as AsyncMethodResult;
			if (result == null || !ReferenceEquals(result.owner, owner) || Array.IndexOf(methods, result.method) < 0)
			{
				throw new ArgumentException("The IAsyncResult object was not returned from the corresponding asynchronous method" + (methodName == null ? "." : " (Begin" + methodName + ")."), "asyncResult");
			}
			if (Interlocked.Exchange(ref result.ended, 1) != 0 && !result.isTask)
			{
				throw new InvalidOperationException("End" + methodName + " was already called for this asynchronous operation.");
			}
			result.done.WaitOne();
			return result;
		}
	}
}
