using System;

namespace bbttu
{
	/// <summary>
	/// View of a part of an array, or of several such views one after another.
	/// </summary>
	internal struct jaimz<T>
	{
		private readonly T[] array;
		private readonly int offset;
		private readonly int count;
		private readonly jaimz<T>[] parts;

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
			this.parts = null;
		}

		/// <summary>
		/// A view of the given views one after another; items are read and written in place.
		/// </summary>
		public jaimz(jaimz<T>[] views)
		{
			if (views == null)
				throw new ArgumentNullException("views");
			this.array = null;
			this.offset = 0;
			this.count = 0;
			this.parts = (jaimz<T>[])views.Clone();
			foreach (jaimz<T> view in this.parts)
				this.count += view.count;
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
		/// Number of items in the view.
		/// </summary>
		public int tbbfx
		{
			get { return this.count; }
		}

		/// <summary>
		/// Whether the view has no items.
		/// </summary>
		public bool tbiff
		{
			get { return this.count == 0; }
		}

		/// <summary>
		/// Whether the view lies in one array (lnuqj from mlcbp), not in several parts.
		/// </summary>
		public bool qaljj
		{
			get { return this.parts == null; }
		}

		/// <summary>
		/// Whether the items must be copied to be seen as one array (the view has several parts).
		/// </summary>
		public bool gutqy
		{
			get { return this.parts != null; }
		}

		/// <summary>
		/// Copies the items into a new array.
		/// </summary>
		public T[] miubr()
		{
			T[] result = new T[this.count];
			prgdw(new jaimz<T>(result));
			return result;
		}

		/// <summary>
		/// The same view, to be written through.
		/// </summary>
		public jaimz<T> yhthe
		{
			get { return this; }
		}

		public T this[int index]
		{
			get
			{
				if (index < 0 || index >= this.count)
					throw new ArgumentOutOfRangeException("index");
				if (this.parts == null)
					return this.array[this.offset + index];
				foreach (jaimz<T> part in this.parts)
				{
					if (index < part.count)
						return part[index];
					index -= part.count;
				}
				throw new ArgumentOutOfRangeException("index");
			}
			set
			{
				if (index < 0 || index >= this.count)
					throw new ArgumentOutOfRangeException("index");
				if (this.parts == null)
				{
					this.array[this.offset + index] = value;
					return;
				}
				for (int i = 0; i < this.parts.Length; i++)
				{
					jaimz<T> part = this.parts[i];
					if (index < part.count)
					{
						part[index] = value;
						return;
					}
					index -= part.count;
				}
			}
		}

		/// <summary>
		/// Returns the part of the view of count items at offset.
		/// </summary>
		public jaimz<T> ovner(int offset, int count)
		{
			if (offset < 0 || count < 0 || offset + count > this.count)
				throw new ArgumentOutOfRangeException("offset");
			if (this.parts == null)
				return new jaimz<T>(this.lnuqj, this.offset + offset, count);
			var taken = new System.Collections.Generic.List<jaimz<T>>();
			foreach (jaimz<T> part in this.parts)
			{
				if (count == 0)
					break;
				if (offset >= part.count)
				{
					offset -= part.count;
					continue;
				}
				int n = Math.Min(part.count - offset, count);
				taken.Add(part.ovner(offset, n));
				offset = 0;
				count -= n;
			}
			return taken.Count == 1 ? taken[0] : new jaimz<T>(taken.ToArray());
		}

		/// <summary>
		/// Returns the rest of the view from start.
		/// </summary>
		public jaimz<T> lblgx(int start)
		{
			return ovner(start, this.count - start);
		}

		/// <summary>
		/// Copies the items to the start of target.
		/// </summary>
		public void prgdw(jaimz<T> target)
		{
			if (this.count > target.count)
				throw new ArgumentException("Target view is too short.", "target");
			if (this.parts == null && target.parts == null)
			{
				Array.Copy(this.array, this.offset, target.array, target.offset, this.count);
				return;
			}
			for (int i = 0; i < this.count; i++)
				target[i] = this[i];
		}

		/// <summary>
		/// Enumerates the items.
		/// </summary>
		public System.Collections.Generic.IEnumerator<T> oghbu()
		{
			for (int i = 0; i < this.count; i++)
				yield return this[i];
		}

		/// <summary>
		/// This view followed by other.
		/// </summary>
		public jaimz<T> dzysg(jaimz<T> other)
		{
			return new jaimz<T>(new[] { this, other });
		}

		/// <summary>
		/// Other followed by this view.
		/// </summary>
		public jaimz<T> mxrhn(jaimz<T> other)
		{
			return new jaimz<T>(new[] { other, this });
		}

		public static implicit operator jaimz<T>(T[] array)
		{
			return new jaimz<T>(array);
		}

		public static explicit operator jaimz<T>(ArraySegment<T> segment)
		{
			return new jaimz<T>(segment.Array, segment.Offset, segment.Count);
		}

		public static explicit operator ArraySegment<T>(jaimz<T> view)
		{
			if (!view.qaljj)
				throw new ArgumentException("The view is not in one array.", "view");
			return new ArraySegment<T>(view.lnuqj, view.mlcbp, view.ozxfu);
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

		public static jaimz<T> wtdov<T>(T[] array, int offset, int count)
		{
			return new jaimz<T>(array, offset, count);
		}

		public static jaimz<T> rwkdq<T>(T[] array, int offset, int count)
		{
			return new jaimz<T>(array, offset, count);
		}

		/// <summary>The first count items of the array.</summary>
		public static jaimz<T> qmfwq<T>(T[] array, int count)
		{
			return new jaimz<T>(array, 0, count);
		}

		/// <summary>The whole array.</summary>
		public static jaimz<T> pfduq<T>(T[] array)
		{
			return new jaimz<T>(array);
		}

		/// <summary>The whole array.</summary>
		public static jaimz<T> iflyh<T>(T[] array)
		{
			return new jaimz<T>(array);
		}
	}
}
