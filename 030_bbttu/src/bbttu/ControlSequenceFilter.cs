/*
 * Decides, one character at a time, whether terminal output belongs to a control sequence, so
 * callers can drop it and keep only the visible text. Process sends each character to an
 * ANSI-style state machine, or to a separate one for Wyse60. The state field keeps its value
 * between calls, so a sequence split across two Strip calls is still recognized. On the ANSI path,
 * the characters after a CSI are collected in sequence, and the cursor properties read them until
 * the next character clears them.
 */
using System;
using System.Globalization;
using System.Text;
using Rebex.TerminalEmulation;

namespace bbttu
{
	internal class ControlSequenceFilter
	{
		/// <summary>
		/// InSequence treats any value above Normal as inside a sequence, so any new state must be
		/// numbered above Normal.
		/// </summary>
		private enum State
		{
			Normal,
			Escape,
			EscapeIntermediate,
			ControlSequence,
			OperatingSystemCommand,
			DeviceControlString = 6,
			StringEscape,
			WaitForChar = 10,
			WaitForAnyChar,
			SkipChars
		}

		private const char Nul = '\0';

		private const char Etx = '\x0003';

		private const char Eot = '\x0004';

		private const char Enq = '\x0005';

		private const char Ack = '\x0006';

		private const char Bel = '\a';

		private const char Bs = '\b';

		private const char Ht = '\t';

		private const char Lf = '\n';

		private const char Vt = '\v';

		private const char Ff = '\f';

		private const char Cr = '\r';

		private const char So = '\x000e';

		private const char Si = '\x000f';

		private const char Xon = '\x0011';

		private const char Xoff = '\x0013';

		private const char Can = '\x0018';

		private const char Sub = '\x001a';

		private const char Esc = '\x001b';

		private const char Del = '\x007f';

		private const char Csi = '\x009b';

		private const char CsiChar = '[';

		private const char Osc = '\x009d';

		private const char OscChar = ']';

		private const char Ss2 = '\x008e';

		private const char Ss2Char = 'N';

		private const char Ss3 = '\x008f';

		private const char Ss3Char = 'O';

		private const char Ind = '\x0084';

		private const char IndChar = 'D';

		private const char Nel = '\x0085';

		private const char NelChar = 'E';

		private const char Hts = '\x0088';

		private const char HtsChar = 'H';

		private const char Ri = '\x008d';

		private const char RiChar = 'M';

		private const char Dcs = '\x0090';

		private const char DcsChar = 'P';

		private const char St = '\x009c';

		private const char StChar = '\\';

		/// <summary>
		/// The two characters that end a Wyse ESC z wait: DEL or carriage return, whichever comes
		/// first.
		/// </summary>
		private static readonly char[] DeleteOrReturn = new char[]
		{
			'\x007f',
			'\r'
		};

		/// <summary>
		/// Checked on every Process call to choose the ANSI or Wyse decoder and the VT52 escape
		/// rules.
		/// </summary>
		private Rebex.TerminalEmulation.TerminalOptions options;

		/// <summary>
		/// Holds the parameter and final characters of the current CSI sequence, or a lone 'D'
		/// recorded for a backspace.
		/// </summary>
		private readonly StringBuilder sequence = new StringBuilder();

		/// <summary>
		/// Set by SGR parameter 11 or 12 and cleared by 10. While it is set, every character in
		/// Normal state except ESC passes through as text, including NUL and C1 codes.
		/// </summary>
		private bool displayControls;

		/// <summary>
		/// Delays clearing sequence until the next ANSI character. This keeps a finished sequence
		/// readable by the cursor properties right after Process returns for its final byte.
		/// </summary>
		private bool resetSequence;

		private ControlSequenceFilter.State state;

		/// <summary>
		/// The single character that ends a WaitForChar state; it is set just before entering that
		/// state.
		/// </summary>
		private char waitChar;

		private char[] waitChars;

