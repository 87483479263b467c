using System;
using System.Collections.Generic;

namespace bbttu
{
	/// <summary>
	/// An optional value: either a value or none.
	/// </summary>
	internal struct qsfpb<T>
	{
		private readonly T value;
		private readonly bool hasValue;

		internal qsfpb(T value)
		{
			this.value = value;
			this.hasValue = true;
		}

		public bool HasValue
		{
			get { return hasValue; }
		}

		public T Value
		{
			get
			{
				if (!hasValue)
					throw new InvalidOperationException("No value.");
				return value;
			}
		}
	}

	/// <summary>
	/// Creates optional values.
	/// </summary>
	internal static class qvkfg
	{
		/// <summary>No value.</summary>
		public static qsfpb<T> xmmgw<T>()
		{
			return default(qsfpb<T>);
		}

		/// <summary>The given value.</summary>
		public static qsfpb<T> hjbde<T>(T value)
		{
			return new qsfpb<T>(value);
		}
	}

	/// <summary>
	/// A pool keeping up to a given number of returned items for reuse.
	/// </summary>
	internal abstract class ymjsd<T>
	{
		private readonly Stack<T> items = new Stack<T>();
		private readonly int maxSize;

		protected ymjsd(int maxSize)
		{
			if (maxSize < 0)
				throw new ArgumentOutOfRangeException("maxSize");
			this.maxSize = maxSize;
		}

		/// <summary>Takes a pooled item, or creates a new one.</summary>
		public T Rent()
		{
			lock (items)
			{
				if (items.Count > 0)
					return items.Pop();
			}
			return hsluf();
		}

		/// <summary>Cleans an item up and keeps it, or destroys it when the pool is full.</summary>
		public void Return(T item)
		{
			wkymr(item);
			lock (items)
			{
				if (items.Count < maxSize)
				{
					items.Push(item);
					return;
				}
			}
			lkjcu(item);
		}

		/// <summary>Cleans up an item before it is kept.</summary>
		protected abstract void wkymr(T item);

		/// <summary>Creates an item.</summary>
		protected abstract T hsluf();

		/// <summary>Destroys an item the pool does not keep.</summary>
		protected abstract void lkjcu(T item);
	}
}
