using System;

namespace Rebex.TerminalEmulation
{
	/// <summary>
	/// The cells, history and cursor a <see cref="ScreenModel"/> writes to.
	/// </summary>
	internal interface IConsoleView
	{
		int Columns { get; }
		int Rows { get; }
		int CursorColumn { get; set; }
		int CursorRow { get; set; }
		TerminalCell GetCell(int column, int row);
		void SetCell(int column, int row, TerminalCell cell);
		/// <summary>Scrolls rows top..bottom up by one; a line leaving row 0 goes to the history.</summary>
		void ScrollUp(int top, int bottom);
		/// <summary>Scrolls rows top..bottom down by one, blanking row top.</summary>
		void ScrollDown(int top, int bottom);
		/// <summary>Pushes pending changes to whatever shows the screen.</summary>
		void Flush();

		/// <summary>Raised after the screen size changed.</summary>
		event EventHandler SizeChanged;
	}

	/// <summary>
	/// Screen state driven by the parser: writes characters at the cursor, handles CR, LF, BS,
	/// TAB and BEL, wraps at the right margin and scrolls inside the scrolling region.
	/// </summary>
	internal class ScreenModel
	{
		private readonly IConsoleView console;
		private int scrollTop;
		private int scrollBottom;
		private int savedColumn;
		private int savedRow;
		private bool pendingWrap;
		private int sessionDepth;
		private int foreColor = 7;
		private int backColor;
		private bool bold;
		private bool cursorSuspended;
		private bool redrawSuspended;

		public ScreenModel(IConsoleView console)
		{
			this.console = console;
			scrollTop = 0;
			scrollBottom = -1;
			console.SizeChanged += (sender, e) => Resized();
		}

		/// <summary>The last row of the scrolling region; the bottom row unless a region was set that still fits.</summary>
		private int ScrollBottom => scrollBottom < 0 || scrollBottom >= Rows ? Rows - 1 : scrollBottom;

		public int Columns => console.Columns;

		public int Rows => console.Rows;

		public int CursorColumn => console.CursorColumn;

		public int CursorRow => console.CursorRow;

		public bool AutoWrap { get; set; } = true;

		public string[] GetText(int column, int row, int width, int height)
		{
			string[] lines = new string[height];
			char[] line = new char[width];
			for (int r = 0; r < height; r++)
			{
				for (int c = 0; c < width; c++)
				{
					char ch = console.GetCell(column + c, row + r).Character;
					line[c] = ch == '\0' ? ' ' : ch;
				}
				lines[r] = new string(line);
			}
			return lines;
		}

		public virtual void WriteChar(char ch)
		{
			switch (ch)
			{
				case '\r':
					pendingWrap = false;
					console.CursorColumn = 0;
					return;
				case '\n':
				case '\v':
				case '\f':
					LineFeed();
					return;
				case '\b':
					pendingWrap = false;
					if (console.CursorColumn > 0)
					{
						console.CursorColumn--;
					}
					return;
				case '\t':
					console.CursorColumn = Math.Min(Columns - 1, (console.CursorColumn / 8 + 1) * 8);
					return;
				case '\a':
				case '\0':
					return;
			}
			if (pendingWrap)
			{
				pendingWrap = false;
				console.CursorColumn = 0;
				LineFeed();
			}
			TerminalCell cell = default(TerminalCell);
			cell.Character = ch;
			cell.ForeColor = foreColor;
			cell.BackColor = backColor;
			cell.Bold = bold;
			console.SetCell(console.CursorColumn, console.CursorRow, cell);
			if (console.CursorColumn < Columns - 1)
			{
				console.CursorColumn++;
			}
			else if (AutoWrap)
			{
				pendingWrap = true;
			}
		}

		public void LineFeed()
		{
			pendingWrap = false;
			if (console.CursorRow == ScrollBottom)
			{
				console.ScrollUp(scrollTop, ScrollBottom);
			}
			else if (console.CursorRow < Rows - 1)
			{
				console.CursorRow++;
			}
		}

		public void ReverseLineFeed()
		{
			pendingWrap = false;
			if (console.CursorRow == scrollTop)
			{
				console.ScrollDown(scrollTop, ScrollBottom);
			}
			else if (console.CursorRow > 0)
			{
				console.CursorRow--;
			}
		}

		public void MoveCursor(int column, int row)
		{
			pendingWrap = false;
			console.CursorColumn = Math.Max(0, Math.Min(Columns - 1, column));
			console.CursorRow = Math.Max(0, Math.Min(Rows - 1, row));
		}

		public void SaveCursor()
		{
			savedColumn = console.CursorColumn;
			savedRow = console.CursorRow;
		}

		public void RestoreCursor()
		{
			MoveCursor(savedColumn, savedRow);
		}

		public void SetScrollRegion(int top, int bottom)
		{
			if (top < 0 || bottom >= Rows || top >= bottom)
			{
				top = 0;
				bottom = Rows - 1;
			}
			scrollTop = top;
			scrollBottom = bottom;
			MoveCursor(0, 0);
		}

