using System;
using System.Threading;

namespace Rebex.TerminalEmulation
{
	/// <summary>
	/// A re-entrant lock taken for the length of a scope; disposing the scope releases it once.
	/// </summary>
	internal sealed class ProcessingLock
	{
		private readonly object gate = new object();

		public IDisposable Enter()
		{
			Monitor.Enter(gate);
			return new Scope(gate);
		}

		private sealed class Scope : IDisposable
		{
			private object gate;

			public Scope(object gate)
			{
				this.gate = gate;
			}

			public void Dispose()
			{
				object g = Interlocked.Exchange(ref gate, null);
				if (g != null)
				{
					Monitor.Exit(g);
				}
			}
		}
	}
}
