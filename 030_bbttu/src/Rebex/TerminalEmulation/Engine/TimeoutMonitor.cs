using System;
using System.Drawing;
using System.Text.RegularExpressions;

namespace Rebex.TerminalEmulation
{
	/// <summary>
	/// Evaluates a <see cref="ScriptEvent"/> tree against the received data, the screen, the idle
	/// time (Delay), the time since the wait began (Duration) and the channel state (Timeout,
	/// Closed), and tells the wait loop when the next time-based check is due.
	/// </summary>
	internal sealed class TimeoutMonitor : TextWaiter
	{
		private readonly ScriptEvent scriptEvent;
		private readonly Regex promptPattern;
		private ScriptMatch scriptMatch;

		// For each Text event: how much of the buffer was searched, or -1 once found. The buffer
		// only grows during a wait, so each character is searched once.
		private readonly System.Collections.Generic.Dictionary<ScriptEvent, int> searched = new System.Collections.Generic.Dictionary<ScriptEvent, int>();

		public TimeoutMonitor(ScriptEvent scriptEvent, Regex promptPattern, MatchBuffer buffer)
			: base(buffer)
		{
			this.scriptEvent = scriptEvent;
			this.promptPattern = promptPattern;
			LastDataReceived = Environment.TickCount;
		}

		/// <summary>Tick count when the wait began; Duration events count from it.</summary>
		public int LastDataReceived { get; set; }

		/// <summary>Milliseconds since data was last received; Delay events compare with it.</summary>
		public int Since { get; set; }

		public ScriptMatch ScriptMatch => scriptMatch;

		/// <summary>Milliseconds until the next Delay event can become true, or int.MaxValue.</summary>
		public int WhenWaitingIdle(int elapsedIdle)
		{
			return NextDue(scriptEvent, ScriptEventType.Delay, elapsedIdle);
		}

		/// <summary>Milliseconds until the next Duration event can become true, or int.MaxValue.</summary>
		public int WhenDurationReached(int elapsed)
		{
			return NextDue(scriptEvent, ScriptEventType.Duration, elapsed);
		}

		private static int NextDue(ScriptEvent e, ScriptEventType type, int elapsed)
		{
			if (e == null)
			{
				return int.MaxValue;
			}
			if (e.Type == type)
			{
				return e.Miliseconds > elapsed ? e.Miliseconds - elapsed : int.MaxValue;
			}
			return Math.Min(NextDue(e.First, type, elapsed), NextDue(e.Second, type, elapsed));
		}

		/// <summary>New data has just been processed, so the idle time starts again.</summary>
		public override bool CheckMatch()
		{
			Since = 0;
			return Check();
		}

		public bool Check()
		{
			return Check(null);
		}

		/// <summary>Evaluates the tree with the given channel condition (Timeout or Closed) in force.</summary>
		public bool Check(ScriptEventType? condition)
		{
			ScriptMatch match = new ScriptMatch();
			bool success = Evaluate(scriptEvent, condition, match);
			match.Success = success;
			scriptMatch = match;
			return success;
		}

