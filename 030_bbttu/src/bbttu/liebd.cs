/*
 * Holds one reference that threads replace through Interlocked.CompareExchange. nfwyc retries
 * until its swap lands and returns the value it replaced. dtefa and qcecl try once, against the
 * value read at entry, and report whether the swap happened; qcecl first asks the predicate with
 * (current, new). The implicit conversion yields the held value, or null for a null holder.
 */
namespace bbttu
{
	internal class liebd<T0> where T0 : class
	{
		public liebd()
		{
			currentValue = default(T0);
		}

		public liebd(T0 value)
		{
			this.currentValue = value;
		}

		private T0 currentValue;

		public T0 usrvj
		{
			get
			{
				return currentValue;
			}
		}

		public T0 nfwyc(T0 newValue)
		{
			var current = currentValue;
			while (true)
			{
				var expected = current;
				current = System.Threading.Interlocked.CompareExchange(ref currentValue, newValue, expected);
				if (System.Object.ReferenceEquals(current, expected))
				{
					// assignment happened
					break;
				}
			}

			return current;
		}

		public bool dtefa(T0 newValue)
		{
			var expected = currentValue;
			while (true)
			{
				var original = System.Threading.Interlocked.CompareExchange(ref currentValue, newValue, expected);
				return System.Object.ReferenceEquals(expected, original);
			}
		}

		public bool qcecl(T0 newValue, System.Func<T0, T0, bool> predicate)
		{
			var expected = currentValue;
			while (true)
			{
				if (!predicate(expected, newValue))
					return false;

				var original = System.Threading.Interlocked.CompareExchange(ref currentValue, newValue, expected);
				return System.Object.ReferenceEquals(expected, original);
			}
		}

		public static implicit operator T0(liebd<T0> atomic)
		{
			return atomic != null ? atomic.usrvj : null;
		}
	}
}
