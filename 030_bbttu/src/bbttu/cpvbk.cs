using System;

namespace bbttu
{
	/// <summary>
	/// Platform and value helpers.
	/// </summary>
	internal static class cpvbk
	{
		/// <summary>The smallest of the values.</summary>
		public static T iovwt<T>(T[] values) where T : IComparable<T>
		{
			T min = values[0];
			for (int i = 1; i < values.Length; i++)
			{
				if (values[i].CompareTo(min) < 0)
				{
					min = values[i];
				}
			}
			return min;
		}
	}
}