		/// <summary>
		/// The number of following characters to swallow as operands of an escape command. Each one
		/// is consumed without being checked.
		/// </summary>
		private int skipCount;

		private readonly StringBuilder output = new StringBuilder();

		public ControlSequenceFilter(Rebex.TerminalEmulation.TerminalOptions options)
		{
			this.options = options;
		}

		/// <summary>
		/// True from an ESC or C1 introducer until that sequence ends, so a caller can tell that a
		/// buffer stopped in mid-sequence.
		/// </summary>
		public bool InSequence
		{
			get
			{
				return this.state > ControlSequenceFilter.State.Normal;
			}
		}

		public bool IsCursorUp
		{
			get
			{
				return this.sequence.Length > 0 && this.sequence[this.sequence.Length - 1] == 'A';
			}
		}

		/// <summary>
		/// Returns -1 unless the last recorded sequence ended in 'A'. Otherwise it parses the
		/// count: ESC [ 5 A gives 5 and ESC [ A gives 1.
		/// </summary>
		public int CursorUpCount
		{
			get
			{
				if (this.sequence.Length == 0 || this.sequence[this.sequence.Length - 1] != 'A')
				{
					return -1;
				}
				return this.GetCount();
			}
		}

		public bool IsCursorForward
		{
			get
			{
				return this.sequence.Length > 0 && this.sequence[this.sequence.Length - 1] == 'C';
			}
		}

		public int CursorForwardCount
		{
			get
			{
				if (this.sequence.Length == 0 || this.sequence[this.sequence.Length - 1] != 'C')
				{
					return -1;
				}
				return this.GetCount();
			}
		}

		public bool IsCursorBack
		{
			get
			{
				return this.sequence.Length > 0 && this.sequence[this.sequence.Length - 1] == 'D';
			}
		}

		public int CursorBackCount
		{
			get
			{
				if (this.sequence.Length == 0 || this.sequence[this.sequence.Length - 1] != 'D')
				{
					return -1;
				}
				return this.GetCount();
			}
		}

		private int GetCount()
		{
			// A lone final character, as from ESC [ C or a recorded backspace, means a count of 1.
			if (this.sequence.Length == 1)
			{
				return 1;
			}
			int start = 0;
			int length = this.sequence.Length - 1;
			// Drops one non-digit just before the final byte, such as an intermediate: for "5 C"
			// the parsed text becomes "5".
			if (this.sequence[length - 1] < '0' || this.sequence[length - 1] > '9')
			{
				length--;
			}
			// Drops a leading private marker: for "?12D", start becomes 1 and the parsed text is
			// "12".
			if (this.sequence[0] < '0' || this.sequence[0] > '9')
			{
				start = 1;
				length--;
			}
			try
			{
				int count = int.Parse(this.sequence.ToString(start, length), CultureInfo.InvariantCulture);
				// A zero count, as in "0C", is raised to 1.
				return (count < 1) ? 1 : count;
			}
			catch (FormatException)
			{
				// Text that is not a single number, such as "1;2" from a two-parameter sequence,
				// gives 1 instead of failing.
				return 1;
			}
		}

		/// <summary>
		/// Returns to Normal and drops the collected characters. It keeps displayControls,
		/// skipCount, waitChar and any pending resetSequence.
		/// </summary>
		public void Reset()
		{
			this.state = ControlSequenceFilter.State.Normal;
			this.sequence.Length = 0;
		}

		/// <summary>
		/// Returns true when c is part of a control sequence and should be hidden, and false when
		/// it is text to keep.
		/// </summary>
		public bool Process(char c)
		{
			if (this.options.TerminalType != TerminalType.Wyse60)
			{
				return this.ProcessAnsi(c);
			}
			return this.ProcessWyse(c);
		}

