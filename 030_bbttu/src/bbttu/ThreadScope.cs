/*
 * Sets a ThreadLocal value on construction and resets it to default on Dispose, leaving the
 * previous value unrestored.
 */
using System;
using System.Threading;

namespace bbttu
{
	internal struct ThreadScope<T> : IDisposable
	{
		private readonly ThreadLocal<T> local;

		public ThreadScope(T session, ThreadLocal<T> local)
		{
			this.local = local;
			local.Value = session;
		}

		void IDisposable.Dispose()
		{
			local.Value = default(T);
		}
	}
}
