/*
 * Stores match records in a list and adds lookups by predicate and by script event on top of the
 * standard collection methods. Contains, Remove and the event lookup all use the records'
 * event-only equality, so a record made from just an event is enough to find or remove the stored
 * one. Null records are refused on every path that takes one.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace bbttu
{
	internal class ScriptMatchInfoCollection : System.Collections.Generic.ICollection<Rebex.TerminalEmulation.ScriptMatchInfo>, System.Collections.Generic.IEnumerable<Rebex.TerminalEmulation.ScriptMatchInfo>, System.Collections.IEnumerable
	{
		private readonly System.Collections.Generic.List<Rebex.TerminalEmulation.ScriptMatchInfo> items;

		public int Count
		{
			get
			{
				return this.items.Count;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		internal ScriptMatchInfoCollection()
		{
			this.items = new System.Collections.Generic.List<Rebex.TerminalEmulation.ScriptMatchInfo>();
		}

		/// <summary>
		/// Returns the first record that satisfies the predicate, in insertion order, or null when
		/// none does.
		/// </summary>
		public Rebex.TerminalEmulation.ScriptMatchInfo qvqba(Predicate<Rebex.TerminalEmulation.ScriptMatchInfo> predicate)
		{
			return this.items.Find (predicate);
		}

		public void Add(Rebex.TerminalEmulation.ScriptMatchInfo item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			// Duplicates are not checked here; callers that want one record per event test
			// Contains before adding.
			this.items.Add(item);
		}

		public void Clear()
		{
			this.items.Clear();
		}

		public bool ufvlp(Rebex.TerminalEmulation.ScriptEvent scriptEvent)
		{
			if (scriptEvent == null)
			{
				throw new ArgumentNullException("scriptEvent");
			}
			// A probe record with a default point and null match is enough, because equality
			// compares only the event.
			Rebex.TerminalEmulation.ScriptMatchInfo item = new Rebex.TerminalEmulation.ScriptMatchInfo(scriptEvent, default (System.Drawing.Point), null);
			return this.items.Contains(item);
		}

		public bool Contains(Rebex.TerminalEmulation.ScriptMatchInfo item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			return this.items.Contains(item);
		}

		public bool Remove(Rebex.TerminalEmulation.ScriptMatchInfo item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			// Only the first record equal to the argument is removed, and the result is false when
			// none is found.
			return this.items.Remove(item);
		}

		public void CopyTo(Rebex.TerminalEmulation.ScriptMatchInfo[] array, int arrayIndex)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array", "Array is null.");
			}
			if (arrayIndex < 0)
			{
				throw new ArgumentOutOfRangeException("arrayIndex", "ArrayIndex is less than 0.");
			}
			// For example, with 3 items, an array of length 4 and arrayIndex 2, the sum 5 exceeds
			// 4 and an ArgumentException is thrown before anything is copied.
			if (arrayIndex + this.Count > array.Length)
			{
				throw new ArgumentException("The number of elements in the source System.Collections.Generic.ICollection<ScriptMatchInfo>is greater than the available space from arrayIndex to the end of the destinationarray.");
			}
			this.items.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// The list's own enumerator is returned, so adding or removing records during enumeration
		/// makes the next step throw InvalidOperationException.
		/// </summary>
		public System.Collections.Generic.IEnumerator<Rebex.TerminalEmulation.ScriptMatchInfo> GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
