using System;
using System.Threading;
using System.Threading.Tasks;

namespace Rebex.Threading
{
	/// <summary>
	/// A producer/consumer queue whose consumers wait asynchronously for the next value.
	/// </summary>
	internal interface IAsyncProducerConsumerCollection<T>
	{
		void Produce(T item);

		Task ProduceAsync(T item);

		Task<T> ConsumeAsync(CancellationToken cancellationToken);
	}

	/// <summary>
	/// Values shared by the asynchronous helpers.
	/// </summary>
	internal static class InternalConstants
	{
		/// <summary>A task that has already completed.</summary>
		public static readonly Task CompletedTask = Task.FromResult(0);
	}

	/// <summary>
	/// Runs an action whose failure must not stop the caller.
	/// </summary>
	internal static class ExceptionGuard
	{
		public static void Run(Action action)
		{
			try
			{
				action();
			}
			catch (Exception)
			{
			}
		}
	}
}
