/*
 * Wraps any single value, null included, as a one-element lazy sequence.
 */
using System.Collections.Generic;

namespace bbttu
{
	internal static class EnumerableExtensions
	{
		public static IEnumerable<TInput> AsSingleItemSequence<TInput>(this TInput item)
		{
			// Runs only when enumerated, and again on each new enumeration.
			yield return item;
		}
	}
}
