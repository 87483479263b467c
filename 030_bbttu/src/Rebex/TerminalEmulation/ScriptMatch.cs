using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;

namespace Rebex.TerminalEmulation
{
	/// <summary>
	/// Represents the results from a <see cref="Script"/> match with console.
	/// </summary>
	public class ScriptMatch
	{
		private readonly bbttu.ScriptMatchInfoCollection matchedEvents;

		private bool success;

		private bool isTimeout;

		private bool isPrompt;

		private bool isClosed;

		private bool isLine;

		/// <summary>
		/// Gets a value indicating whether match was found.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if match was found; otherwise, <see langword="false" />.
		/// </value>
		public bool Success
		{
			get
			{
				return this.success;
			}
			internal set
			{
				this.success = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether operation timed out.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if operation timed out; otherwise, <see langword="false" />.
		/// </value>
		public bool IsTimeout
		{
			get
			{
				return this.isTimeout;
			}
			internal set
			{
				this.isTimeout = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether console's prompt was detected as enabled.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if prompt is enabled; otherwise, <see langword="false" />.
		/// </value>
		public bool IsPrompt
		{
			get
			{
				return this.isPrompt;
			}
			internal set
			{
				this.isPrompt = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether console was closed.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if console was closed; otherwise, <see langword="false" />.
		/// </value>
		public bool IsClosed
		{
			get
			{
				return this.isClosed;
			}
			internal set
			{
				this.isClosed = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether console's last active line is considered as completely written.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if last line is considered as completely written; otherwise, <see langword="false" />.
		/// </value>
		public bool IsLine
		{
			get
			{
				return this.isLine;
			}
			internal set
			{
				this.isLine = value;
			}
		}

		/// <summary>
		/// Gets <see cref="T:System.Collections.Generic.ICollection`1"/> of all <see cref="ScriptMatchInfo"/> found during match with console.
		/// </summary>
		public ICollection<ScriptMatchInfo> MatchedEvents
		{
			get
			{
				return this.matchedEvents;
			}
		}

		internal ScriptMatch()
		{
			// MatchedEvents hands out this collection itself. Its IsReadOnly is false, so callers
			// can add, remove or clear entries through it.
			this.matchedEvents = new bbttu.ScriptMatchInfoCollection();
		}

		/// <summary>
		/// Finds the <see cref="ScriptMatchInfo"/> which <see cref="ScriptEvent"/>.Tag equals to <paramref name="tag"/> and returns it.
		/// </summary>
		/// <param name="tag">Searched item's Tag</param>
		public ScriptMatchInfo GetMatchInfoByTag(object tag)
		{
			// Events with a null Tag never match. The first hit in insertion order is returned, or
			// null if there is none.
			return this.matchedEvents.qvqba((ScriptMatchInfo info) => info.MatchedScriptEvent.Tag != null && info.MatchedScriptEvent.Tag.Equals(tag));
		}

		/// <summary>
		/// Finds the <see cref="ScriptMatchInfo"/> which <see cref="ScriptEvent"/> equals to<paramref name="scriptEvent"/> and returns it.
		/// </summary>
		/// <param name="scriptEvent">Searched item's ScriptEvent</param>
		public ScriptMatchInfo GetMatchInfoByEvent(ScriptEvent scriptEvent)
		{
			// ufvlp throws ArgumentNullException for a null event, so null is returned only for an
			// event that is not recorded.
			if (!this.matchedEvents.ufvlp(scriptEvent))
			{
				return null;
			}
			return this.matchedEvents.qvqba((ScriptMatchInfo info) => info.MatchedScriptEvent.Equals(scriptEvent));
		}

		/// <summary>
		/// Gets a value indicating whether the event has been matched with scripted console.
		/// </summary>
		/// <param name="scriptEvent"> The event to check. </param>
		/// <returns>
		/// <see langword="true" /> if match was found; otherwise, <see langword="false" />.
		/// </returns>
		public bool IsEventMatched(ScriptEvent scriptEvent)
		{
			if (scriptEvent == null)
			{
				throw new ArgumentNullException("events");
			}
			return this.matchedEvents.ufvlp(scriptEvent);
		}

		/// <summary>
		/// Gets a value indicating whether the event has been matched with scripted console.
		/// </summary>
		/// <param name="tag"> A user-defined object that contains information about the object. </param>
		/// <returns>
		/// <see langword="true" /> if match was found; otherwise, <see langword="false" />.
		/// </returns>
		public bool IsTagMatched(object tag)
		{
			// A null tag is rejected here, whereas GetMatchInfoByTag simply finds nothing for it.
			if (tag == null)
			{
				throw new ArgumentNullException("tag");
			}
			return this.matchedEvents.qvqba((ScriptMatchInfo info) => info.MatchedScriptEvent.Tag != null && info.MatchedScriptEvent.Tag.Equals(tag)) != null;
		}

		internal void nasfi(ScriptEvent scriptEvent, Point position, Match match)
		{
			ScriptMatchInfo scriptMatchInfo = new ScriptMatchInfo(scriptEvent, position, match);
			// Equality looks only at the event, so a later match of the same event is dropped. The
			// first position and Match are kept.
			if (!this.matchedEvents.Contains(scriptMatchInfo))
			{
				this.matchedEvents.Add(scriptMatchInfo);
			}
		}

		internal void ifclz(ScriptEvent scriptEvent)
		{
			if (scriptEvent == null)
			{
				return;
			}
			// Linked events are cleared first, depth first; a null link ends the recursion.
			this.ifclz (scriptEvent.First);
			this.ifclz (scriptEvent.Second);
			// The default position and null Match do not affect the lookup, because equality
			// ignores both.
			ScriptMatchInfo scriptMatchInfo = new ScriptMatchInfo(scriptEvent, default (Point), null);
			if (this.matchedEvents.Contains(scriptMatchInfo))
			{
				this.matchedEvents.Remove(scriptMatchInfo);
			}
		}

		internal void vxhbv()
		{
			this.matchedEvents.Clear();
		}
	}
}
