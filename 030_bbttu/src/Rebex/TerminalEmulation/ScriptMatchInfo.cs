/*
 * Records one match of a script event against the console: the event, a position and an optional
 * regex Match. Equality and hashing use only the event, so two records for one event are equal
 * whatever their position or match, which lets callers search by event using a record built with a
 * default point and null match.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using Rebex.TerminalEmulation;

namespace Rebex.TerminalEmulation
{
	public class ScriptMatchInfo
	{
		private ScriptEvent matchedScriptEvent;

		private Point position;

		private Match matchedRegex;

		public ScriptEvent MatchedScriptEvent
		{
			get
			{
				return this.matchedScriptEvent;
			}
			private set
			{
				this.matchedScriptEvent = value;
			}
		}

		public Point Position
		{
			get
			{
				return this.position;
			}
			private set
			{
				this.position = value;
			}
		}

		public Match MatchedRegex
		{
			get
			{
				return this.matchedRegex;
			}
			private set
			{
				this.matchedRegex = value;
			}
		}

		/// <summary>
		/// A null event is rejected here, so Equals and GetHashCode can dereference it without
		/// checks; position and match may be default or null.
		/// </summary>
		internal ScriptMatchInfo(ScriptEvent scriptMatch, Point position, Match regexMatch)
		{
			if (scriptMatch == null)
			{
				throw new ArgumentNullException("scriptMatch");
			}
			this.MatchedScriptEvent = scriptMatch;
			this.Position = position;
			this.MatchedRegex = regexMatch;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			ScriptMatchInfo scriptMatchInfo = obj as ScriptMatchInfo;
			return scriptMatchInfo != null && this.MatchedScriptEvent.Equals(scriptMatchInfo.MatchedScriptEvent);
		}

		public override int GetHashCode()
		{
			return this.MatchedScriptEvent.GetHashCode();
		}
	}
}
