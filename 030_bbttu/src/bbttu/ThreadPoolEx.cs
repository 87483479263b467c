/*
 * Queues work on the thread pool with a wrapper that catches and discards any exception the
 * callback throws, and returns the pool's queuing result.
 */
using System.Threading;

namespace bbttu
{
	internal class ThreadPoolEx
	{
		public static bool QueueUserWorkItem(WaitCallback callback, object state)
		{
			return ThreadPool.QueueUserWorkItem(delegate
			{
				try
				{
					callback(state);
				}
				catch
				{
				}
			});
		}

		public static bool QueueUserWorkItem(WaitCallback callback)
		{
			return QueueUserWorkItem(callback, null);
		}
	}
}
