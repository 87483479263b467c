using System;
using System.Collections.Generic;
using Rebex.TerminalEmulation;

namespace bbttu
{
	/// <summary>
	/// A screen buffer: the cells of the visible screen (row by row) and the lines scrolled off
	/// its top, newest first.
	/// </summary>
	internal abstract class xnvhd
	{
		/// <summary>Screen width in columns.</summary>
		public abstract int rpwkl { get; }

		/// <summary>Screen height in rows.</summary>
		public abstract int ivuvq { get; }

		/// <summary>Number of lines in the history.</summary>
		public abstract int tkluc { get; }

		/// <summary>The visible cells, row * columns + column.</summary>
		public abstract TerminalCell[] tliwl { get; }

		/// <summary>History line; 0 is the line just above the screen.</summary>
		public abstract TerminalCell[] amojp(int historyLine);

		/// <summary>Replaces a history line.</summary>
		public abstract void xkpcg(int historyLine, TerminalCell[] line);
	}

	/// <summary>Which parts <see cref="qzvqh.votvl"/> clears besides the screen.</summary>
	[Flags]
	internal enum zuyfp
	{
		None = 0,
		/// <summary>Clears the history as well.</summary>
		ieyfv = 1,
	}

	/// <summary>
	/// A screen buffer with a cursor, edited directly (not through received data); changes are
	/// shown when flushed.
	/// </summary>
	internal abstract class qzvqh : xnvhd
	{
		/// <summary>Cursor column.</summary>
		public abstract int qbqmh { get; }

		/// <summary>Cursor row.</summary>
		public abstract int rivar { get; }

		/// <summary>Moves the cursor.</summary>
		public abstract void olpkc(int column, int row);

		/// <summary>Clears the screen (and with zuyfp.ieyfv the history).</summary>
		public abstract void votvl(zuyfp what);

		/// <summary>Moves a block of cells, blanking what it leaves.</summary>
		public abstract void jtwtv(int sourceLeft, int sourceTop, int width, int height, int targetLeft, int targetTop);

		/// <summary>Shows pending changes of a read or an edit.</summary>
		public abstract void dseet();

		/// <summary>Shows pending changes of written text.</summary>
		public abstract void cxlph();
	}
}

namespace Rebex.TerminalEmulation
{
	using bbttu;
	using Rebex.TerminalEmulation.Interop;

	/// <summary>
	/// The terminal's screen buffer: cells, history (up to HistoryMaxLength lines) and cursor.
	/// An attached <see cref="IScreen"/> is told about every change when flushed.
	/// </summary>
	internal class TerminalConsole : qzvqh, IConsoleView
	{
		private readonly object syncRoot = new object();
		private readonly List<TerminalCell[]> history = new List<TerminalCell[]>();
		private TerminalCell[] cells;
		private int columns;
		private int rows;
		private int cursorColumn;
		private int cursorRow;
		private int historyMaxLength;
		private bool dirty;
		private IScreen adapter;

		public TerminalConsole(int columns, int rows)
		{
			Resize(columns, rows);
		}

		public int HistoryMaxLength
		{
			get { return historyMaxLength; }
			set
			{
				historyMaxLength = Math.Max(0, value);
				TrimHistory();
			}
		}

		public IScreen Adapter
		{
			get { return adapter; }
			set
			{
				adapter = value;
				dirty = true;
				Flush();
			}
		}

		private static TerminalCell BlankCell()
		{
			TerminalCell cell = default(TerminalCell);
			cell.Character = ' ';
			cell.ForeColor = 7;
			return cell;
		}

		/// <summary>Changes the size, keeping the top-left part of the screen.</summary>
		public void Resize(int newColumns, int newRows)
		{
			lock (syncRoot)
			{
				TerminalCell[] resized = new TerminalCell[newColumns * newRows];
				for (int i = 0; i < resized.Length; i++)
				{
					resized[i] = BlankCell();
				}
				if (cells != null)
				{
					for (int r = 0; r < Math.Min(rows, newRows); r++)
					{
						Array.Copy(cells, r * columns, resized, r * newColumns, Math.Min(columns, newColumns));
					}
				}
				cells = resized;
				columns = newColumns;
				rows = newRows;
				cursorColumn = Math.Min(cursorColumn, columns - 1);
				cursorRow = Math.Min(cursorRow, rows - 1);
				dirty = true;
			}
			EventHandler sizeChanged = SizeChanged;
			if (sizeChanged != null)
			{
				sizeChanged(this, EventArgs.Empty);
			}
		}

