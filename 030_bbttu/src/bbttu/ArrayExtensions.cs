/*
 * Adds array extension methods: a resize wrapper, overloads that wrap an array or part of one in a
 * jaimz<T>, and a search for the first index holding any of several values. Every AsSpan and
 * AsMemory overload forwards to the AsSegment overload with the same arguments, so only AsSegment
 * checks for null and builds the jaimz<T>.
 */
using System;

namespace bbttu
{
    static class ArrayExtensions
    {
        public static void Resize<T>(ref T[] array, int newSize)
        {
            // The parameter is ref because Array.Resize replaces the caller's reference with a new
            // array of the new size; a negative size throws.
            System.Array.Resize(ref array, newSize);
        }
        public static jaimz<T> AsSegment<T>(this T[] array, int offset)
        {
            // A null array is rejected here, before the jaimz<T> constructor is reached.
            if (array == null) throw new ArgumentNullException("array");
            return new jaimz<T>(array, offset);
        }
        public static jaimz<T> AsSegment<T>(this T[] array)
        {
            if (array == null) throw new ArgumentNullException("array");
            return new jaimz<T>(array);
        }
        public static jaimz<T> AsSegment<T>(this T[] array, int offset, int count)
        {
            if (array == null) throw new ArgumentNullException("array");
            return new jaimz<T>(array, offset, count);
        }
        public static jaimz<T> AsSpan<T>(this T[] array)
        {
            return array.AsSegment();
        }
        public static jaimz<T> AsSpan<T>(this T[] array, int offset)
        {
            return array.AsSegment(offset);
        }
        public static jaimz<T> AsSpan<T>(this T[] array, int offset, int count)
        {
            return array.AsSegment(offset, count);
        }
        public static jaimz<T> AsMemory<T>(this T[] array)
        {
            return array.AsSegment();
        }
        public static jaimz<T> AsMemory<T>(this T[] array, int offset)
        {
            return array.AsSegment(offset);
        }
        public static jaimz<T> AsMemory<T>(this T[] array, int offset, int count)
        {
            return array.AsSegment(offset, count);
        }
        public static int IndexOfAny<T>(this T[] array, params T[] values)
        {
            if (array == null) throw new ArgumentNullException("array");
            // Passing 0 and the full length makes the whole array the search range.
            return array.IndexOfAnyInRange(0, array.Length, values);
        }
        public static int IndexOfAnyInRange<T>(this T[] array, int startIndex, int count, params T[] values)
        {
            if (array == null) throw new ArgumentNullException("array");
            if (values == null) throw new ArgumentNullException("values");
            // An empty values list throws instead of returning -1.
            if (values.Length == 0) throw new ArgumentException("At least one argument is required.", "values");
            // Every value is tried, so the result is the lowest index in the range at which any
            // value occurs. For array {b, a} and values (a, b) this returns 0.
            int result = -1;
            foreach (T v in values)
            {
                // Array.IndexOf compares with default equality and throws if startIndex and count
                // fall outside the array.
                int i = System.Array.IndexOf(array, v, startIndex, count);
                if (i >= 0 && (result < 0 || i < result)) result = i;
            }
            // Stays -1 when no value occurs in the range.
            return result;
        }
    }
}