		private bool ProcessAnsi(char c)
		{
			if (this.resetSequence)
			{
				this.resetSequence = false;
				this.sequence.Length = 0;
			}
			// Operand characters counted by skipCount are swallowed before any other check, even
			// ESC or CAN.
			if (this.state == ControlSequenceFilter.State.SkipChars && this.skipCount > 0)
			{
				this.skipCount--;
				if (this.skipCount == 0)
				{
					this.state = ControlSequenceFilter.State.Normal;
				}
				return true;
			}
			// In display-controls mode, text and control characters in Normal state pass through,
			// and only ESC still starts a sequence.
			if (this.displayControls)
			{
				if (this.state == ControlSequenceFilter.State.Normal && c != '\x001b')
				{
					return false;
				}
			}
			if (c == '\0')
			{
				return true;
			}
			// CAN and SUB abort any sequence in progress and are hidden themselves.
			if (c == '\x0018' || c == '\x001a')
			{
				this.state = ControlSequenceFilter.State.Normal;
				this.sequence.Length = 0;
				return true;
			}
			if (c == '\x001b')
			{
				// An ESC inside an OSC or DCS string may begin the two-character ST terminator, so
				// it moves to StringEscape instead of starting a new escape.
				if (this.state == ControlSequenceFilter.State.DeviceControlString || this.state == ControlSequenceFilter.State.OperatingSystemCommand)
				{
					this.state = ControlSequenceFilter.State.StringEscape;
				}
				else
				{
					this.state = ControlSequenceFilter.State.Escape;
				}
				return true;
			}
			switch (this.state)
			{
			case ControlSequenceFilter.State.Normal:
				// ENQ, SO, SI and the C1 codes IND, NEL, RI, SS2 and SS3 are hidden with no
				// further effect. The single 8-bit CSI, OSC and DCS introducers enter their states
				// directly.
				switch (c)
				{
				case '\x0005':
				case '\x000e':
				case '\x000f':
				case '\x0084':
				case '\x0085':
				case '\x008d':
				case '\x008e':
				case '\x008f':
					return true;
				case '\x009b':
					this.state = ControlSequenceFilter.State.ControlSequence;
					return true;
				case '\x009d':
					this.state = ControlSequenceFilter.State.OperatingSystemCommand;
					return true;
				case '\x0090':
					this.state = ControlSequenceFilter.State.DeviceControlString;
					return true;
				// A backspace is recorded as a one-step cursor-back, so IsCursorBack and
				// CursorBackCount report it until the next character clears it.
				case '\b':
					this.sequence.Append('D');
					this.resetSequence = true;
					return true;
				default:
					return false;
				}
			case ControlSequenceFilter.State.Escape:
				return this.ProcessEscape(c);
			case ControlSequenceFilter.State.EscapeIntermediate:
				// The one character after an intermediate byte completes the escape, whatever it
				// is.
				this.state = ControlSequenceFilter.State.Normal;
				return true;
			case ControlSequenceFilter.State.ControlSequence:
				this.sequence.Append(c);
				// A final byte from @ to ~ ends the sequence. For SGR ('m') the parameters are
				// checked for the display-controls switches: ESC [ 0;11 m splits into "0" and "11"
				// and turns the mode on.
				if (c >= '@' && c < '\u007f')
				{
					if (c == 'm')
					{
						string[] parameters = this.sequence.ToString(0, this.sequence.Length - 1).Split(new char[]
						{
							';'
						});
						for (int i = 0; i < parameters.Length; i++)
						{
							if (parameters[i] == "10")
							{
								this.displayControls = false;
							}
							if (parameters[i] == "11" || parameters[i] == "12")
							{
								this.displayControls = true;
							}
						}
					}
					this.state = ControlSequenceFilter.State.Normal;
					this.resetSequence = true;
					return true;
				}
				// A control or non-ASCII character aborts the sequence and is returned as text.
				// The collected characters are cleared on the next call.
				if (c < ' ' || c >= '\u007f')
				{
					this.state = ControlSequenceFilter.State.Normal;
					this.resetSequence = true;
					return false;
				}
				return true;
			case ControlSequenceFilter.State.OperatingSystemCommand:
			case ControlSequenceFilter.State.DeviceControlString:
				// OSC and DCS bodies stay hidden until BEL or the 8-bit ST arrives; the 7-bit ESC
				// \ form is handled through StringEscape.
				if (c == '\a' || c == '\x009c')
				{
					this.state = ControlSequenceFilter.State.Normal;
				}
				return true;
			case ControlSequenceFilter.State.StringEscape:
				// A backslash after ESC completes the terminator. Any other character starts a new
				// escape sequence from that character.
				if (c == '\\')
				{
					this.state = ControlSequenceFilter.State.Normal;
					return true;
				}
				this.state = ControlSequenceFilter.State.Escape;
				return this.ProcessEscape(c);
			default:
				throw new TerminalException(TerminalExceptionStatus.ProcessingError, lvfcm.rrtbw("Invalid decoder state ({0}).", new object[]
				{
					500
				}));
			}
		}

