/*
 * Provides lazy sequence helpers that add one item at the front or back, cast or project items,
 * run an action on every item, and log items as they pass. Public methods that hand off to a
 * private iterator check their arguments at call time. CastItems and Map are iterators themselves,
 * so their null checks wait until enumeration starts. LogItems fills an ItemLogger with the writer
 * and prefix and passes its Log method to Do, so a line is written only when the caller pulls an
 * item, and again on every new enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Rebex;

namespace Rebex.Drawing
{
    internal static class LinqExtensions
    {
        /// <summary>
        /// Splitting the check from PrependIterator makes a null sequence fail here rather than at
        /// the first MoveNext.
        /// </summary>
        public static IEnumerable<T> PrependItem<T>(this IEnumerable<T> values, T item)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }
            return PrependIterator<T>(values, item);
        }

        /// <summary>
        /// Because this is an iterator, the null check and the casts run only during enumeration,
        /// and an item of the wrong type throws InvalidCastException only when it is reached.
        /// </summary>
        public static IEnumerable<TReturn> CastItems<TReturn>(this IEnumerable source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            foreach (object item in source)
            {
                yield return (TReturn)item;
            }
            yield break;
        }

        public static IEnumerable<T> AppendItem<T>(this IEnumerable<T> source, T item)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            return AppendIterator<T>(source, item);
        }

        public static IEnumerable<T> LogItems<T>(this IEnumerable<T> source, ILogWriter logWriter)
        {
            return LogItems<T>(source, logWriter, string.Empty);
        }

        /// <summary>
        /// The logger is filled before the argument checks, and a null prefix becomes empty; with
        /// prefix "x=" the item 5 is logged as "x=5".
        /// </summary>
        public static IEnumerable<T> LogItems<T>(this IEnumerable<T> source, ILogWriter logWriter, string prefix)
        {
            ItemLogger<T> logger = new ItemLogger<T>();
            logger.LogWriter = logWriter;
            logger.Prefix = (prefix ?? string.Empty);
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (logger.LogWriter == null)
            {
                throw new ArgumentNullException("logWriter");
            }
            return source.Do(new Action<T>(logger.Log));
        }

        /// <summary>
        /// Unlike Do, this enumerates the whole source at once and returns nothing.
        /// </summary>
        public static void ForEach<TSource>(this IEnumerable<TSource> source, Action<TSource> action)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            ForEachCore<TSource>(source, action);
        }

        public static IEnumerable<TSource> Do<TSource>(this IEnumerable<TSource> source, Action<TSource> action)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            return DoIterator<TSource>(source, action);
        }

        /// <summary>
        /// As in CastItems, the null checks here are deferred until the first MoveNext.
        /// </summary>
        public static IEnumerable<TReturn> Map<TSource, TReturn>(this IEnumerable<TSource> source, Func<TSource, TReturn> selector)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (selector == null)
            {
                throw new ArgumentNullException("selector");
            }
            foreach (TSource item in source)
            {
                yield return selector.Invoke(item);
            }
            yield break;
        }

        private static IEnumerable<T> AppendIterator<T>(IEnumerable<T> source, T item)
        {
            foreach (T element in source)
            {
                yield return element;
            }
            yield return item;
            yield break;
        }

        private static IEnumerable<TSource> DoIterator<TSource>(IEnumerable<TSource> source, Action<TSource> action)
        {
            foreach (TSource item in source)
            {
                // The action runs before the item reaches the consumer, so an exception from it
                // ends enumeration before that item is yielded.
                action.Invoke(item);
                yield return item;
            }
            yield break;
        }

        private static void ForEachCore<TSource>(IEnumerable<TSource> source, Action<TSource> action)
        {
            foreach (TSource item in source)
            {
                action.Invoke(item);
            }
        }

        private static IEnumerable<T> PrependIterator<T>(IEnumerable<T> values, T item)
        {
            yield return item;
            foreach (T element in values)
            {
                yield return element;
            }
            yield break;
        }

        private sealed class ItemLogger<T0>
        {
            public string Prefix;
            public ILogWriter LogWriter;

            internal void Log(T0 item)
            {
                // Concatenating a null item adds nothing, so the message is just the prefix.
                string message = this.Prefix + item;
                // The type, -1 and the fixed tag are passed unchanged for every item, so only the
                // message varies between lines.
                this.LogWriter.Write(LogLevel.Info, typeof(LinqExtensions), -1, "LINQEXTENSIONS", message);
            }
        }
    }
}
