using System;
using System.Globalization;
using System.Text;

namespace Rebex.TerminalEmulation
{
	/// <summary>
	/// Turns received characters into screen operations.
	/// </summary>
	internal abstract class TerminalParser
	{
		public TerminalOptions Options { get; set; }

		/// <summary>Written first to a recording, before any received data.</summary>
		public virtual string RecordHeader => string.Empty;

		public abstract bool InEscapeSequence { get; }

		public abstract void Process(char ch);
	}

	/// <summary>
	/// A VT100/xterm-style parser: C0 controls, ESC sequences, CSI sequences (cursor movement,
	/// erasing, insert/delete, scrolling region, SGR colours, device status reports) and OSC
	/// strings, which are consumed without effect.
	/// </summary>
	internal class EscapeSequenceParser : TerminalParser
	{
		private enum State
		{
			Ground,
			Escape,
			Csi,
			Osc,
			Charset,
		}

		private readonly ScreenModel screen;
		private readonly IDataSender sender;
		private readonly StringBuilder parameters = new StringBuilder();
		private State state;
		private bool oscEscape;

		public EscapeSequenceParser(ScreenModel screen, IDataSender sender)
		{
			this.screen = screen;
			this.sender = sender;
		}

		public override bool InEscapeSequence => state != State.Ground;

		/// <summary>The screen size as the rows;columns of an xterm resize sequence.</summary>
		public string ScreenSizeText => screen.Rows.ToString(CultureInfo.InvariantCulture) + ";" + screen.Columns.ToString(CultureInfo.InvariantCulture);

		public override void Process(char ch)
		{
			switch (state)
			{
				case State.Ground:
					if (ch == '\u001b')
					{
						state = State.Escape;
					}
					else if (ch == '\u009b')
					{
						BeginCsi();
					}
					else if (ch == '\u000e' || ch == '\u000f' || ch == '\u007f')
					{
						// Shift out/in and DEL print nothing.
					}
					else if (ch == '\n' && Options != null && Options.ImplicitCarriageReturnInLinefeed)
					{
						screen.WriteChar('\r');
						screen.WriteChar('\n');
					}
					else
					{
						screen.WriteChar(ch);
					}
					break;
				case State.Escape:
					ProcessEscape(ch);
					break;
				case State.Csi:
					if (ch >= '@' && ch <= '~')
					{
						state = State.Ground;
						ExecuteCsi(ch, parameters.ToString());
					}
					else if (ch == '\u001b')
					{
						state = State.Escape;
					}
					else if (ch >= ' ')
					{
						parameters.Append(ch);
					}
					else
					{
						// Controls inside a sequence act at once, as on a real terminal.
						screen.WriteChar(ch);
					}
					break;
				case State.Osc:
					// Ended by BEL or by ST (ESC \).
					if (ch == '\a' || (oscEscape && ch == '\\'))
					{
						state = State.Ground;
					}
					oscEscape = ch == '\u001b';
					break;
				case State.Charset:
					state = State.Ground;
					break;
			}
		}

		private void BeginCsi()
		{
			parameters.Length = 0;
			state = State.Csi;
		}

		private void ProcessEscape(char ch)
		{
			state = State.Ground;
			switch (ch)
			{
				case '[':
					BeginCsi();
					break;
				case ']':
				case 'P':
				case '_':
				case '^':
					oscEscape = false;
					state = State.Osc;
					break;
				case '(':
				case ')':
				case '*':
				case '+':
				case '#':
					state = State.Charset;
					break;
				case '7':
					screen.SaveCursor();
					break;
				case '8':
					screen.RestoreCursor();
					break;
				case 'D':
					screen.LineFeed();
					break;
				case 'E':
					screen.WriteChar('\r');
					screen.LineFeed();
					break;
				case 'M':
					screen.ReverseLineFeed();
					break;
				case 'c':
					screen.ResetColors();
					screen.SetScrollRegion(0, screen.Rows - 1);
					screen.EraseInDisplay(2);
					break;
			}
		}

		private static int[] ParseParameters(string text, out bool privateMode)
		{
			privateMode = text.Length > 0 && (text[0] == '?' || text[0] == '>' || text[0] == '=');
			if (privateMode)
			{
				text = text.Substring(1);
			}
			if (text.Length == 0)
			{
				return new int[0];
			}
			string[] parts = text.Split(';');
			int[] values = new int[parts.Length];
			for (int i = 0; i < parts.Length; i++)
			{
				int value;
				values[i] = int.TryParse(parts[i], NumberStyles.None, CultureInfo.InvariantCulture, out value) ? value : 0;
			}
			return values;
		}

		private static int Arg(int[] args, int index, int defaultValue)
		{
			if (index >= args.Length || args[index] == 0)
			{
				return defaultValue;
			}
			return args[index];
		}