		/// <summary>
		/// Handles the character after ESC. In VT52 mode, operand-taking commands set skipCount. In
		/// VT52-compatible mode, every escape ends after one character unless it is Y, b or c.
		/// Otherwise [, ] and P open CSI, OSC and DCS.
		/// </summary>
		private bool ProcessEscape(char c)
		{
			if (this.options.TerminalType == TerminalType.VT52)
			{
				// Characters not listed here fall through to the shared switch below, so in VT52
				// mode ESC [ still opens a control sequence.
				switch (c)
				{
				case '\x0003':
					this.waitChar = '\0';
					this.state = ControlSequenceFilter.State.WaitForChar;
					return true;
				case '\x0004':
				case '\b':
				case '*':
					this.skipCount = 1;
					this.state = ControlSequenceFilter.State.SkipChars;
					return true;
				case '=':
					this.skipCount = 2;
					this.state = ControlSequenceFilter.State.SkipChars;
					return true;
				}
			}
			else
			{
				if (this.options.IsVt52Compatible)
				{
					// Y takes two operand characters, and b and c take one each. Every other
					// escape ends at once, including [, so no CSI is parsed in this mode.
					switch (c)
					{
					case 'Y':
						this.skipCount = 2;
						this.state = ControlSequenceFilter.State.SkipChars;
						return true;
					case 'b':
					case 'c':
						this.skipCount = 1;
						this.state = ControlSequenceFilter.State.SkipChars;
						return true;
					default:
						this.state = ControlSequenceFilter.State.Normal;
						return true;
					}
				}
				// Space through slash are intermediate bytes, and one more character will finish
				// the escape.
				if (c >= ' ' && c <= '/')
				{
					this.state = ControlSequenceFilter.State.EscapeIntermediate;
					return true;
				}
			}
			switch (c)
			{
			case '[':
				this.state = ControlSequenceFilter.State.ControlSequence;
				return true;
			case ']':
				this.state = ControlSequenceFilter.State.OperatingSystemCommand;
				return true;
			case 'P':
				this.state = ControlSequenceFilter.State.DeviceControlString;
				return true;
			default:
				this.state = ControlSequenceFilter.State.Normal;
				return true;
			}
		}