		public event EventHandler SizeChanged;

		public int Columns => columns;

		public int Rows => rows;

		public int CursorColumn
		{
			get { return cursorColumn; }
			set { cursorColumn = value; dirty = true; }
		}

		public int CursorRow
		{
			get { return cursorRow; }
			set { cursorRow = value; dirty = true; }
		}

		public int HistoryLength => history.Count;

		public TerminalCell GetCell(int column, int row)
		{
			return cells[row * columns + column];
		}

		public void SetCell(int column, int row, TerminalCell cell)
		{
			cells[row * columns + column] = cell;
			dirty = true;
		}

		public void ScrollUp(int top, int bottom)
		{
			lock (syncRoot)
			{
				if (top == 0 && historyMaxLength > 0)
				{
					TerminalCell[] line = new TerminalCell[columns];
					Array.Copy(cells, 0, line, 0, columns);
					history.Insert(0, line);
					TrimHistory();
				}
				Array.Copy(cells, (top + 1) * columns, cells, top * columns, (bottom - top) * columns);
				BlankRow(bottom);
				dirty = true;
			}
		}

		public void ScrollDown(int top, int bottom)
		{
			lock (syncRoot)
			{
				Array.Copy(cells, top * columns, cells, (top + 1) * columns, (bottom - top) * columns);
				BlankRow(top);
				dirty = true;
			}
		}

		private void BlankRow(int row)
		{
			for (int c = 0; c < columns; c++)
			{
				cells[row * columns + c] = BlankCell();
			}
		}

		private void TrimHistory()
		{
			if (history.Count > historyMaxLength)
			{
				history.RemoveRange(historyMaxLength, history.Count - historyMaxLength);
			}
		}

		/// <summary>Rewrites the attached screen from the buffer when something changed.</summary>
		public void Flush()
		{
			IScreen screen = adapter;
			if (!dirty || screen == null)
			{
				return;
			}
			dirty = false;
			char[] line = new char[columns];
			for (int r = 0; r < rows; r++)
			{
				int start = 0;
				for (int c = 0; c <= columns; c++)
				{
					// Runs of one colour pair are written together.
					if (c == columns || (c > start && (cells[r * columns + c].ForeColor != cells[r * columns + start].ForeColor || cells[r * columns + c].BackColor != cells[r * columns + start].BackColor)))
					{
						screen.SetColor(cells[r * columns + start].ForeColor, cells[r * columns + start].BackColor);
						screen.Write(start, r, new string(line, start, c - start));
						start = c;
					}
					if (c < columns)
					{
						char ch = cells[r * columns + c].Character;
						line[c] = ch == '\0' ? ' ' : ch;
					}
				}
			}
			screen.SetCursorPosition(cursorColumn, cursorRow, true);
		}

		public override int rpwkl => columns;

		public override int ivuvq => rows;

		public override int tkluc => history.Count;

		public override TerminalCell[] tliwl => cells;

		public override TerminalCell[] amojp(int historyLine)
		{
			return history[historyLine];
		}

		public override void xkpcg(int historyLine, TerminalCell[] line)
		{
			history[historyLine] = line;
		}

		public override int qbqmh => cursorColumn;

		public override int rivar => cursorRow;

		public override void olpkc(int column, int row)
		{
			CursorColumn = column;
			CursorRow = row;
		}

		public override void votvl(zuyfp what)
		{
			lock (syncRoot)
			{
				for (int r = 0; r < rows; r++)
				{
					BlankRow(r);
				}
				if ((what & zuyfp.ieyfv) != 0)
				{
					history.Clear();
				}
				dirty = true;
			}
		}

		public override void jtwtv(int sourceLeft, int sourceTop, int width, int height, int targetLeft, int targetTop)
		{
			lock (syncRoot)
			{
				TerminalCell[] block = new TerminalCell[width * height];
				for (int r = 0; r < height; r++)
				{
					Array.Copy(cells, (sourceTop + r) * columns + sourceLeft, block, r * width, width);
					for (int c = 0; c < width; c++)
					{
						cells[(sourceTop + r) * columns + sourceLeft + c] = BlankCell();
					}
				}
				for (int r = 0; r < height; r++)
				{
					Array.Copy(block, r * width, cells, (targetTop + r) * columns + targetLeft, width);
				}
				dirty = true;
			}
		}

		public override void dseet()
		{
			Flush();
		}

		public override void cxlph()
		{
			Flush();
		}
	}
}