		private void ExecuteCsi(char final, string text)
		{
			bool privateMode;
			int[] args = ParseParameters(text, out privateMode);
			int column = screen.CursorColumn;
			int row = screen.CursorRow;
			switch (final)
			{
				case 'A':
					screen.MoveCursor(column, row - Arg(args, 0, 1));
					break;
				case 'B':
				case 'e':
					screen.MoveCursor(column, row + Arg(args, 0, 1));
					break;
				case 'C':
				case 'a':
					screen.MoveCursor(column + Arg(args, 0, 1), row);
					break;
				case 'D':
					screen.MoveCursor(column - Arg(args, 0, 1), row);
					break;
				case 'E':
					screen.MoveCursor(0, row + Arg(args, 0, 1));
					break;
				case 'F':
					screen.MoveCursor(0, row - Arg(args, 0, 1));
					break;
				case 'G':
				case '`':
					screen.MoveCursor(Arg(args, 0, 1) - 1, row);
					break;
				case 'd':
					screen.MoveCursor(column, Arg(args, 0, 1) - 1);
					break;
				case 'H':
				case 'f':
					screen.MoveCursor(Arg(args, 1, 1) - 1, Arg(args, 0, 1) - 1);
					break;
				case 'J':
					screen.EraseInDisplay(args.Length > 0 ? args[0] : 0);
					break;
				case 'K':
					screen.EraseInLine(args.Length > 0 ? args[0] : 0);
					break;
				case 'L':
					screen.InsertLines(Arg(args, 0, 1));
					break;
				case 'M':
					screen.DeleteLines(Arg(args, 0, 1));
					break;
				case 'P':
					screen.DeleteChars(Arg(args, 0, 1));
					break;
				case '@':
					screen.InsertChars(Arg(args, 0, 1));
					break;
				case 'X':
					screen.EraseCells(row, column, column + Arg(args, 0, 1) - 1);
					break;
				case 'S':
					screen.ScrollRegion(Arg(args, 0, 1));
					break;
				case 'T':
					screen.ScrollRegionDown(Arg(args, 0, 1));
					break;
				case 'r':
					if (!privateMode)
					{
						screen.SetScrollRegion(Arg(args, 0, 1) - 1, Arg(args, 1, screen.Rows) - 1);
					}
					break;
				case 's':
					screen.SaveCursor();
					break;
				case 'u':
					screen.RestoreCursor();
					break;
				case 'h':
				case 'l':
					if (privateMode && Array.IndexOf(args, 7) >= 0)
					{
						screen.AutoWrap = final == 'h';
					}
					break;
				case 'm':
					SelectGraphicRendition(args);
					break;
				case 'n':
					// Device status report: 5 = status, 6 = cursor position.
					if (Arg(args, 0, 0) == 5)
					{
						Reply("\u001b[0n");
					}
					else if (Arg(args, 0, 0) == 6)
					{
						Reply("\u001b[" + (row + 1).ToString(CultureInfo.InvariantCulture) + ";" + (column + 1).ToString(CultureInfo.InvariantCulture) + "R");
					}
					break;
				case 'c':
					// Primary device attributes: a VT100 with advanced video.
					if (!privateMode)
					{
						Reply("\u001b[?1;2c");
					}
					break;
			}
		}

		private void SelectGraphicRendition(int[] args)
		{
			int fore = screen.ForeColor;
			int back = screen.BackColor;
			bool bold = screen.Bold;
			if (args.Length == 0)
			{
				args = new int[1];
			}
			for (int i = 0; i < args.Length; i++)
			{
				int a = args[i];
				if (a == 0)
				{
					fore = 7;
					back = 0;
					bold = false;
				}
				else if (a == 1)
				{
					bold = true;
				}
				else if (a == 22)
				{
					bold = false;
				}
				else if (a >= 30 && a <= 37)
				{
					fore = a - 30;
				}
				else if (a == 39)
				{
					fore = 7;
				}
				else if (a >= 40 && a <= 47)
				{
					back = a - 40;
				}
				else if (a == 49)
				{
					back = 0;
				}
				else if (a >= 90 && a <= 97)
				{
					fore = a - 90 + 8;
				}
				else if (a >= 100 && a <= 107)
				{
					back = a - 100 + 8;
				}
				else if ((a == 38 || a == 48) && i + 2 < args.Length && args[i + 1] == 5)
				{
					// 256-colour index.
					if (a == 38) fore = args[i + 2];
					else back = args[i + 2];
					i += 2;
				}
				else if ((a == 38 || a == 48) && i + 4 < args.Length && args[i + 1] == 2)
				{
					// True colour is not kept; the components are skipped.
					i += 4;
				}
			}
			screen.SetColors(fore, back, bold);
		}

		private void Reply(string text)
		{
			if (sender != null)
			{
				sender.SendText(text);
			}
		}
	}

	/// <summary>
	/// Records written into a terminal recording beside the raw received data, as OSC strings a
	/// terminal playing the recording back ignores.
	/// </summary>
	internal static class RecordFormat
	{
		public const string SizePrefix = "\u001b[8;";

		public const string SizeSuffix = "t";

		public static string Delay(int milliseconds)
		{
			return TextFormatter.Format("\u001b]delay;{0}\a", milliseconds);
		}

		public static string ExitStatus(int exitStatus)
		{
			return TextFormatter.Format("\u001b]exit;{0}\a", exitStatus);
		}
	}

	internal static class TextFormatter
	{
		public static string Format(string format, params object[] args)
		{
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}
	}
}