		public void SetColors(int fore, int back, bool isBold)
		{
			foreColor = fore;
			backColor = back;
			bold = isBold;
		}

		public void ResetColors()
		{
			SetColors(7, 0, false);
		}

		public int ForeColor => foreColor;

		public int BackColor => backColor;

		public bool Bold => bold;

		/// <summary>Blanks columns from..to (inclusive) of a row.</summary>
		public void EraseCells(int row, int from, int to)
		{
			TerminalCell blank = default(TerminalCell);
			blank.Character = ' ';
			blank.ForeColor = 7;
			blank.BackColor = backColor;
			for (int c = Math.Max(0, from); c <= Math.Min(Columns - 1, to); c++)
			{
				console.SetCell(c, row, blank);
			}
		}

		/// <summary>0: cursor to end, 1: start to cursor, 2: whole screen.</summary>
		public void EraseInDisplay(int mode)
		{
			int row = console.CursorRow;
			int column = console.CursorColumn;
			if (mode == 0)
			{
				EraseCells(row, column, Columns - 1);
				for (int r = row + 1; r < Rows; r++) EraseCells(r, 0, Columns - 1);
			}
			else if (mode == 1)
			{
				for (int r = 0; r < row; r++) EraseCells(r, 0, Columns - 1);
				EraseCells(row, 0, column);
			}
			else
			{
				for (int r = 0; r < Rows; r++) EraseCells(r, 0, Columns - 1);
			}
		}

		/// <summary>0: cursor to end of line, 1: start of line to cursor, 2: whole line.</summary>
		public void EraseInLine(int mode)
		{
			int row = console.CursorRow;
			int column = console.CursorColumn;
			if (mode == 0) EraseCells(row, column, Columns - 1);
			else if (mode == 1) EraseCells(row, 0, column);
			else EraseCells(row, 0, Columns - 1);
		}

		public void InsertLines(int count)
		{
			int row = console.CursorRow;
			if (row < scrollTop || row > ScrollBottom) return;
			for (int i = 0; i < count; i++) console.ScrollDown(row, ScrollBottom);
		}

		public void DeleteLines(int count)
		{
			int row = console.CursorRow;
			if (row < scrollTop || row > ScrollBottom) return;
			for (int i = 0; i < count; i++) console.ScrollUp(row, ScrollBottom);
		}

		public void ScrollRegion(int count)
		{
			for (int i = 0; i < count; i++) console.ScrollUp(scrollTop, ScrollBottom);
		}

		public void ScrollRegionDown(int count)
		{
			for (int i = 0; i < count; i++) console.ScrollDown(scrollTop, ScrollBottom);
		}

		/// <summary>Deletes characters at the cursor, pulling the rest of the line left.</summary>
		public void DeleteChars(int count)
		{
			int row = console.CursorRow;
			for (int c = console.CursorColumn; c < Columns; c++)
			{
				TerminalCell cell = c + count < Columns ? console.GetCell(c + count, row) : Blank();
				console.SetCell(c, row, cell);
			}
		}

		/// <summary>Inserts blanks at the cursor, pushing the rest of the line right.</summary>
		public void InsertChars(int count)
		{
			int row = console.CursorRow;
			for (int c = Columns - 1; c >= console.CursorColumn; c--)
			{
				TerminalCell cell = c - count >= console.CursorColumn ? console.GetCell(c - count, row) : Blank();
				console.SetCell(c, row, cell);
			}
		}

		private TerminalCell Blank()
		{
			TerminalCell blank = default(TerminalCell);
			blank.Character = ' ';
			blank.ForeColor = 7;
			blank.BackColor = backColor;
			return blank;
		}

		private void Resized()
		{
			scrollTop = 0;
			scrollBottom = -1;
			MoveCursor(console.CursorColumn, console.CursorRow);
			OnSizeChanged();
		}

		protected virtual void OnCharacterProcessed()
		{
		}

		protected virtual void OnSizeChanged()
		{
		}

		public void CharacterProcessed()
		{
			OnCharacterProcessed();
		}

		public void SuspendCursor()
		{
			cursorSuspended = true;
		}

		public void SuspendRedraw()
		{
			redrawSuspended = true;
		}

		public void ResumeRedraw()
		{
			redrawSuspended = false;
		}

		/// <summary>A match stops processing early: show what was written up to it.</summary>
		public void FlushAfterMatch()
		{
			redrawSuspended = false;
			console.Flush();
		}

		public void CommitChanges()
		{
			if (!redrawSuspended)
			{
				console.Flush();
			}
		}

		public void UpdateView()
		{
			cursorSuspended = false;
			redrawSuspended = false;
		}

		public void EndProcessing()
		{
			console.Flush();
		}

		public void BeginSession()
		{
			sessionDepth++;
		}

		public void EndSession()
		{
			sessionDepth--;
		}
	}
}
