using System;
using System.Threading.Tasks;

namespace bbttu
{
	/// <summary>Reads from the segment; returns the number of items read.</summary>
	internal delegate int tzynt<T>(ArraySegment<T> data);

	/// <summary>Reads from the segment asynchronously; returns the number of items read.</summary>
	internal delegate Task<int> cpiit<T>(ArraySegment<T> data);

	/// <summary>Writes into the segment; returns the number of items written.</summary>
	internal delegate int leuxw<T>(ArraySegment<T> space);

	/// <summary>Writes into the segment asynchronously; returns the number of items written.</summary>
	internal delegate Task<int> jspxh<T>(ArraySegment<T> space);

	/// <summary>
	/// A value owned by the holder, released on Dispose.
	/// </summary>
	internal interface glltc<T> : IDisposable
	{
		T Value { get; }
	}

	/// <summary>
	/// Owned values.
	/// </summary>
	internal static class ynlnt
	{
		/// <summary>A segment of a pooled array, handed back to the pool on Dispose.</summary>
		public static glltc<ArraySegment<T>> lvszc<T>(T[] array, int offset, int count, qlpdc<T> pool)
		{
			return new PooledSegment<T>(new ArraySegment<T>(array, offset, count), pool);
		}

		private sealed class PooledSegment<T> : glltc<ArraySegment<T>>
		{
			private readonly qlpdc<T> pool;
			private ArraySegment<T> value;

			public PooledSegment(ArraySegment<T> value, qlpdc<T> pool)
			{
				this.value = value;
				this.pool = pool;
			}

			public ArraySegment<T> Value
			{
				get { return value; }
			}

			public void Dispose()
			{
				if (value.Array != null)
				{
					pool.zkwcs(value.Array, false);
					value = default(ArraySegment<T>);
				}
			}
		}
	}

	/// <summary>
	/// Data read from a channel does not have the expected form.
	/// </summary>
	internal class zrxjq : Exception
	{
		public zrxjq(string message)
			: base(message)
		{
		}
	}
}
