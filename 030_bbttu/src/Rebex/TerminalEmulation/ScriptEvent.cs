/*
 * Builds and formats tree-shaped wait conditions for terminal scripting. Leaves hold a kind
 * (`Type`) and one payload: text, a regex, a screen position with optional size, or a millisecond
 * count. `And`, `Or` and `Not` make inner nodes whose children are `First` and `Second`. Shared
 * leaves are made once in the static constructor, and `Prompt` among them is itself an `And` of
 * two internal leaves. `Equals` and `GetHashCode` compare the tree by kind and payload, and
 * `ToString` and `Debug` render it recursively, both checking for `Prompt` first so that composite
 * prints as one label.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using bbttu;

namespace Rebex.TerminalEmulation
{
	public class ScriptEvent
	{
		// event related
		internal ScriptEventType Type { get; private set; }
		/// <summary>
		/// Child operands: `And` and `Or` use both; `Not` uses only `First` and leaves `Second`
		/// null; leaves have neither.
		/// </summary>
		internal ScriptEvent First { get; private set; }
		internal ScriptEvent Second { get; private set; }

		// content related
		internal string Text { get; private set; }
		internal Regex Regex { get; private set; }
		/// <summary>
		/// Holds the position as (column, row), so `X` is the column and `Y` the row; for example,
		/// row 2, column 5 is stored as `X`=5, `Y`=2.
		/// </summary>
		internal System.Drawing.Point Point { get; private set; }
		/// <summary>
		/// Width and height of the area; only `TextInRegion` and `CursorInArea` set it, and only
		/// they compare it in `Equals`.
		/// </summary>
		internal System.Drawing.Size Size { get; set; }

		// timeout related
		internal int Miliseconds { get; set; }

		// other
		internal ScriptOptions Options { get; set; }
		/// <summary>
		/// `Tag` is user data. It is not compared in `Equals` or hashed, so two events that differ
		/// only by tag are equal.
		/// </summary>
		public object Tag { get; set; }

		/// <summary>
		/// These instances are shared by every caller, so a tag set with `SetTag` on one of them is
		/// seen everywhere it is used.
		/// </summary>
		static ScriptEvent()
		{
			AnyText = new ScriptEvent(ScriptEventType.AnyText);
			RetrieveText = new ScriptEvent(ScriptEventType.Char);
			Line = new ScriptEvent(ScriptEventType.Line);
			// `Prompt` waits for a prompt-type leaf and also a 50 ms delay, both marked
			// `Internal`. The delay is built directly, not through `Delay(int)`. The `And` node
			// itself carries no options.
			Prompt = new ScriptEvent(ScriptEventType.Prompt, ScriptOptions.Internal) & new ScriptEvent(ScriptEventType.Delay, ScriptOptions.Internal) { Miliseconds = 50 };
			Timeout = new ScriptEvent(ScriptEventType.Timeout);
			Closed = new ScriptEvent(ScriptEventType.Closed);
		}

		private ScriptEvent(ScriptEventType id)
		{
			Type = id;
		}

		private ScriptEvent(ScriptEventType id, ScriptOptions options)
		{
			Type = id;
			Options = options;
		}

		private ScriptEvent(ScriptEventType id, ScriptEvent first, ScriptEvent second)
		{
			Type = id;
			First = first;
			Second = second;
		}

		private ScriptEvent(ScriptEventType id, ScriptEvent first, ScriptEvent second, ScriptOptions options)
		{
			Type = id;
			First = first;
			Second = second;
			Options = options;
		}

		private ScriptEvent(ScriptEventType id, string text)
		{
			Type = id;
			Text = text;
		}

		private ScriptEvent(ScriptEventType id, Regex regex)
		{
			Type = id;
			Regex = regex;
		}

		public static ScriptEvent operator &(ScriptEvent e1, ScriptEvent e2)
		{
			return And(e1, e2);
		}

		public static ScriptEvent operator |(ScriptEvent e1, ScriptEvent e2)
		{
			return Or(e1, e2);
		}

		public static ScriptEvent operator !(ScriptEvent e)
		{
			return Not(e);
		}

		/// <summary>
		/// The implicit conversion does no null or empty check; `FromString` adds the null check,
		/// but an empty string is still accepted.
		/// </summary>
		public static implicit operator ScriptEvent(string text)
		{
			return new ScriptEvent(ScriptEventType.Text, text);
		}

		public static implicit operator ScriptEvent(Regex regex)
		{
			return new ScriptEvent(ScriptEventType.Regex, regex);
		}

		public static ScriptEvent And(ScriptEvent e1, ScriptEvent e2)
		{
			return new ScriptEvent(ScriptEventType.And, e1, e2);
		}

		public static ScriptEvent Or(ScriptEvent e1, ScriptEvent e2)
		{
			return new ScriptEvent(ScriptEventType.Or, e1, e2);
		}

		/// <summary>
		/// Folds from the right, so [a, b, c] becomes `Or(a, Or(b, c))`. A single element is
		/// returned as is, with no `Or` node around it. Elements of the array are not checked for
		/// null.
		/// </summary>
		public static ScriptEvent Or(params ScriptEvent[] events)
		{
			if (events == null) throw new ArgumentNullException("events", "Value cannot be null.");
			if (events.Length == 0) throw new ArgumentException("Specify at least one event.", "events");

			ScriptEvent e = events[events.Length - 1];
			for (int i = events.Length - 2; i >= 0; i--)
			{
				e = ScriptEvent.Or(events[i], e);
			}
			return e;
		}

		public static ScriptEvent Not(ScriptEvent e)
		{
			if (e == null) throw new ArgumentNullException("e");
			return new ScriptEvent(ScriptEventType.Not, e, null);
		}

		public static ScriptEvent Line { get; private set; }

		public static ScriptEvent Prompt { get; private set; }

		public static ScriptEvent Timeout { get; private set; }

		public static ScriptEvent AnyText { get; private set; }

		internal static ScriptEvent RetrieveText { get; private set; }

		public static ScriptEvent Closed { get; private set; }

		public static ScriptEvent TextOnCursorLine(string text)
		{
			if (text == null) throw new ArgumentNullException("text");
			if (text.Length == 0) throw new ArgumentException("Text should not be empty.", "text");
			return new ScriptEvent(ScriptEventType.TextOnCursorLine, text);
		}

		/// <summary>
		/// Only lower bounds are checked; whether row and column fit the screen is not checked
		/// here.
		/// </summary>
		public static ScriptEvent TextAtPosition(string text, int row, int column)
		{
			if (text == null) throw new ArgumentNullException("text");
			if (text.Length == 0) throw new ArgumentException("Text should not be empty.", "text");
			if (row < 0) throw new ArgumentOutOfRangeException("row", "Row must be greater than equal to 0.");
			if (column < 0) throw new ArgumentOutOfRangeException("column", "Column must be greater than equal to 0.");
			return new ScriptEvent(ScriptEventType.TextAtPosition, text) { Point = new System.Drawing.Point(column, row) };
		}

		public static ScriptEvent TextInRegion(string text, int row, int column, int width, int height)
		{
			if (text == null) throw new ArgumentNullException("text");
			if (text.Length == 0) throw new ArgumentException("Text should not be empty.", "text");
			if (row < 0) throw new ArgumentOutOfRangeException("row", "Row must be greater than or equal to 0.");
			if (column < 0) throw new ArgumentOutOfRangeException("column", "Column must be greater than equal to 0.");
			if (width <= 0) throw new ArgumentOutOfRangeException("width", "Width must be greater than 0.");
			if (height <= 0) throw new ArgumentOutOfRangeException("height", "Height must be greater than 0.");
			return new ScriptEvent(ScriptEventType.TextInRegion, text) { Point = new System.Drawing.Point(column, row), Size = new System.Drawing.Size(width, height) };
		}

		/// <summary>
		/// `Point` is set to (0,0), but `Equals` and `GetHashCode` ignore it for this kind, so only
		/// the text distinguishes two such events.
		/// </summary>
		public static ScriptEvent TextOnScreen(string text)
		{
			if (text == null) throw new ArgumentNullException("text");
			if (text.Length == 0) throw new ArgumentException("Text must not be empty.", "text");
			return new ScriptEvent(ScriptEventType.TextOnScreen, text) { Point = new System.Drawing.Point(0,0) };
		}

		public static ScriptEvent FromString(string text)
		{
			if (text == null) throw new ArgumentNullException("text");
			return (ScriptEvent)text;
		}

		public static ScriptEvent FromRegex(Regex regex)
		{
			if (regex == null) throw new ArgumentNullException("regex");
			return (ScriptEvent)regex;
		}

		/// <summary>
		/// `new Regex` throws `ArgumentException` for an invalid pattern, so bad patterns fail here
		/// and not while waiting.
		/// </summary>
		public static ScriptEvent FromRegex(string pattern)
		{
			if (pattern == null) throw new ArgumentNullException("regex");
			if (pattern.Length == 0) throw new ArgumentException("Regular expression pattern must not be empty.", "pattern");
			return new ScriptEvent(ScriptEventType.Regex, new Regex(pattern));
		}

		public static ScriptEvent Delay(int miliseconds)
		{
			if (miliseconds <= 0) throw new ArgumentOutOfRangeException("miliseconds", "Duration must be greater than 0.");
			return new ScriptEvent(ScriptEventType.Delay) { Miliseconds = miliseconds };
		}

		/// <summary>
		/// Built like `Delay`, with the same positive-only check; the two differ only in `Type`,
		/// and `ToString` prints "receive time" instead of "delay".
		/// </summary>
		public static ScriptEvent Duration(int miliseconds)
		{
			if (miliseconds <= 0) throw new ArgumentOutOfRangeException("miliseconds", "Duration time must be greater than 0.");
			return new ScriptEvent(ScriptEventType.Duration) { Miliseconds = miliseconds };
		}



		public static ScriptEvent CursorAtPosition(int row, int column)
		{
			if (row < 0) throw new ArgumentOutOfRangeException("row", "Row must be greater than or equal to 0.");
			if (column < 0) throw new ArgumentOutOfRangeException("column", "Column must be greater than or equal to 0.");
			return new ScriptEvent(ScriptEventType.CursorAtPosition) { Point = new System.Drawing.Point(column, row) };
		}

		public static ScriptEvent CursorInArea(int row, int column, int width, int height)
		{
			if (row < 0) throw new ArgumentOutOfRangeException("row", "Row must be greater than or equal to 0.");
			if (column < 0) throw new ArgumentOutOfRangeException("column", "Column must be greater than or equal to 0.");
			if (width <= 0) throw new ArgumentOutOfRangeException("width", "Width must be greater than 0.");
			if (height <= 0) throw new ArgumentOutOfRangeException("height", "Height must be greater than 0.");
			return new ScriptEvent(ScriptEventType.CursorInArea) { Point = new System.Drawing.Point(column, row), Size = new System.Drawing.Size(width, height) };
		}


		/// <summary>
		/// Changes this instance in place and returns it, so calls can be chained onto a factory or
		/// a combinator.
		/// </summary>
		public ScriptEvent SetTag(object tag)
		{
			this.Tag = tag;
			return this;
		}

		#region Equals & GetHashCode

		public override bool Equals(object obj)
		{
			// check for non-event
			var e = obj as ScriptEvent;
			if (e == null) return false;

			// check event id
			ScriptEvent se = (ScriptEvent)obj;
			// Events of different kinds are never equal. This check comes before the switch, so
			// each branch can read only the payload fields its kind sets.
			if (this.Type != se.Type) return false;

			switch (this.Type)
			{
				case ScriptEventType.Or:
				case ScriptEventType.And:
					// Recurses into both children with the non-short-circuit `&`, so both sides
					// are always evaluated. Operand order matters: `And(a, b)` does not equal
					// `And(b, a)`.
					return this.First.Equals(se.First) & this.Second.Equals(se.Second);

				case ScriptEventType.Not:
					return this.First.Equals(se.First);

				// These kinds carry no payload, so any two events of the same kind are equal.
				case ScriptEventType.Timeout:
				case ScriptEventType.Prompt:
				case ScriptEventType.Line:
				case ScriptEventType.Char:
				case ScriptEventType.Closed:
				case ScriptEventType.AnyText:
					return true;

				case ScriptEventType.Text:
				case ScriptEventType.TextOnScreen:
				case ScriptEventType.TextOnCursorLine:
					return this.Text.Equals(se.Text);

				case ScriptEventType.Regex:
					// `Regex` does not override `Equals`, so this compares instances: two events
					// built from the same pattern by separate `FromRegex(string)` calls are not
					// equal.
					return this.Regex.Equals(se.Regex);

				// `Size` is not compared here, since this kind never sets it.
				case ScriptEventType.TextAtPosition:
					if (!this.Text.Equals(se.Text)) return false;
					if (!this.Point.Equals(se.Point)) return false;
					return true;

				case ScriptEventType.TextInRegion:
					if (!this.Text.Equals(se.Text)) return false;
					if (!this.Point.Equals(se.Point)) return false;
					if (!this.Size.Equals(se.Size)) return false;
					return true;

				case ScriptEventType.CursorAtPosition:
					return this.Point.Equals(se.Point);

				case ScriptEventType.CursorInArea:
					if (!this.Point.Equals(se.Point)) return false;
					if (!this.Size.Equals(se.Size)) return false;
					return true;

				case ScriptEventType.Delay:
				case ScriptEventType.Duration:
					return this.Miliseconds == se.Miliseconds;

				// Any kind not listed makes the event unequal to every event, itself included.
				default:
					return false;
			}
		}

		/// <summary>
		/// Events that are equal under `Equals` must hash the same. Each branch therefore uses only
		/// fields that `Equals` compares for that kind, possibly fewer of them.
		/// </summary>
		public override int GetHashCode()
		{
			switch (this.Type)
			{
				case ScriptEventType.Or:
				case ScriptEventType.And:
					// XOR ignores order, so `And(a, b)` and `And(b, a)` share a hash even though
					// they are unequal. That is allowed, since only equal events must match.
					return Type.GetHashCode() ^ First.GetHashCode() ^ Second.GetHashCode();

				case ScriptEventType.Not:
					// Leaves out `Type` and negates the child's hash bitwise, so `Not(x)` hashes
					// to the complement of `x`'s hash.
					return ~First.GetHashCode();

				case ScriptEventType.Text:
				case ScriptEventType.TextOnScreen:
				case ScriptEventType.TextAtPosition:
				case ScriptEventType.TextInRegion:
				case ScriptEventType.TextOnCursorLine:
					// `Point` and `Size` are left out, so text events at different places collide
					// while staying consistent with `Equals`.
					return Type.GetHashCode() ^ Text.GetHashCode();

				case ScriptEventType.Regex:
					// `Regex` does not override `GetHashCode`, so this uses the instance's hash,
					// which matches the instance comparison in `Equals`.
					return Regex.GetHashCode();

				default:
					// Kinds with only a kind or a number hash by kind alone; for example,
					// `Delay(50)` and `Delay(100)` share a hash but are unequal.
					return Type.GetHashCode();
			}
		}

		#endregion


		/// <summary>
		/// Works like `ToString`, but recursion goes through `Debug`, so a nested prompt or timeout
		/// gets its special form. `indent` is printed as the prompt's value and `tabCount` as the
		/// timeout's value; every other leaf falls back to `ToString`.
		/// </summary>
		internal string Debug(string indent, int tabCount)
		{
			// prompt
			if (this.Equals(ScriptEvent.Prompt))
			{
				return StringUtil.Format("prompt: '{0}'", indent);
			}

			StringBuilder sb = new StringBuilder();

			switch (this.Type)
			{
				case (ScriptEventType.And):
					sb.Append("(");
					sb.Append(this.First.Debug(indent, tabCount));
					sb.Append(" & ");
					sb.Append(this.Second.Debug(indent, tabCount));
					sb.Append(")");
					break;

				case (ScriptEventType.Or):
					sb.Append("(");
					sb.Append(this.First.Debug(indent, tabCount));
					sb.Append(" | ");
					sb.Append(this.Second.Debug(indent, tabCount));
					sb.Append(")");
					break;

				case (ScriptEventType.Not):
					sb.Append("!");
					sb.Append(this.First.Debug(indent, tabCount));
					break;

				case (ScriptEventType.Timeout):
					sb.Append("timeout: ");
					sb.Append(tabCount);
					break;

				default:
					sb.Append(this.ToString());
					break;

			}

			return sb.ToString();
		}

		/// <summary>
		/// Checks for `Prompt` first so the composite prints as "prompt" instead of "(... &amp;
		/// delay: 50)". A bare prompt-type leaf has no case in the switch and formats as an empty
		/// string.
		/// </summary>
		public override string ToString()
		{
			//prompt
			if (this.Equals(ScriptEvent.Prompt))
			{
				return "prompt";
			}

			StringBuilder sb = new StringBuilder();

			switch (this.Type)
			{
				case (ScriptEventType.And):
					sb.Append("(");
					sb.Append(this.First.ToString());
					sb.Append(" & ");
					sb.Append(this.Second.ToString());
					sb.Append(")");
					break;

				case (ScriptEventType.Or):
					sb.Append("(");
					sb.Append(this.First.ToString());
					sb.Append(" | ");
					sb.Append(this.Second.ToString());
					sb.Append(")");
					break;

				case (ScriptEventType.Not):
					sb.Append("!");
					sb.Append(this.First.ToString());
					break;

				case (ScriptEventType.Timeout):
					sb.Append("timeout");
					break;

				case (ScriptEventType.Line):
					sb.Append("Line");
					break;

				case (ScriptEventType.Text):
					sb.Append("received text: '");
					sb.Append(this.Text);
					sb.Append("'");
					break;

				case (ScriptEventType.Regex):
					sb.Append("received regex: '");
					sb.Append(this.Regex);
					sb.Append("'");
					break;

				case (ScriptEventType.TextOnScreen):
					sb.Append("text on screen: '");
					sb.Append(this.Text);
					sb.Append("'");
					break;

				case (ScriptEventType.TextAtPosition):
					sb.Append("text at position: ");
					sb.Append(this.Point.ToString());
					sb.Append(" '");
					sb.Append(this.Text);
					sb.Append("'");
					break;

				case (ScriptEventType.TextInRegion):
					sb.Append("text in region: ");
					// `Point` and `Size` use their own text forms, so row 2, column 5, width 10,
					// height 3 prints as "{X=5,Y=2}x{Width=10, Height=3}".
					sb.Append(this.Point);
					sb.Append("x");
					sb.Append(this.Size);
					sb.Append(" '");
					sb.Append(this.Text);
					sb.Append("'");
					break;

				case (ScriptEventType.TextOnCursorLine):
					sb.Append("text on cursor line: '");
					sb.Append(this.Text);
					sb.Append("'");
					break;

				case (ScriptEventType.Char):
					sb.Append("char");
					break;

				case (ScriptEventType.Closed):
					sb.Append("closed");
					break;

				case (ScriptEventType.Delay):
					sb.Append("delay: ");
					sb.Append(this.Miliseconds);
					break;

				case (ScriptEventType.Duration):
					sb.Append("receive time: ");
					sb.Append(this.Miliseconds);
					break;
					
				case (ScriptEventType.AnyText):
					sb.Append("any text");
					break;

				case (ScriptEventType.CursorAtPosition):
					sb.Append("cursor at position: ");
					sb.Append(this.Point);
					break;

				case (ScriptEventType.CursorInArea):
					sb.Append("cursor in area: ");
					sb.Append(this.Point);
					sb.Append("x");
					sb.Append(this.Size);
					break;
							
				// Kinds not listed, including the bare prompt leaf, add nothing, so the result is
				// empty.
				default:
					break;

			}

			return sb.ToString();
		}
	}
}
