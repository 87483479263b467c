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

		internal ScreenModel Screen { get; set; }

		public int Length => text.Length;

		public Point LastPosition { get; private set; }

		public override string ToString()
		{
			return text.ToString();
		}

		public void Reset()
		{
			text.Length = 0;
		}

		public void OnCharWritten(char ch, int column, int row)
		{
			text.Append(ch);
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
