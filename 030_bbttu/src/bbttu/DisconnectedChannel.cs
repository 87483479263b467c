using System;
using System.Threading.Tasks;

namespace bbttu
{
	/// <summary>
	/// Channel that is always disconnected and rejects any attempt to send or receive data.
	/// </summary>
	internal class DisconnectedChannel : unnbc, juuai, uabmv, IDisposable, bgooz, mjxjm
	{
		public const string dsrzd = "Attempt to call Send/Receive method on the instance of the AlwaysDisconnectedChannel rejected.";

		/// <summary>
		/// Private, so hwvsi is the only instance.
		/// </summary>
		private DisconnectedChannel()
		{
		}

		/// <summary>
		/// Holds nothing to release.
		/// </summary>
		public void Dispose()
		{
		}

		public Task wyyek()
		{
			return rglfm.iajbv;
		}

		public Task<int> dahbr(ArraySegment<byte> buffer)
		{
			// Throws on the call itself rather than returning a faulted task.
			throw new InvalidOperationException(dsrzd);
		}

		public Task<int> ejvle(ArraySegment<byte> buffer)
		{
			// Throws on the call itself, just like dahbr.
			throw new InvalidOperationException(dsrzd);
		}

		public Task xwvmj()
		{
			return rglfm.txcgt;
		}

		public static unnbc hwvsi = new DisconnectedChannel();
	}
}