		private bool Evaluate(ScriptEvent e, ScriptEventType? condition, ScriptMatch match)
		{
			if (e == null)
			{
				return false;
			}
			string text;
			switch (e.Type)
			{
				case ScriptEventType.And:
				{
					bool left = Evaluate(e.First, condition, match);
					bool right = Evaluate(e.Second, condition, match);
					return left && right;
				}
				case ScriptEventType.Or:
				{
					bool left = Evaluate(e.First, condition, match);
					bool right = Evaluate(e.Second, condition, match);
					return left || right;
				}
				case ScriptEventType.Not:
				{
					// What matched below a Not does not count as matched.
					ScriptMatch inner = new ScriptMatch();
					return !Evaluate(e.First, condition, inner);
				}
				case ScriptEventType.Timeout:
					if (condition != ScriptEventType.Timeout)
					{
						return false;
					}
					match.IsTimeout = true;
					return Matched(e, match, Point.Empty, null);
				case ScriptEventType.Closed:
					if (condition != ScriptEventType.Closed)
					{
						return false;
					}
					match.IsClosed = true;
					return Matched(e, match, Point.Empty, null);
				case ScriptEventType.Delay:
					return Since >= e.Miliseconds && Matched(e, match, Point.Empty, null);
				case ScriptEventType.Duration:
					return Environment.TickCount - LastDataReceived >= e.Miliseconds && Matched(e, match, Point.Empty, null);
				case ScriptEventType.Line:
					if (!Recorder.HasLineFeed)
					{
						return false;
					}
					match.IsLine = true;
					return Matched(e, match, Recorder.LastPosition, null);
				case ScriptEventType.Char:
				case ScriptEventType.AnyText:
					return Recorder.Length > 0 && Matched(e, match, Recorder.LastPosition, null);
				case ScriptEventType.Text:
					return ContainsText(e) && Matched(e, match, Recorder.LastPosition, null);
				case ScriptEventType.Regex:
				{
					Match m = e.Regex.Match(Recorder.ToString());
					return m.Success && Matched(e, match, Recorder.LastPosition, m);
				}
				case ScriptEventType.Prompt:
				{
					// The prompt must end the received text: output that merely contains it does not
					// count. A prompt is on one line, so only the current line is searched.
					if (promptPattern == null)
					{
						return false;
					}
					Match m = MatchAtEnd(promptPattern, Recorder.CurrentLine);
					if (m == null)
					{
						return false;
					}
					match.IsPrompt = true;
					return Matched(e, match, Recorder.LastPosition, m);
				}
				case ScriptEventType.TextOnScreen:
					text = ScreenText(0, 0, -1, -1);
					return text != null && text.IndexOf(e.Text, StringComparison.Ordinal) >= 0 && Matched(e, match, e.Point, null);
				case ScriptEventType.TextOnCursorLine:
				{
					ScreenModel screen = Recorder.Screen;
					text = screen == null ? null : ScreenText(0, screen.CursorRow, screen.Columns, 1);
					return text != null && text.IndexOf(e.Text, StringComparison.Ordinal) >= 0 && Matched(e, match, new Point(0, screen.CursorRow), null);
				}
				case ScriptEventType.TextAtPosition:
					text = ScreenText(e.Point.X, e.Point.Y, e.Text.Length, 1);
					return text != null && text == e.Text && Matched(e, match, e.Point, null);
				case ScriptEventType.TextInRegion:
					text = ScreenText(e.Point.X, e.Point.Y, e.Size.Width, e.Size.Height);
					return text != null && text.IndexOf(e.Text, StringComparison.Ordinal) >= 0 && Matched(e, match, e.Point, null);
				case ScriptEventType.CursorAtPosition:
				{
					ScreenModel screen = Recorder.Screen;
					return screen != null && screen.CursorColumn == e.Point.X && screen.CursorRow == e.Point.Y && Matched(e, match, e.Point, null);
				}
				case ScriptEventType.CursorInArea:
				{
					ScreenModel screen = Recorder.Screen;
					return screen != null && new Rectangle(e.Point, e.Size).Contains(screen.CursorColumn, screen.CursorRow)
						&& Matched(e, match, new Point(screen.CursorColumn, screen.CursorRow), null);
				}
				default:
					return false;
			}
		}

		private bool ContainsText(ScriptEvent e)
		{
			int from;
			if (!searched.TryGetValue(e, out from))
			{
				from = 0;
			}
			if (from < 0)
			{
				return true;
			}
			// A match may start in the part already searched, up to Text.Length - 1 characters back.
			int start = Math.Max(0, from - e.Text.Length + 1);
			if (start < Recorder.Length && Recorder.Substring(start).IndexOf(e.Text, StringComparison.Ordinal) >= 0)
			{
				searched[e] = -1;
				return true;
			}
			searched[e] = Recorder.Length;
			return false;
		}

		private static bool Matched(ScriptEvent e, ScriptMatch match, Point position, Match regexMatch)
		{
			match.nasfi(e, position, regexMatch);
			return true;
		}

		internal static Match MatchAtEnd(Regex pattern, string text)
		{
			MatchCollection matches = pattern.Matches(text);
			for (int i = matches.Count - 1; i >= 0; i--)
			{
				if (matches[i].Index + matches[i].Length == text.Length)
				{
					return matches[i];
				}
			}
			return null;
		}

		/// <summary>Text of a screen region, rows joined by LF; width/height -1 means to the screen edge.</summary>
		private string ScreenText(int column, int row, int width, int height)
		{
			ScreenModel screen = Recorder.Screen;
			if (screen == null || column >= screen.Columns || row >= screen.Rows)
			{
				return null;
			}
			if (width < 0 || column + width > screen.Columns)
			{
				width = screen.Columns - column;
			}
			if (height < 0 || row + height > screen.Rows)
			{
				height = screen.Rows - row;
			}
			return string.Join("\n", screen.GetText(column, row, width, height));
		}
	}
}
