using System;
using System.Threading.Tasks;

namespace bbttu
{
	/// <summary>
	/// Asynchronous byte channel.
	/// </summary>
	internal interface uabmv : IDisposable
	{
	}

	/// <summary>
	/// Channel that can be closed.
	/// </summary>
	internal interface bgooz
	{
		/// <summary>
		/// Closes the channel.
		/// </summary>
		Task wyyek();
	}

	/// <summary>
	/// Sending side of a channel.
	/// </summary>
	internal interface juuai : uabmv
	{
		/// <summary>
		/// Sends data from the segment; returns the number of bytes sent.
		/// </summary>
		Task<int> ejvle(ArraySegment<byte> buffer);

		/// <summary>
		/// Shuts down the sending side.
		/// </summary>
		Task xwvmj();
	}

	/// <summary>
	/// Receiving side of a channel.
	/// </summary>
	internal interface mjxjm : uabmv
	{
		/// <summary>
		/// Receives data into the segment; returns the number of bytes received (0 at the end).
		/// </summary>
		Task<int> dahbr(ArraySegment<byte> buffer);
	}

	/// <summary>
	/// Two-way channel.
	/// </summary>
	internal interface unnbc : juuai, mjxjm, bgooz
	{
	}

	/// <summary>
	/// How a lazily opened channel behaves.
	/// </summary>
	[Flags]
	internal enum qqdxo
	{
		bcctp = 0, // default
		gwskf = 1, // open the channel even to close it
	}

	/// <summary>
	/// Completed tasks.
	/// </summary>
	internal static class rglfm
	{
		/// <summary>
		/// A completed task (close).
		/// </summary>
		public static readonly Task iajbv = Task.FromResult(true);

		/// <summary>
		/// A completed task (shutdown).
		/// </summary>
		public static readonly Task txcgt = Task.FromResult(true);

		/// <summary>
		/// Returns a completed task with the value.
		/// </summary>
		public static Task<T> arwko<T>(T value)
		{
			return Task.FromResult(value);
		}
	}
}
