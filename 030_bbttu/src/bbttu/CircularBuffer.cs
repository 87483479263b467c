/*
 * Holds items in a live window of one array that starts at offset and spans Count items, and only
 * the array's tail past that window is free space. Writers take that tail from GetFreeSpace and
 * report how much they filled through Commit, while readers take the window from GetData and
 * release items through Consume. GetFreeSpace compacts first, moving live items to index 0 so all
 * free space is one contiguous tail. Arrays come from qlpdc<T>.qegsd.zpvfs and go back through
 * zkwcs, and Dispose and Detach both swap the array out atomically.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace bbttu
{
	internal class CircularBuffer<T> : IDisposable
	{
		private T[] buffer;

		private int offset;

		private int count;

		public int Capacity => buffer.Length;

		public int Count
		{
			get
			{
				return count;
			}
			private set
			{
				count = value;
			}
		}

		public CircularBuffer(int minSize)
		{
			buffer = qlpdc<T>.qegsd.zpvfs(minSize);
		}

		public void Commit(int written)
		{
			if (written > 0)
			{
				// Free space is only the tail, so with Length 16, offset 4 and Count 8 there are 4
				// free slots and committing 5 throws; zero or negative values are ignored.
				if (written > buffer.Length - Count - offset)
				{
					throw new ArgumentOutOfRangeException();
				}
				Count += written;
			}
		}

		public void Clear()
		{
			// Leaves offset where it was; the next GetFreeSpace resets it through Compact.
			Count = 0;
		}

		/// <summary>
		/// The value is applied unchecked, so callers must keep read between 0 and Count; offset is
		/// not reset here even when Count reaches 0, and Compact does that later.
		/// </summary>
		public void Consume(int read)
		{
			offset += read;
			Count -= read;
		}

		public void Dispose()
		{
			T[] array = Interlocked.Exchange(ref buffer, null);
			if (array != null)
			{
				qlpdc<T>.qegsd.zkwcs(array, false);
			}
		}

		public glltc<ArraySegment<T>> Detach()
		{
			T[] array = Interlocked.Exchange(ref buffer, null);
			if (array == null)
			{
				throw new ObjectDisposedException("array");
			}
			// After this the instance holds no array, so a later Dispose returns nothing to qegsd.
			return ynlnt.lvszc<T>(array, offset, Count, qlpdc<T>.qegsd);
		}

		public void EnsureCapacity(int size)
		{
			if (size <= Capacity)
			{
				return;
			}
			T[] array = qlpdc<T>.qegsd.zpvfs(size);
			// Only the live window is copied, landing at index 0, which is why offset is reset
			// below.
			Array.Copy(buffer, offset, array, 0, Count);
			qlpdc<T>.qegsd.zkwcs(buffer, false);
			offset = 0;
			buffer = array;
		}

		public ArraySegment<T> GetData()
		{
			return new ArraySegment<T>(buffer, offset, Count);
		}

		public ArraySegment<T> GetData(int length)
		{
			if (length > Count)
			{
				throw new ArgumentOutOfRangeException("length", "Not enough items in the buffer");
			}
			return new ArraySegment<T>(buffer, offset, length);
		}

		public jaimz<T> GetSlice(int length)
		{
			if (length > Count)
			{
				throw new ArgumentOutOfRangeException("length", "Not enough items in the buffer");
			}
			return new jaimz<T>(buffer, offset, length);
		}

		public ArraySegment<T> GetFreeSpace()
		{
			Compact();
			int num = offset + Count;
			return new ArraySegment<T>(buffer, num, buffer.Length - num);
		}

		public int Read(tzynt<T> reader)
		{
			ArraySegment<T> arraySegment = GetData();
			// The delegate returns how many items it used, and exactly that many are consumed.
			int num = reader(arraySegment);
			Consume(num);
			return num;
		}

		public async Task<int> ReadAsync(cpiit<T> reader)
		{
			ArraySegment<T> arraySegment = GetData();
			int num = await reader(arraySegment).ConfigureAwait(continueOnCapturedContext: false);
			Consume(num);
			return num;
		}

		public int Write(leuxw<T> writer)
		{
			ArraySegment<T> arraySegment = GetFreeSpace();
			// The delegate returns how many slots it filled, and Commit checks that count against
			// the free tail.
			int num = writer(arraySegment);
			Commit(num);
			return num;
		}

		public async Task<int> WriteAsync(jspxh<T> writer)
		{
			ArraySegment<T> arraySegment = GetFreeSpace();
			int num = await writer(arraySegment).ConfigureAwait(continueOnCapturedContext: false);
			Commit(num);
			return num;
		}

		private void Compact()
		{
			int num = offset;
			if (0 < num)
			{
				if (Count > 0)
				{
					// With offset 3 and Count 5, items 3 to 7 move to 0 to 4, leaving slots 5
					// onward free.
					Array.Copy(buffer, offset, buffer, 0, Count);
				}
				offset = 0;
			}
		}
	}
}
