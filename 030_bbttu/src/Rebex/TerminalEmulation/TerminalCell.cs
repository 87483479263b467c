/*
 * Describes one character cell of a terminal screen: the character plus its colours and text
 * attributes, held in a mutable value type.
 */
using System;

namespace Rebex.TerminalEmulation
{
	[Serializable]
	public struct TerminalCell
	{
		private char character;

		private int foreColor;

		private int backColor;

		private ConsoleUnderline underline;

		private bool italic;

		private bool bold;

		private bool blink;

		private bool marked;

		/// <summary>
		/// Because TerminalCell is a struct, a cell read from an array or indexer is a copy, and
		/// setting its properties leaves the stored cell unchanged.
		/// </summary>
		public char Character
		{
			get
			{
				return this.character;
			}
			set
			{
				this.character = value;
			}
		}

		public int ForeColor
		{
			get
			{
				return this.foreColor;
			}
			set
			{
				this.foreColor = value;
			}
		}

		public int BackColor
		{
			get
			{
				return this.backColor;
			}
			set
			{
				this.backColor = value;
			}
		}

		public ConsoleUnderline Underline
		{
			get
			{
				return this.underline;
			}
			set
			{
				this.underline = value;
			}
		}

		public bool Italic
		{
			get
			{
				return this.italic;
			}
			set
			{
				this.italic = value;
			}
		}

		public bool Bold
		{
			get
			{
				return this.bold;
			}
			set
			{
				this.bold = value;
			}
		}

		public bool Blink
		{
			get
			{
				return this.blink;
			}
			set
			{
				this.blink = value;
			}
		}

		/// <summary>
		/// Internal flag kept beside the public attributes; only code in the same assembly can get
		/// or set it.
		/// </summary>
		internal bool Marked
		{
			get
			{
				return this.marked;
			}
			set
			{
				this.marked = value;
			}
		}

		/// <summary>
		/// Returns only the character, so a printed cell shows its glyph without any colour or
		/// attribute data.
		/// </summary>
		public override string ToString()
		{
			return this.character.ToString();
		}
	}
}
