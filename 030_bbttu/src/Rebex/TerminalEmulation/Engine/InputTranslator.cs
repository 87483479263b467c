using System;
using System.Text;

namespace Rebex.TerminalEmulation
{
	/// <summary>Turns typed text and keys into what the terminal sends.</summary>
	internal interface IInputTranslator
	{
		TerminalOptions Options { get; set; }

		string TranslateText(string text);

		string TranslateKey(ConsoleKeyInfo key);
	}

	/// <summary>
	/// Keyboard encoding of a VT100/xterm terminal: control characters for Ctrl+letter, ESC
	/// prefixes for Alt, cursor keys in normal or application mode, editing and function keys.
	/// </summary>
	internal sealed class InputTranslator : IInputTranslator
	{
		private TerminalOptions options = new TerminalOptions();

		public TerminalOptions Options
		{
			get { return options; }
			set { options = value ?? new TerminalOptions(); }
		}

		/// <summary>Text is sent as typed, except that a line break becomes the new-line sequence of the options.</summary>
		public string TranslateText(string text)
		{
			if (text.IndexOf('\n') < 0)
			{
				return text;
			}
			StringBuilder sb = new StringBuilder(text.Length + 8);
			for (int i = 0; i < text.Length; i++)
			{
				char ch = text[i];
				if (ch == '\n' && (i == 0 || text[i - 1] != '\r'))
				{
					sb.Append(options.GetDefaultEolSequence());
				}
				else
				{
					sb.Append(ch);
				}
			}
			return sb.ToString();
		}

		public string TranslateKey(ConsoleKeyInfo key)
		{
			bool control = (key.Modifiers & ConsoleModifiers.Control) != 0;
			bool alt = (key.Modifiers & ConsoleModifiers.Alt) != 0;
			bool shift = (key.Modifiers & ConsoleModifiers.Shift) != 0;

			string mapped = options.GetKeyMapping(key.Key, key.Modifiers);
			if (mapped != null)
			{
				return mapped;
			}

			string sequence = TranslateSpecialKey(key.Key, control, shift);
			if (sequence == null)
			{
				char ch = key.KeyChar;
				if (ch == '\uFFFF' || ch == '\0')
				{
					ch = CharOfKey(key.Key, shift);
				}
				if (ch == '\0')
				{
					return string.Empty;
				}
				if (control)
				{
					ch = ControlChar(ch);
				}
				sequence = ch.ToString();
			}
			return alt ? "\u001b" + sequence : sequence;
		}

		private string TranslateSpecialKey(ConsoleKey key, bool control, bool shift)
		{
			bool application = options.CursorKeyMode == CursorKeyMode.Application;
			string cursorPrefix = application ? "\u001bO" : "\u001b[";
			switch (key)
			{
				case ConsoleKey.Enter:
					return options.GetDefaultEolSequence();
				case ConsoleKey.Backspace:
					return options.BackspaceSequence == BackspaceSequence.Del ? "\u007f" : "\b";
				case ConsoleKey.Tab:
					return shift ? "\u001b[Z" : "\t";
				case ConsoleKey.Escape:
					return "\u001b";
				case ConsoleKey.UpArrow:
					return cursorPrefix + "A";
				case ConsoleKey.DownArrow:
					return cursorPrefix + "B";
				case ConsoleKey.RightArrow:
					return cursorPrefix + "C";
				case ConsoleKey.LeftArrow:
					return cursorPrefix + "D";
				case ConsoleKey.Home:
					return "\u001b[1~";
				case ConsoleKey.Insert:
					return "\u001b[2~";
				case ConsoleKey.Delete:
					return "\u001b[3~";
				case ConsoleKey.End:
					return "\u001b[4~";
				case ConsoleKey.PageUp:
					return "\u001b[5~";
				case ConsoleKey.PageDown:
					return "\u001b[6~";
				case ConsoleKey.F1:
					return "\u001bOP";
				case ConsoleKey.F2:
					return "\u001bOQ";
				case ConsoleKey.F3:
					return "\u001bOR";
				case ConsoleKey.F4:
					return "\u001bOS";
				case ConsoleKey.F5:
					return "\u001b[15~";
				case ConsoleKey.F6:
					return "\u001b[17~";
				case ConsoleKey.F7:
					return "\u001b[18~";
				case ConsoleKey.F8:
					return "\u001b[19~";
				case ConsoleKey.F9:
					return "\u001b[20~";
				case ConsoleKey.F10:
					return "\u001b[21~";
				case ConsoleKey.F11:
					return "\u001b[23~";
				case ConsoleKey.F12:
					return "\u001b[24~";
				default:
					return null;
			}
		}

		/// <summary>The character a letter, digit or space key gives when no character was passed.</summary>
		private static char CharOfKey(ConsoleKey key, bool shift)
		{
			if (key >= ConsoleKey.A && key <= ConsoleKey.Z)
			{
				return (char)((shift ? 'A' : 'a') + (key - ConsoleKey.A));
			}
			if (key >= ConsoleKey.D0 && key <= ConsoleKey.D9)
			{
				return (char)('0' + (key - ConsoleKey.D0));
			}
			if (key == ConsoleKey.Spacebar)
			{
				return ' ';
			}
			return '\0';
		}

		/// <summary>Ctrl+@ and Ctrl+A..Ctrl+_ give codes 0..31; Ctrl+? gives DEL.</summary>
		private static char ControlChar(char ch)
		{
			char upper = char.ToUpperInvariant(ch);
			if (upper >= '@' && upper <= '_')
			{
				return (char)(upper - '@');
			}
			if (ch == ' ')
			{
				return '\0';
			}
			if (ch == '?')
			{
				return '\u007f';
			}
			return ch;
		}
	}
}
