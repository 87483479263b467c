using System.Drawing;
using System.Text;

namespace Rebex.TerminalEmulation
{
	/// <summary>
	/// Records what was written to the screen since the last reset: the printed text (with the
	/// CR and LF that moved the cursor) and the cursor position after the last character. The
	/// script events are evaluated against it and against the screen it belongs to.
	/// </summary>
	internal sealed class MatchBuffer
	{
		private readonly StringBuilder text = new StringBuilder();
		private int lineStart;

		internal ScreenModel Screen { get; set; }

		public int Length => text.Length;

		public Point LastPosition { get; private set; }

		public override string ToString()
		{
			return text.ToString();
		}

		/// <summary>True once a line feed was written.</summary>
		public bool HasLineFeed { get; private set; }

		/// <summary>The text written after the last line feed.</summary>
		public string CurrentLine => text.ToString(lineStart, text.Length - lineStart);

		/// <summary>The text from a position to the end.</summary>
		public string Substring(int start)
		{
			return text.ToString(start, text.Length - start);
		}

		public void Reset()
		{
			text.Length = 0;
			lineStart = 0;
			HasLineFeed = false;
		}

		public void OnCharWritten(char ch, int column, int row)
		{
			text.Append(ch);
			if (ch == '\n')
			{
				lineStart = text.Length;
				HasLineFeed = true;
			}
			LastPosition = new Point(column, row);
		}

		public void OnScreenResized(Size size)
		{
			// Positions recorded for the old size no longer point at the same cells.
			LastPosition = Point.Empty;
		}
	}

	/// <summary>
	/// Something waiting for a match while received data is processed; checked after every character.
	/// </summary>
	internal abstract class TextWaiter
	{
		protected TextWaiter(MatchBuffer recorder)
		{
			Recorder = recorder;
		}

		public MatchBuffer Recorder { get; private set; }

		public abstract bool CheckMatch();
	}
}
