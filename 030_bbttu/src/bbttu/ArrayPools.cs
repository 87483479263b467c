using System;
using System.Buffers;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace bbttu
{
	/// <summary>
	/// A pool of arrays, handing on to <see cref="ArrayPool{T}"/>.
	/// </summary>
	internal sealed class qlpdc<T>
	{
		private static readonly qlpdc<T> shared = new qlpdc<T>(ArrayPool<T>.Shared);

		private readonly ArrayPool<T> pool;

		private qlpdc(ArrayPool<T> pool)
		{
			this.pool = pool;
		}

		/// <summary>The pool shared by the process.</summary>
		public static qlpdc<T> qegsd
		{
			get { return shared; }
		}

		/// <summary>Creates a pool of arrays up to maxArrayLength items, keeping maxArraysPerBucket of each size.</summary>
		public static qlpdc<T> gsjok(int maxArrayLength, int maxArraysPerBucket)
		{
			return new qlpdc<T>(ArrayPool<T>.Create(maxArrayLength, maxArraysPerBucket));
		}

		/// <summary>Rents an array of at least minimumLength items.</summary>
		public T[] zpvfs(int minimumLength)
		{
			return pool.Rent(minimumLength);
		}

		/// <summary>Returns a rented array, cleared first when clearArray is set.</summary>
		public void zkwcs(T[] array, bool clearArray)
		{
			pool.Return(array, clearArray);
		}
	}

	/// <summary>
	/// One array seen as bytes, 64-bit or 32-bit words (the fields overlay each other).
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	internal struct ydbzf
	{
		[FieldOffset(0)]
		public byte[] aqcba;

		[FieldOffset(0)]
		public ulong[] msjpb;

		[FieldOffset(0)]
		public uint[] diezl;
	}

	/// <summary>
	/// Sequence helpers.
	/// </summary>
	internal static class oehsz
	{
		/// <summary>The first item followed by the items.</summary>
		public static IEnumerable<T> cnbgc<T>(IEnumerable<T> items, T first)
		{
			yield return first;
			foreach (T item in items)
				yield return item;
		}
	}
}
