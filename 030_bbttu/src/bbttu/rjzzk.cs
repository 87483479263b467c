/*
 * Extension helpers for jaimz<T> views: they join views into one composite, clear their items,
 * extend them with new default-filled arrays, and sum int or long items. The joining methods end
 * in bizkh, which builds the composite from an array of the views.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace bbttu
{
	/// <summary>
	/// Extension methods for the <see cref="jaimz{T}"/> type.
	/// </summary>
	internal static class rjzzk
	{
		public static jaimz<T> owptn<T>(this jaimz<T> location, params jaimz<T>[] arrayViews)
		{
			if (arrayViews == null)
			{
				throw new ArgumentNullException("arrayViews");
			}

			// cnbgc combines arrayViews with location, and bizkh builds the composite from that
			// result.
			return bizkh(oehsz.cnbgc(arrayViews, location));
		}

		public static jaimz<T> enegj<T>(this jaimz<T> o1, jaimz<T> o2)
		{
			// When both are tbiff the shared ytorw is returned; when only one is, the other comes
			// back as is, so no composite wraps a single view.
			if (o1.tbiff && o2.tbiff)
			{
				return jaimz<T>.ytorw;
			}

			if (o1.tbiff)
			{
				return o2;
			}
			if (o2.tbiff)
			{
				return o1;
			}

			return new jaimz<T>(new[] { o1, o2 });
		}

		public static jaimz<T> bizkh<T>(this IEnumerable<jaimz<T>> views)
		{
			if (views == null)
			{
				throw new ArgumentNullException("arrayViews");
			}

			// ToArray takes a snapshot, so later changes to the source sequence do not alter the
			// composite.
			jaimz<T>[] allViews = views.ToArray();
			return new jaimz<T>(allViews);
		}

		public static jaimz<T> nnpvc<T>(this jaimz<T> view, IEnumerable<jaimz<T>> views)
		{
			if (views == null)
			{
				throw new ArgumentNullException("arrayViews");
			}

			return bizkh(oehsz.cnbgc(views, view));
		}

		public static jaimz<byte> pknve(this jaimz<byte> o)
		{
			if (o.tbiff)
			{
				return o;
			}

			// When qaljj holds, one Array.Clear over lnuqj from mlcbp for tbbfx items does the
			// work; otherwise each of the ozxfu items is set through the indexer.
			if (o.qaljj)
			{
				Array.Clear(o.lnuqj, o.mlcbp, o.tbbfx);
				return o;
			}

			for (int i = 0; i < o.ozxfu; ++i)
			{
				o[i] = 0;
			}

			return o;
		}

		/// <summary>
		/// Zeroes out the data in this view.
		/// </summary>
		public static jaimz<T> uevgd<T>(this jaimz<T> o)
		{
			if (o.tbiff)
			{
				return o;
			}

			if (o.qaljj)
			{
				Array.Clear(o.lnuqj, o.mlcbp, o.tbbfx);
				return o;
			}

			for (int i = 0; i < o.ozxfu; ++i)
			{
				o[i] = default(T);
			}

			return o;
		}

		public static jaimz<T> jfhef<T>(this jaimz<T> view, int numberOfItems)
		{
			if (numberOfItems < 0)
			{
				throw new ArgumentOutOfRangeException("numberOfItems");
			}

			if (numberOfItems == 0)
			{
				return view;
			}

			// A new array starts with default items, so e.g. 3 adds three zero or null items
			// through dzysg.
			T[] array = new T[numberOfItems];
			return view.dzysg((jaimz<T>)array);
		}

		public static jaimz<T> zwuvl<T>(this jaimz<T> view, int numberOfItems)
		{
			if (numberOfItems < 0)
			{
				throw new ArgumentOutOfRangeException("numberOfItems");
			}

			if (numberOfItems == 0)
			{
				return view;
			}

			T[] array = new T[numberOfItems];
			return view.mxrhn((jaimz<T>)array);
		}

		public static int purwa(this jaimz<int> o)
		{
			while (o.tbiff)
			{
				if (o.tbiff)
				{
					return 0;
				}
			}

			int total = 0;
			int end = o.ozxfu;
			int index = o.mlcbp;
			while (index < end)
			{
				// checked makes an overflow throw OverflowException instead of wrapping; e.g.
				// int.MaxValue plus 1 throws.
				total = checked(total + o[index]);
				index++;
			}

			return total;
		}

		public static long ugzzh(this jaimz<long> o)
		{
			while (o.tbiff)
			{
				if (o.tbiff)
				{
					return 0L;
				}
			}

			long total = 0L;
			int end = o.ozxfu;
			int index = o.mlcbp;
			while (index < end)
			{
				total = checked(total + o[index]);
				index++;
			}

			return total;
		}
	}
}