		/// <summary>
		/// Wyse decoder: only ESC starts a sequence, and CAN, SUB and the 8-bit introducers have no
		/// special effect. The letter after ESC sets how many operands follow: a fixed count
		/// through SkipChars, or up to a terminator through WaitForChar or WaitForAnyChar.
		/// </summary>
		private bool ProcessWyse(char c)
		{
			if (c == '\0')
			{
				return true;
			}
			switch (this.state)
			{
			case ControlSequenceFilter.State.Normal:
				switch (c)
				{
				case '\x001b':
					this.state = ControlSequenceFilter.State.Escape;
					return true;
				case '\x0005':
				case '\x000e':
				case '\x000f':
				case '\x0084':
				case '\x0085':
				case '\x008d':
				case '\x008e':
				case '\x008f':
					return true;
				default:
					return false;
				}
			case ControlSequenceFilter.State.Escape:
				switch (c)
				{
				// A repeated ESC keeps the decoder in Escape state and is hidden.
				case '\x001b':
					return true;
				case '.':
				case 'G':
				case 'H':
				case '^':
				case '`':
				case 'c':
				case 'd':
				case 'e':
				case 'w':
				case 'x':
				case '~':
					// These commands take one operand; ESC =, ESC A and ESC Z below take two, so
					// the next two characters are hidden.
					this.skipCount = 1;
					this.state = ControlSequenceFilter.State.SkipChars;
					return true;
				case '=':
				case 'A':
				case 'Z':
					this.skipCount = 2;
					this.state = ControlSequenceFilter.State.SkipChars;
					return true;
				case '-':
				case 'C':
				case 'D':
					this.skipCount = 3;
					this.state = ControlSequenceFilter.State.SkipChars;
					return true;
				// After ESC a, each character is hidden while waiting for a 'C'; ESC F waits in
				// the same way for a carriage return.
				case 'a':
					this.waitChar = 'C';
					this.state = ControlSequenceFilter.State.WaitForChar;
					return true;
				case 'F':
					this.waitChar = '\r';
					this.state = ControlSequenceFilter.State.WaitForChar;
					return true;
				case 'z':
					this.waitChars = ControlSequenceFilter.DeleteOrReturn;
					this.state = ControlSequenceFilter.State.WaitForAnyChar;
					return true;
				default:
					this.state = this.StateAfterEscape(c);
					return true;
				}
			case ControlSequenceFilter.State.SkipChars:
				// Each operand decrements skipCount; when it reaches zero, StateAfterSkip chooses
				// the next state.
				this.skipCount--;
				if (this.skipCount == 0)
				{
					this.state = this.StateAfterSkip();
				}
				return true;
			case ControlSequenceFilter.State.WaitForChar:
				if (this.waitChar == c)
				{
					this.state = this.StateAfterWait(c);
				}
				return true;
			case ControlSequenceFilter.State.WaitForAnyChar:
				if (Array.IndexOf<char>(this.waitChars, c) >= 0)
				{
					this.state = this.StateAfterWait(c);
				}
				return true;
			default:
				throw new TerminalException(TerminalExceptionStatus.ProcessingError, lvfcm.rrtbw("Invalid decoder state ({0}).", new object[]
				{
					501
				}));
			}
		}

		private ControlSequenceFilter.State StateAfterSkip()
		{
			throw new NotSupportedException();
		}

		private ControlSequenceFilter.State StateAfterWait(char c)
		{
			throw new NotSupportedException();
		}

		private ControlSequenceFilter.State StateAfterEscape(char c)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Keeps each character for which Process returns false; "a", ESC [ 1 m, "b" becomes "ab".
		/// Filter state carries over between calls and output is cleared each time, so interleaving
		/// two streams on one instance would mix their sequence state.
		/// </summary>
		public string Strip(string text)
		{
			this.output.Length = 0;
			for (int i = 0; i < text.Length; i++)
			{
				if (!this.Process(text[i]))
				{
					this.output.Append(text[i]);
				}
			}
			return this.output.ToString();
		}

		/// <summary>
		/// Same as the string overload, but for a StringBuilder buffer. The buffer is read and not
		/// changed.
		/// </summary>
		public string Strip(StringBuilder text)
		{
			this.output.Length = 0;
			for (int i = 0; i < text.Length; i++)
			{
				if (!this.Process(text[i]))
				{
					this.output.Append(text[i]);
				}
			}
			return this.output.ToString();
		}

		/// <summary>
		/// Returns the index of the first character that Process treats as text, or text.Length if
		/// there is none. That character has already advanced the filter state, so filtering again
		/// from that index would process it twice.
		/// </summary>
		public int IndexOfText(StringBuilder text)
		{
			for (int i = 0; i < text.Length; i++)
			{
				if (!this.Process(text[i]))
				{
					return i;
				}
			}
			return text.Length;
		}
	}
}
