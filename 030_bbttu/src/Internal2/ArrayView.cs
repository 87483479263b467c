using System;

namespace bbttu
{
	/// <summary>
	/// View of a part of an array.
	/// </summary>
	internal struct jaimz<T>
	{
		private readonly T[] array;
		private readonly int offset;
		private readonly int count;

		public jaimz(T[] array)
			: this(array, 0, array == null ? 0 : array.Length)
		{
		}

		public jaimz(T[] array, int offset)
			: this(array, offset, array == null ? 0 : array.Length - offset)
		{
		}

		public jaimz(T[] array, int offset, int count)
		{
			if (array == null)
				throw new ArgumentNullException("array");
			if (offset < 0 || offset > array.Length)
				throw new ArgumentOutOfRangeException("offset");
			if (count < 0 || offset + count > array.Length)
				throw new ArgumentOutOfRangeException("count");
			this.array = array;
			this.offset = offset;
			this.count = count;
		}

		/// <summary>
		/// An empty view.
		/// </summary>
		public static jaimz<T> ytorw
		{
			get { return new jaimz<T>(new T[0]); }
		}

		internal T[] lnuqj
		{
			get { return this.array ?? new T[0]; }
		}

		internal int mlcbp
		{
			get { return this.offset; }
		}

		internal int ozxfu
		{
			get { return this.count; }
		}

		/// <summary>
		/// Returns the part of the view of count items at offset.
		/// </summary>
		public jaimz<T> ovner(int offset, int count)
		{
			if (offset < 0 || count < 0 || offset + count > this.count)
				throw new ArgumentOutOfRangeException("offset");
			return new jaimz<T>(this.lnuqj, this.offset + offset, count);
		}

		public static explicit operator jaimz<T>(T[] array)
		{
			return new jaimz<T>(array);
		}
	}

	/// <summary>
	/// Creates array views.
	/// </summary>
	internal static class qtshy
	{
		public static jaimz<T> srmpd<T>(T[] array, int offset, int count)
		{
			return new jaimz<T>(array, offset, count);
		}
	}
}
