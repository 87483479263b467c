/*
 * Keeps an in-memory character-cell model of a terminal: two cell buffers (the shown one and a
 * swapped-out one), a scrollback history, the cursor, tab stops, a scroll region, current colors
 * and attributes, and a text selection. It paints that model cell by cell onto a udpgn canvas
 * through font metrics and brushes. Text written through epowl updates cells and moves the cursor,
 * and wraps or scrolls through LineFeed and ScrollUp, which can push lines into history. Changed
 * spans are then redrawn by UpdateLine, which mirrors them to an optional IScreen and repaints
 * them with rqzox. Buffer rows 0 and up are the shown buffer, negative rows are history (row -1 is
 * history[0], the newest line), and a buffer row is drawn at canvas row plus viewOffset when the
 * view is scrolled back. Most entry points lock syncRoot, and window.mmkho is called after that
 * lock is released when history or the view offset changed; the content can also be saved as plain
 * text, ANSI sequences or HTML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security;
using System.Text;
using Rebex.TerminalEmulation;
using Rebex.TerminalEmulation.Interop;

namespace bbttu
{
	/// <summary>
	/// Implements internal terminal with .NET graphics stuff.
	/// </summary>
	internal class LegacyTerminalScreen : xnvhd, qdjnk
	{
		/// <summary>
		/// Code tests "selectionMode &lt; 0" to mean no selection, so this negative value and any
		/// other negative mode count as none.
		/// </summary>
		private const TextSelectionMode NoSelection = (TextSelectionMode)(-1);
		/// <summary>
		/// In linear mode the middle rows of a selection span the full width and only the first and
		/// last rows are cut at the endpoint columns; in Block mode every row uses the same column
		/// range.
		/// </summary>
		private const TextSelectionMode LinearSelection = 0;
		/// <summary>
		/// Mask of uauru flag bits tested in rqzox: a blank cell with none of these bits set is
		/// painted as a plain background run instead of a drawn glyph.
		/// </summary>
		private const uauru DecorationFlags = (uauru)12;
		/// <summary>
		/// Capture formats numbered from this value up to LastImageFormat, inclusive, are rejected
		/// by qjdji with NotSupportedException.
		/// </summary>
		private const int FirstImageFormat = 20;
		private const int LastImageFormat = 24;

		private udpgn canvas = null;
		// is the canvas unable to output stuff?
		private bool canvasSuspended;

		// current size of the canvas
		private int pixelWidth;
		/// <summary>
		/// Always the column and row counts times the cell size; it is recomputed on resize and
		/// font change, and rqzox stops painting rows that start at or below pixelHeight.
		/// </summary>
		private int pixelHeight;
		/// <summary>
		/// The same object typed as xnvhd, used to call explicitly implemented interface members
		/// such as jtwtv, ysnor and epowl from inside the class.
		/// </summary>
		private readonly xnvhd self;
		private IScreen screen;
		private ivtwd window;
		private TerminalOptions options;
		// terminal width and height
		private int columns;
		private int rows;
		/// <summary>
		/// scrollTop is the first row of the scroll region (inclusive) and scrollBottom is one past
		/// its last row; fazzx reports scrollBottom - 1. ResizeBuffers resets them to the whole
		/// screen.
		/// </summary>
		private int scrollTop;
		private int scrollBottom;
		/// <summary>
		/// Number of history lines the view is scrolled back, kept within 0..history.Count by
		/// SetViewOffset; buffer row r is painted at canvas row r + viewOffset.
		/// </summary>
		private int viewOffset;

		// the main buffer and the alternate screen buffer
		private TerminalCell[] cells;
		/// <summary>
		/// The buffer not being shown; leivc swaps it with cells, and ResizeBuffers resizes both
		/// arrays the same way.
		/// </summary>
		private TerminalCell[] alternateCells;
		private wludh activeBuffer;
		/// <summary>
		/// history[0] is the newest line (buffer row -1); lines are usually trimmed of trailing
		/// blanks by GetTrimmedLine, so they can be shorter than columns or empty.
		/// </summary>
		private readonly List<TerminalCell[]> history;
		/// <summary>
		/// Maximum number of history lines; 0 or less makes AddToHistory and AddRangeToHistory do
		/// nothing.
		/// </summary>
		private int historySize;
		/// <summary>
		/// One row of default blank cells at the current width; ResizeBuffers uses it to pad rows,
		/// and rqzox uses its first cell for columns past the end of a short history line.
		/// </summary>
		private TerminalCell[] blankLine;
		// cursor state
		private Point cursor;
		private bool cursorVisible;
		/// <summary>
		/// Set by hhqzq when it hides the cursor.
		/// </summary>
		private Point savedCursor;
		private bool cursorSuspended;
		/// <summary>
		/// While set, ScrollUp increases viewOffset instead of moving the canvas, so the painted
		/// lines stay where they are; kfxlw only sets it when the view is at the live position.
		/// </summary>
		private bool viewFrozen;
		private axlmo trackingMode;
		private TextSelectionMode selectionMode;
		private Point selectionStart;
		private Point selectionEnd;
		private bool disposed;
		/// <summary>
		/// Ascending list of tab columns; every insertion keeps it sorted because GetNextTabStop,
		/// UpdateTabStops and gslye rely on BinarySearch.
		/// </summary>
		private List<int> tabStops;
		private int foreColor;
		private int backColor;
		/// <summary>
		/// Cached result of ruvbo; null means it is recomputed on the next read.
		/// </summary>
		private Color? backgroundColor;
		private oowhm backgroundBrush;
		/// <summary>
		/// Snapshots of options.clgwb and palette.aihjf taken by ResetColors; rqzox compares them
		/// with the current values and resets the brushes when either changed.
		/// </summary>
		private int optionsVersion;
		private int paletteVersion;
		private ConsoleUnderline underline;
		private aovqo intensity;
		private imccs blink;
		private bool italic;
		private mmwcj font;
		private int charWidth;
		private int charHeight;
		private readonly object syncRoot = new object();
		/// <summary>
		/// Shared scratch array for AddBlockDifference and ClearUncovered; both fill all four
		/// entries before reading any of them.
		/// </summary>
		private Rectangle[] clipRects = new Rectangle[4];
		private TerminalPalette palette = TerminalPalette.Ansi;

		// brush storage
		private oowhm[] brushCache = new oowhm[16];

		/// <summary>
		/// Nulling each slot after disposing it makes GetBrush create a fresh brush from the
		/// current palette on the next request.
		/// </summary>
		private void DisposeBrushes()
		{
			// dispose all created brushes
			for (int i = 0; i < brushCache.Length; i++)
			{
				if (brushCache[i] != null)
				{
					brushCache[i].Dispose();
					brushCache[i] = null;
				}
			}
		}

		/// <summary>
		/// Disposes drawing resources under the lock; the cached brushes and the canvas are
		/// released only on the first call, and setting disposed makes rqzox, ScrollCanvas and
		/// FillBackground return without drawing.
		/// </summary>
		public void yrcag()
		{
			lock (syncRoot)
			{
				if (backgroundBrush != null)
				{
					backgroundBrush.Dispose();
				}

				// if already disposed, just leave...
				if (disposed)
				{
					return;
				}

				// cleanup resources
				DisposeBrushes();
				canvas.Dispose();

				// leave
				disposed = true;
			}
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Resetting colors here takes the version snapshot from the new options, so rqzox does not
		/// reset them again on its next paint.
		/// </summary>
		public void snnul(TerminalOptions value)
		{
			lock (syncRoot)
			{
				options = value;
				ResetColors();
			}
		}

		/// <summary>
		/// Exposes the lock object so callers can hold the same lock across several calls.
		/// </summary>
		public object etkuw => syncRoot;

		internal bool bxeiy
		{
			get => cursorSuspended;
			set => cursorSuspended = value;
		}

		public int msjxe => charWidth;
		public int ubwhd => charHeight;
		public int jnibe => pixelWidth;
		public int weopr => pixelHeight;

		public IScreen zsyhy
		{
			get => screen;
			set => screen = value;
		}

		public ivtwd snwaa
		{
			get => window;
			set => window = value;
		}

		wludh qdjnk.nyqiz => activeBuffer;

		/// <summary>
		/// Hides the soft cursor: repaints its cell without it, marks it suspended and records its
		/// position; it does nothing if the cursor is already suspended or not visible.
		/// </summary>
		void xnvhd.hhqzq()
		{
			lock (syncRoot)
			{
				if (cursorSuspended)
				{
					return;
				}
				if (!cursorVisible)
				{
					return;
				}
				EraseCursor();
				cursorSuspended = true;
				savedCursor = cursor;
			}
		}

		/// <summary>
		/// Ends the suspension started by hhqzq and repaints the cursor at its current position
		/// when it is visible.
		/// </summary>
		void xnvhd.irxnh()
		{
			lock (syncRoot)
			{
				if (!cursorSuspended)
				{
					return;
				}
				cursorSuspended = false;
				if (cursorVisible)
				{
					yoyco();
				}
			}
		}

		/// <summary>
		/// Freezing is only allowed at the live view (viewOffset 0); after that, scrolling moves
		/// viewOffset instead of the painted lines.
		/// </summary>
		void xnvhd.kfxlw()
		{
			lock (syncRoot)
			{
				if (viewFrozen || viewOffset != 0)
				{
					return;
				}
				viewFrozen = true;
			}
		}

		/// <summary>
		/// Unfreezing jumps back to the live view; the window is notified after the lock is
		/// released.
		/// </summary>
		void xnvhd.fdcik()
		{
			lock (syncRoot)
			{
				if (!viewFrozen)
				{
					return;
				}
				viewFrozen = false;
				SetViewOffset(0);
			}
			window.mmkho();
		}

		/// <summary>
		/// Prepares the canvas.
		/// </summary>
		/// <param name = "canvas">The canvas.</param>
		public void wjoqy(udpgn canvas)
		{
			this.canvas = canvas;
			this.canvas.gwhug(pixelWidth, pixelHeight);
			canvasSuspended = this.canvas.wygog;
		}

		/// <summary>
		/// Creates a terminal.
		/// </summary>
		public LegacyTerminalScreen(udpgn canvas, IScreen screen, ivtwd window, int width, int height, mmwcj font)
		{
			cpvbk.ztoka();
			// Without a font each cell counts as one pixel, so the pixel size equals the column
			// and row counts.
			this.font = font;
			if (font != null)
			{
				charWidth = font.Width;
				charHeight = font.Height;
			}
			else
			{
				charWidth = 1;
				charHeight = 1;
			}
			this.canvas = canvas;
			pixelWidth = width * charWidth;
			pixelHeight = height * charHeight;
			this.canvas.gwhug(pixelWidth, pixelHeight);
			canvasSuspended = this.canvas.wygog;

			this.screen = screen;
			self = this;
			this.window = window;

			cursor = new Point(0, 0);
			foreColor = 7;
			ResetColors();

			// no text selection
			selectionMode = NoSelection;
			tabStops = new List<int>();
			// Empty arrays leave columns and rows at 0, so ResizeBuffers copies nothing and fills
			// both new buffers with blank lines; it runs before history exists and while
			// historySize is still 0, so its history branches are skipped.
			cells = new TerminalCell[0];
			alternateCells = new TerminalCell[0];

			// set terminal area
			ResizeBuffers(width, height);

			history = new List<TerminalCell[]>();
			cursorVisible = true;
			historySize = 256;

			// clear the terminal with the default color
			ClearCells(0, 0, columns, rows);
			if (this.screen != null)
			{
				this.screen.Resize(width, height);
			}
		}

		/// <summary>
		/// Creates an array of cells filled with blank space with default colors.
		/// </summary>
		private static TerminalCell[] CreateBlankLine(int length)
		{
			// create a blank cell
			var cell = new TerminalCell();
			cell.Character = ' ';
			cell.BackColor = 0;
			cell.ForeColor = 7;
			cell.Italic = false;
			cell.Underline = ConsoleUnderline.None;
			cell.Bold = false;
			cell.Blink = false;

			// fill with blanks
			var line = new TerminalCell[length];
			for (var i = 0; i < length; i++)
			{
				line[i] = cell;
			}
			return line;
		}

		void qdjnk.ihkvt(ActionRequestEventArgs args)
		{
			window.xkzkv(args);
		}

		public event EventHandler zchux;

		public event EventHandler fnggk;

		public mmwcj shngq => font;

		/// <summary>
		/// Column and row counts stay the same; only the cell size and pixel size change, e.g. 80
		/// columns with a 9-pixel-wide font give a pixelWidth of 720.
		/// </summary>
		public void saxnu(mmwcj font)
		{
			var width = columns * (font != null ? font.Width : 1);
			var height = rows * (font != null ? font.Height : 1);
			lock (syncRoot)
			{
				this.font = font;
				if (font != null)
				{
					charWidth = this.font.Width;
					charHeight = this.font.Height;
				}
				else
				{
					charWidth = 1;
					charHeight = 1;
				}
				pixelWidth = width;
				pixelHeight = height;
				canvas.gwhug(pixelWidth, pixelHeight);
			}
		}

		/// <summary>
		/// Resizes the terminal: raises zchux, then under the lock clears the selection, resizes
		/// the buffers, the canvas and the IScreen, then notifies the window if lines moved into
		/// history, and raises fnggk last. Both handlers are copied into locals before the first
		/// one is raised.
		/// </summary>
		public void exblt(int width, int height)
		{
			var resizing = zchux;
			var resized = fnggk;
			if (resizing != null)
			{
				resizing(this, EventArgs.Empty);
			}
			bool historyChanged;
			lock (syncRoot)
			{
				ClearSelection();
				historyChanged = ResizeBuffers(width, height);
				pixelWidth = width * charWidth;
				pixelHeight = height * charHeight;
				canvas.gwhug(pixelWidth, pixelHeight);
				if (screen != null)
				{
					screen.Resize(width, height);
				}
			}
			if (historyChanged)
			{
				window.mmkho();
			}
			if (resized != null)
			{
				resized(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Rebuilds both buffers at the new size and returns true if history changed. When rows
		/// shrink, the top rows that would push the last non-blank row off the screen go to
		/// history; e.g. 24 rows shrinking to 20 with content on row 22 gives skippedRows 3, so
		/// rows 0 to 2 go to history and rows 3 to 22 become rows 0 to 19.
		/// </summary>
		private bool ResizeBuffers(int width, int height)
		{
			if (columns == width && rows == height)
			{
				return false;
			}

			scrollTop = 0;
			scrollBottom = height;

			// resize both buffers
			var newCells = new TerminalCell[width * height];
			var newAlternateCells = new TerminalCell[width * height];
			blankLine = CreateBlankLine(width);

			// determine how much to copy
			var copyColumns = Math.Min(width, columns);
			var copyRows = Math.Min(height, rows);
			var lastRow = 0;

			// start from the end of the buffer and stop at the
			// first position that is not blank
			for (var i = cells.Length - 1; i >= 0; i--)
			{
				if (cells[i].Character == ' ' && cells[i].BackColor == 0)
				{
					continue;
				}
				lastRow = i / columns;
				break;
			}

			var historyChanged = false;

			// first, move rows from the primary buffer that will not fit in the resized primary buffer to the history
			var skippedRows = Math.Max(lastRow - copyRows + 1, 0);
			// skippedRows can only be positive when rows shrink, since lastRow is at most rows -
			// 1; with history disabled the skipped rows are dropped.
			if (copyRows < rows && historySize > 0)
			{
				for (var row = 0; row < skippedRows; row++)
				{
					AddToHistory(GetTrimmedLine(row));
					historyChanged = true;
				}
			}

			// copy existing content as best we can
			var offset = 0;
			// The swapped-out buffer is copied with the same row offset, so both buffers keep
			// their rows aligned.
			for (var row = skippedRows; row < skippedRows + copyRows; row++)
			{
				Array.Copy(cells, row * columns, newCells, offset, copyColumns);
				Array.Copy(alternateCells, row * columns, newAlternateCells, offset, copyColumns);
				if (width > copyColumns)
				{
					// copy new blank cells if any
					Array.Copy(blankLine, 0, newCells, offset + copyColumns, width - copyColumns);
					Array.Copy(blankLine, 0, newAlternateCells, offset + copyColumns, width - copyColumns);
				}
				offset += width;
			}

			// New rows at the bottom are blank; when the active buffer is wludh.dtzwp, one empty
			// history line is also added for each new row.
			if (height > copyRows)
			{
				for (var row = copyRows; row < height; row++)
				{
					// fill the rest of the lines with blank text
					Array.Copy(blankLine, 0, newCells, offset, width);
					Array.Copy(blankLine, 0, newAlternateCells, offset, width);
					offset += width;
					if (activeBuffer != wludh.dtzwp || historySize <= 0)
					{
						continue;
					}
					AddToHistory(new TerminalCell[0]);
					historyChanged = true;
				}
			}

			// update tabbing list
			UpdateTabStops(width);

			// just in case cursor ended outside the screen
			cursor.X = Math.Min(cursor.X, width - 1);
			cursor.Y = Math.Min(cursor.Y, height - 1);

			// update terminal state
			cells = newCells;
			alternateCells = newAlternateCells;
			columns = width;
			rows = height;
			return historyChanged;
		}

		/// <summary>
		/// New lines go in at index 0, so the oldest lines sit at the end and are the ones trimmed;
		/// e.g. with historySize 256, a 257th line removes the last entry.
		/// </summary>
		private void AddToHistory(TerminalCell[] line)
		{
			// add the line to the history and don't overflow the maximum amount of lines
			if (historySize <= 0)
			{
				return;
			}
			history.Insert(0, line);
			if (history.Count >= historySize)
			{
				history.RemoveRange(historySize, history.Count - historySize);
			}
		}

		/// <summary>
		/// Lines are inserted in the order given, so lines[0] becomes history[0]; callers must
		/// order them newest first.
		/// </summary>
		private void AddRangeToHistory(IEnumerable<TerminalCell[]> lines)
		{
			// add the lines to the history and don't overflow the maximum amount of lines
			if (historySize <= 0)
			{
				return;
			}
			history.InsertRange(0, lines);
			if (history.Count >= historySize)
			{
				history.RemoveRange(historySize, history.Count - historySize);
			}
		}

		/// <summary>
		/// When the width grows, stops continue every 8 columns after the last one (or from 8 if
		/// there are none), e.g. growing from 80 to 100 with last stop 72 adds 80, 88 and 96. When
		/// it shrinks, every stop at or beyond the new width is removed; an equal width changes
		/// nothing.
		/// </summary>
		private void UpdateTabStops(int width)
		{
			if (width > columns)
			{
				// add tab stops every 8 characters after the last one
				var stop = tabStops.Count == 0 ? 8 : tabStops[tabStops.Count - 1] + 8;
				while (stop < width)
				{
					tabStops.Add(stop);
					stop += 8;
				}
				return;
			}

			if (width < columns && tabStops.Count > 0)
			{
				// determine the index of the first tab that will exceed terminal width
				var index = tabStops.BinarySearch(width);
				if (index < 0)
				{
					index = ~index;
				}
				if (index == 0)
				{
					tabStops.Clear();
					return;
				}
				for (var i = tabStops.Count - 1; i >= index; i--)
				{
					tabStops.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Returns the first stop strictly right of the cursor, or columns when none is left or the
		/// cursor is already past the last column. With stops 8 and 16: cursor 3 gives ~0 - 1 = -1,
		/// so 8; cursor 8 is found at 0, so 16; cursor 10 gives ~1 - 1 = 0, so 16.
		/// </summary>
		private int GetNextTabStop()
		{
			if (cursor.X >= columns || tabStops.Count == 0)
			{
				return columns;
			}
			var index = tabStops.BinarySearch(cursor.X);
			if (index < 0)
			{
				index = ~index - 1;
			}
			if (index + 1 < tabStops.Count)
			{
				return tabStops[index + 1];
			}
			return columns;
		}

		/// <summary>
		/// Null is rejected; assigning the same palette object again keeps the existing brushes,
		/// and any other palette disposes the cached brushes and the cached background color.
		/// </summary>
		public TerminalPalette wmbwt
		{
			get => palette;
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException(nameof(value));
				}
				lock (syncRoot)
				{
					if (ReferenceEquals(palette, value))
					{
						return;
					}
					palette = value;
					ResetColors();
				}
			}
		}

		/// <summary>
		/// Takes fresh version snapshots and drops every cached brush and the cached background
		/// color, so later painting rebuilds them from the current palette and options;
		/// backgroundBrush is not touched here, FillBackground compares its color instead.
		/// </summary>
		private void ResetColors()
		{
			paletteVersion = palette.aihjf;

			// dispose old values
			DisposeBrushes();

			// clear current background value as well
			brushCache[0] = null;

			// register options change if necessary
			if (options != null)
			{
				optionsVersion = options.clgwb;
			}

			// forget background color
			backgroundColor = null;
		}

		int qdjnk.ufims
		{
			get => foreColor;
			set => foreColor = value;
		}

		/// <summary>
		/// The cached background color is only dropped when the value really changes.
		/// </summary>
		int qdjnk.xtwoh
		{
			get => backColor;
			set
			{
				lock (syncRoot)
				{
					if (backColor == value)
					{
						return;
					}
					backColor = value;
					// register change in background
					backgroundColor = null;
				}
			}
		}

		/// <summary>
		/// Color used by FillBackground: the palette color of backColor, or of foreColor when
		/// options.scuru is set; with a nonzero ColorScheme both indexes are first mapped through
		/// options.hmllv with the current attributes. The result stays cached until backColor
		/// changes or ResetColors runs.
		/// </summary>
		internal Color ruvbo
		{
			get
			{
				if (backgroundColor == null)
				{
					var reverse = options != null && options.scuru;
					if (options == null || options.ColorScheme == 0)
					{
						backgroundColor = palette.GetColor(reverse ? foreColor : backColor);
					}
					else
					{
						var fore = foreColor;
						var back = backColor;
						options.hmllv(palette, italic, underline, intensity == aovqo.azkzx, blink != 0, ref fore, ref back, out _);
						backgroundColor = palette.GetColor(reverse ? fore : back);
					}
				}
				return backgroundColor.Value;
			}
		}

		ConsoleUnderline qdjnk.tagcz
		{
			get => underline;
			set => underline = value;
		}

		aovqo qdjnk.nbvip
		{
			get => intensity;
			set => intensity = value;
		}

		imccs qdjnk.geerz
		{
			get => blink;
			set => blink = value;
		}

		bool qdjnk.kflao
		{
			get => italic;
			set => italic = value;
		}

		/// <summary>
		/// True for any tracking mode other than 0.
		/// </summary>
		public bool jgrso => trackingMode != 0;

		public axlmo gzace => trackingMode;

		axlmo qdjnk.ziawi
		{
			get => trackingMode;
			set => trackingMode = value;
		}

		int qdjnk.qmhaz => scrollTop;

		int qdjnk.fazzx => scrollBottom - 1;

		/// <summary>
		/// Takes inclusive row numbers: a negative top becomes 0 and a negative bottom means the
		/// last row. Bottom must be greater than top unless it is -1, and below rows; e.g. with 24
		/// rows, (5, 19) sets scrollTop 5 and scrollBottom 20, while (5, 24) throws.
		/// </summary>
		void qdjnk.qhtgr(int top, int bottom)
		{
			lock (syncRoot)
			{
				// apply new scroll area, if the maximum is lower than minimum that is error
				if (bottom <= top && bottom != -1)
				{
					throw new TerminalException(TerminalExceptionStatus.ProcessingError, "Invalid scroll area.");
				}
				if (bottom >= rows)
				{
					throw new TerminalException(TerminalExceptionStatus.ProcessingError, "Invalid scroll area.");
				}
				scrollTop = top < 0 ? 0 : top;
				if (bottom < 0)
				{
					scrollBottom = rows;
					return;
				}
				scrollBottom = bottom + 1;
			}
		}

		public int htyqe => viewOffset;

		/// <summary>
		/// Number of history lines that can be scrolled to, capped at historySize.
		/// </summary>
		public int tkluc
		{
			get
			{
				lock (syncRoot)
				{
					return Math.Min(history.Count, historySize);
				}
			}
		}

		public int nbtmp
		{
			get => historySize;
			set => kpusq(value, true);
		}

		/// <summary>
		/// Always returns the view to the live position first, then applies the new size. History
		/// is only trimmed when it holds more than the limit; while wludh.dtzwp is active the limit
		/// is raised by rows, so the rows leivc pushed there on the switch are kept. The window is
		/// notified only if notify is set and something changed.
		/// </summary>
		public bool kpusq(int size, bool notify)
		{
			bool changed;
			lock (syncRoot)
			{
				changed = SetViewOffset(0);
				if (historySize != size)
				{
					historySize = size;
					var limit = size;
					if (activeBuffer == wludh.dtzwp)
					{
						limit += rows;
					}
					if (history.Count > limit)
					{
						ClearSelection();
						history.RemoveRange(limit, history.Count - limit);
						changed = true;
					}
				}
			}
			if (notify & changed)
			{
				window.mmkho();
			}
			return changed;
		}

		/// <summary>
		/// Turns a selection span from "from" to "to" into one-row canvas rectangles shifted by
		/// viewOffset; spans whose start lies after their end produce nothing. E.g. a linear
		/// selection from (5,2) to (3,4) with 80 columns gives row 2 columns 5 to 79, row 3 the
		/// full row, and row 4 columns 0 to 3.
		/// </summary>
		private void AddSelectionRects(Point from, Point to, List<Rectangle> rects)
		{
			if (from.Y > to.Y)
			{
				return;
			}
			if (from.Y == to.Y && from.X > to.X)
			{
				return;
			}
			for (var row = from.Y; row <= to.Y; row++)
			{
				int left;
				if (row == from.Y || selectionMode == TextSelectionMode.Block)
				{
					left = from.X;
				}
				else
				{
					left = 0;
				}
				int right;
				if (row == to.Y || selectionMode == TextSelectionMode.Block)
				{
					right = to.X + 1;
				}
				else
				{
					right = columns;
				}
				rects.Add(new Rectangle(left, row + viewOffset, right - left, 1));
			}
		}

		/// <summary>
		/// Adds the parts of block that lie outside common: the bands above, below, left and right
		/// of common, each intersected with block. The top band starts at -historySize so blocks
		/// reaching into history are covered. When common is empty the whole block is added.
		/// </summary>
		private void AddBlockDifference(Rectangle block, Rectangle common, List<Rectangle> rects)
		{
			if (common.Width == 0 || common.Height == 0)
			{
				AddSelectionRects(block.Location, cacho.qvcum(block.Location, block.Size), rects);
				return;
			}
			clipRects[0] = new Rectangle(0, -historySize, columns, common.Top + historySize);
			clipRects[1] = new Rectangle(0, common.Bottom, columns, rows - common.Bottom);
			clipRects[2] = new Rectangle(0, common.Top, common.Left, common.Height);
			clipRects[3] = new Rectangle(common.Right, common.Top, columns - common.Right, common.Height + historySize);
			for (var i = 0; i < 4; i++)
			{
				var part = Rectangle.Intersect(clipRects[i], block);
				if (part.Width == 0 || part.Height == 0)
				{
					continue;
				}
				AddSelectionRects(part.Location, cacho.qvcum(part.Location, part.Size), rects);
			}
		}

		/// <summary>
		/// Moves the selection up by the given number of lines after the content scrolled.
		/// Endpoints stop at the oldest history row, or at row 0 when wludh.dtzwp is active and the
		/// endpoint was on screen, and a clamped linear endpoint moves to column 0. If start is no
		/// longer before end, the selection is dropped.
		/// </summary>
		private void ShiftSelection(int lines)
		{
			if (selectionMode < 0)
			{
				return;
			}
			var minStart = -history.Count;
			var minEnd = minStart;
			if (activeBuffer == wludh.dtzwp)
			{
				if (selectionStart.Y >= 0)
				{
					minStart = 0;
				}
				if (selectionEnd.Y >= 0)
				{
					minEnd = 0;
				}
			}
			selectionStart.Y -= lines;
			selectionEnd.Y -= lines;
			if (selectionStart.Y < minStart)
			{
				selectionStart.Y = minStart;
				if (selectionMode == LinearSelection)
				{
					selectionStart.X = 0;
				}
			}
			if (selectionEnd.Y < minEnd)
			{
				selectionEnd.Y = minEnd;
				if (selectionMode == LinearSelection)
				{
					selectionEnd.X = 0;
				}
			}
			if (selectionStart.Y > selectionEnd.Y || (selectionStart.Y == selectionEnd.Y && selectionStart.X >= selectionEnd.X))
			{
				selectionMode = NoSelection;
			}
		}

		/// <summary>
		/// The mode is set to none before the old rectangles are repainted, so rqzox paints those
		/// cells unselected.
		/// </summary>
		private void ClearSelection()
		{
			if (selectionMode < 0)
			{
				return;
			}
			selectionMode = NoSelection;
			var rects = new List<Rectangle>();
			AddSelectionRects(selectionStart, selectionEnd, rects);
			veall(rects);
		}

		public TextSelectionMode ikbhx => selectionMode;

		/// <summary>
		/// Returns the selected text with CRLF line ends, or null when nothing is selected or
		/// nothing was gathered. Rows past the oldest history line are skipped, and on-screen rows
		/// lose their trailing spaces. In linear mode a row whose last copied cell has the wrap
		/// flag yhlvm joins the next row without a line break.
		/// </summary>
		public string irjdr()
		{
			lock (syncRoot)
			{
				if (selectionMode < 0)
				{
					return null;
				}

				var text = new StringBuilder();
				var row = selectionStart.Y;
				var wrapped = false;
				while (row <= selectionEnd.Y && row < rows)
				{
					int from;
					if (row == selectionStart.Y || selectionMode == TextSelectionMode.Block)
					{
						from = selectionStart.X;
					}
					else
					{
						from = 0;
					}
					int to;
					if (row == selectionEnd.Y || selectionMode == TextSelectionMode.Block)
					{
						to = selectionEnd.X;
					}
					else
					{
						to = columns - 1;
					}

					if (row < 0)
					{
						var index = -row - 1;
						if (index < history.Count)
						{
							var line = history[index];
							for (var i = from; i < line.Length && i <= to; i++)
							{
								var cell = line[i];
								text.Append(cell.Character);
								wrapped = cell.yhlvm;
							}
						}
					}
					else
					{
						var start = columns * row;
						// skip trailing blanks
						var last = columns - 1;
						while (last >= 0 && cells[start + last].Character == ' ')
						{
							last--;
						}
						for (var i = from; i <= last && i <= to; i++)
						{
							var cell = cells[start + i];
							text.Append(cell.Character);
							wrapped = cell.yhlvm;
						}
					}

					row++;
					if (row <= selectionEnd.Y)
					{
						if (selectionMode != TextSelectionMode.Block && wrapped)
						{
							continue;
						}
						text.Append('\n');
					}
				}

				if (text.Length == 0)
				{
					return null;
				}

				// Several trailing line breaks collapse into one, e.g. "ab\n\n\n" becomes "ab\n"
				// and then "ab\r\n".
				var endsWithNewLine = text[text.Length - 1] == '\n';
				while (text.Length > 0 && text[text.Length - 1] == '\n')
				{
					text.Length--;
				}
				if (endsWithNewLine)
				{
					text.Append('\n');
				}
				return text.ToString().Replace("\n", "\r\n");
			}
		}

		/// <summary>
		/// Classes used for word selection: 0 for positions past the line end, spaces, control
		/// characters and DEL; 2 for letters, digits, any non-ASCII character and - . / _; 1 for
		/// the other punctuation.
		/// </summary>
		private static int GetCharClass(TerminalCell[] line, int index)
		{
			if (index >= line.Length)
			{
				return 0;
			}
			var c = line[index].Character;
			if (c <= ' ' || c == '\u007f')
			{
				return 0;
			}
			if (c >= '\u0080')
			{
				return 2;
			}
			if (char.IsLetterOrDigit(c))
			{
				return 2;
			}
			switch (c)
			{
				case '-':
				case '.':
				case '/':
				case '_':
					return 2;
				default:
					return 1;
			}
		}

		/// <summary>
		/// Moves a position to the start or end of its unit: azlwk leaves it unchanged, kfaem goes
		/// to the first or last column, and any other unit extends over the run of cells with the
		/// same character class. The run follows wrapped lines (last cell flagged yhlvm) across
		/// rows, including between history and the screen. Positions outside the buffer and history
		/// come back unchanged.
		/// </summary>
		public Point ekfgn(Point position, ixioc unit, bool start)
		{
			lock (syncRoot)
			{
				if (unit == ixioc.azlwk)
				{
					return position;
				}
				if (unit == ixioc.kfaem)
				{
					return new Point(start ? 0 : columns - 1, position.Y);
				}
				if (position.Y < -history.Count || position.Y >= rows || position.X < 0 || position.X >= columns)
				{
					return position;
				}

				TerminalCell[] line;
				int offset;
				// Row -1 is history[0], so row y below 0 reads history[-y - 1]; history lines are
				// separate arrays, so their offset is 0.
				if (position.Y < 0)
				{
					line = history[-position.Y - 1];
					offset = 0;
				}
				else
				{
					line = cells;
					offset = position.Y * columns;
				}
				var charClass = GetCharClass(line, offset + position.X);

				if (start)
				{
					var result = position;
					for (var x = position.X; x >= 0; x--)
					{
						if (GetCharClass(line, offset + x) != charClass)
						{
							break;
						}
						result.X = x;
						if (x == 0)
						{
							// At column 0 of a history row or row 0, the row above is
							// history[-result.Y]; it continues the run only if it is a full-width
							// line whose last cell is wrapped and of the same class. The loop's
							// x-- then resumes at columns - 2, since the last cell was already
							// checked.
							if (result.Y <= 0 && -result.Y < history.Count)
							{
								line = history[-result.Y];
								var last = line.Length - 1;
								if (line.Length < columns)
								{
									break;
								}
								if (!line[last].yhlvm || GetCharClass(line, last) != charClass)
								{
									break;
								}
								x = columns - 1;
								result.Y--;
								result.X = x;
							}
							else if (result.Y > 0 && line[offset - 1].yhlvm && GetCharClass(line, offset - 1) == charClass)
							{
								x = columns - 1;
								offset -= columns;
								result.Y--;
								result.X = x;
							}
						}
					}
					return result;
				}

				var end = position;
				for (var x = position.X; x < columns; x++)
				{
					if (GetCharClass(line, offset + x) != charClass)
					{
						break;
					}
					end.X = x;
					if (x == columns - 1)
					{
						// From the last column of a history row, the next row is the screen's row
						// 0 when end.Y is -1, otherwise history[-end.Y - 2]; the loop's x++ then
						// resumes at column 1 after column 0 was checked.
						if (end.Y < 0)
						{
							if (line.Length < columns)
							{
								break;
							}
							if (!line[line.Length - 1].yhlvm)
							{
								break;
							}
							if (end.Y == -1)
							{
								line = cells;
							}
							else
							{
								line = history[-end.Y - 2];
							}
							if (GetCharClass(line, 0) != charClass)
							{
								break;
							}
							x = 0;
							end.Y++;
							end.X = x;
						}
						else if (end.Y < rows - 1 && line[offset + x].yhlvm && GetCharClass(line, offset + x + 1) == charClass)
						{
							offset += columns;
							x = 0;
							end.Y++;
							end.X = x;
						}
					}
				}
				return end;
			}
		}

		/// <summary>
		/// Sets the selection and repaints only the cells whose selected state changes. Endpoints
		/// are ordered (reading order for linear, by column for block), clamped to columns
		/// 0..columns and rows from -tkluc to rows, and snapped to the unit; a linear azlwk
		/// selection with equal ends becomes none. An unchanged selection returns without painting.
		/// </summary>
		public void mmpiz(Point from, Point to, TextSelectionMode mode, ixioc unit)
		{
			lock (syncRoot)
			{
				// switch from and to if necessary
				var swap = false;
				if (mode == TextSelectionMode.Block)
				{
					if (from.X > to.X)
					{
						swap = true;
					}
				}
				else if (from.Y > to.Y || (from.Y == to.Y && from.X > to.X))
				{
					swap = true;
				}
				if (swap)
				{
					var point = from;
					from = to;
					to = point;
				}
				from = new Point(Math.Max(Math.Min(from.X, columns), 0), Math.Max(Math.Min(from.Y, rows), -tkluc));
				to = new Point(Math.Max(Math.Min(to.X, columns), 0), Math.Max(Math.Min(to.Y, rows), -tkluc));
				if (unit != ixioc.azlwk)
				{
					from = ekfgn(from, unit, true);
					to = ekfgn(to, unit, false);
				}
				else if (mode == LinearSelection && from == to)
				{
					mode = NoSelection;
				}
				if (mode == TextSelectionMode.Block)
				{
					var topLeft = new Point(Math.Min(to.X, from.X), Math.Min(to.Y, from.Y));
					var bottomRight = new Point(Math.Max(to.X, from.X), Math.Max(to.Y, from.Y));
					from = topLeft;
					to = bottomRight;
				}
				if (from == selectionStart && to == selectionEnd && mode == selectionMode)
				{
					return;
				}

				var rects = new List<Rectangle>();
				// A mode change repaints both the old and the new selection in full.
				if (selectionMode != mode)
				{
					if (mode != NoSelection)
					{
						AddSelectionRects(from, to, rects);
					}
					if (selectionMode != NoSelection)
					{
						AddSelectionRects(selectionStart, selectionEnd, rects);
					}
				}
				else if (selectionMode == LinearSelection)
				{
					// Disjoint linear selections repaint both; overlapping ones repaint only the
					// gained and lost ends. E.g. extending (0,0)-(10,0) to (0,0)-(15,0) repaints
					// columns 10 to 15 of row 0.
					if (from.Y > selectionEnd.Y || (from.Y == selectionEnd.Y && from.X >= selectionEnd.X) || to.Y < selectionStart.Y || (to.Y == selectionStart.Y && to.X <= selectionStart.X))
					{
						AddSelectionRects(selectionStart, selectionEnd, rects);
						AddSelectionRects(from, to, rects);
					}
					else
					{
						if (from.Y < selectionStart.Y || (from.Y == selectionStart.Y && from.X < selectionStart.X))
						{
							AddSelectionRects(from, selectionStart, rects);
						}
						if (to.Y > selectionEnd.Y || (to.Y == selectionEnd.Y && to.X > selectionEnd.X))
						{
							AddSelectionRects(selectionEnd, to, rects);
						}
						if (to.Y < selectionEnd.Y || (to.Y == selectionEnd.Y && to.X < selectionEnd.X))
						{
							AddSelectionRects(to, selectionEnd, rects);
						}
						if (from.Y > selectionStart.Y || (from.Y == selectionStart.Y && from.X > selectionStart.X))
						{
							AddSelectionRects(selectionStart, from, rects);
						}
					}
				}
				else if (selectionMode == TextSelectionMode.Block)
				{
					// For blocks the repaint covers what the old and new rectangles do not share.
					var oldBlock = new Rectangle(selectionStart.X, selectionStart.Y, selectionEnd.X - selectionStart.X, selectionEnd.Y - selectionStart.Y);
					var newBlock = new Rectangle(from.X, from.Y, to.X - from.X, to.Y - from.Y);
					var common = Rectangle.Intersect(oldBlock, newBlock);
					AddBlockDifference(oldBlock, common, rects);
					AddBlockDifference(newBlock, common, rects);
				}

				selectionMode = mode;
				selectionStart = from;
				selectionEnd = to;
				veall(rects);
			}
		}

		/// <summary>
		/// Scrolls the view back by offset lines and notifies the window only when notify is set
		/// and the offset really changed.
		/// </summary>
		public bool hbmty(int offset, bool notify)
		{
			bool changed;
			lock (syncRoot)
			{
				changed = SetViewOffset(offset);
			}
			if (notify & changed)
			{
				window.mmkho();
			}
			return changed;
		}

		/// <summary>
		/// Clamps the offset to 0..history.Count and moves the painted content instead of
		/// repainting it all when possible. A positive delta moves toward the live view: with 24
		/// rows, going from 10 to 7 moves canvas rows 3 to 23 up to rows 0 to 20 and repaints rows
		/// 21 to 23. When the shift is at least a screen high, everything is repainted. The lock is
		/// re-entrant, so callers already holding it can call this.
		/// </summary>
		private bool SetViewOffset(int offset)
		{
			lock (syncRoot)
			{
				offset = Math.Min(Math.Max(offset, 0), history.Count);
				if (viewOffset == offset)
				{
					return false;
				}
				var delta = viewOffset - offset;
				viewOffset = offset;
				if (Math.Abs(delta) >= rows)
				{
					uzvim(0, 0, columns, rows);
				}
				else if (delta > 0)
				{
					ScrollCanvas(0, delta, columns, rows - delta, 0, 0);
					uzvim(0, rows - delta, columns, delta);
				}
				else
				{
					ScrollCanvas(0, 0, columns, rows + delta, 0, -delta);
					uzvim(0, 0, columns, -delta);
				}
				return true;
			}
		}

		/// <summary>
		/// Works in cell units: it converts them to pixels, lets the canvas move the pixels, and
		/// repaints the cell rectangles covering each pixel area that kbfuf returns. E.g. with
		/// charWidth 8, an area from pixel 12 to 30 gives left 1 and width (29 / 8) + 1 - 1 = 3, so
		/// columns 1 to 3 (pixels 8 to 32).
		/// </summary>
		private void ScrollCanvas(int x, int y, int width, int height, int targetX, int targetY)
		{
			if (canvasSuspended)
			{
				return;
			}
			if (disposed)
			{
				return;
			}
			x *= charWidth;
			y *= charHeight;
			width *= charWidth;
			height *= charHeight;
			targetX *= charWidth;
			targetY *= charHeight;
			var invalidAreas = canvas.kbfuf(x, y, width, height, targetX, targetY);
			for (var i = 0; i < invalidAreas.Length; i++)
			{
				var area = invalidAreas[i];
				var left = area.Left / charWidth;
				var top = area.Top / charHeight;
				var w = (area.Right - 1) / charWidth + 1 - left;
				var h = (area.Bottom - 1) / charHeight + 1 - top;
				rqzox(canvas, font, left, top, w, h);
			}
		}

		/// <summary>
		/// Paints a cell rectangle (canvas rows) with the ruvbo color; the background brush is only
		/// recreated when that color differs from the brush's mesfl.
		/// </summary>
		private void FillBackground(int x, int y, int width, int height)
		{
			if (canvasSuspended)
			{
				return;
			}
			if (disposed)
			{
				return;
			}
			var color = ruvbo;
			if (backgroundBrush == null)
			{
				backgroundBrush = canvas.eokoa(color);
			}
			else if (backgroundBrush.mesfl != color)
			{
				backgroundBrush.Dispose();
				backgroundBrush = canvas.eokoa(color);
			}
			x *= charWidth;
			y *= charHeight;
			width *= charWidth;
			height *= charHeight;
			canvas.azbrv(backgroundBrush, x, y, width, height);
		}

		/// <summary>
		/// Copies through a temporary buffer so overlapping source and target areas work, e.g.
		/// scrolling up by copying rows 1..n-1 onto 0..n-2.
		/// </summary>
		private void CopyCells(int x, int y, int width, int height, int targetX, int targetY)
		{
			var buffer = new TerminalCell[width * height];
			for (var i = 0; i < height; i++)
			{
				Array.Copy(cells, (i + y) * columns + x, buffer, i * width, width);
			}
			for (var i = 0; i < height; i++)
			{
				Array.Copy(buffer, i * width, cells, (i + targetY) * columns + targetX, width);
			}
		}

		/// <summary>
		/// Blanks use the current colors with all attributes off; there is no bounds check, so
		/// callers check the area first.
		/// </summary>
		private void ClearCells(int x, int y, int width, int height)
		{
			var blank = new TerminalCell
			{
				Character = ' ',
				BackColor = backColor,
				ForeColor = foreColor,
				Italic = false,
				Underline = ConsoleUnderline.None,
				Bold = false,
				Blink = false
			};

			var index = y * columns + x;

			for (var i = 0; i < height; i++)
			{
				for (var j = 0; j < width; j++)
				{
					cells[index + j] = blank;
				}
				index += columns;
			}
		}

		/// <summary>
		/// True only for a non-empty rectangle that lies entirely inside the buffer.
		/// </summary>
		private bool IsValidArea(int x, int y, int width, int height)
		{
			if (x < 0)
			{
				return false;
			}
			if (y < 0)
			{
				return false;
			}
			if (width <= 0)
			{
				return false;
			}
			if (height <= 0)
			{
				return false;
			}
			if (x + width > columns)
			{
				return false;
			}
			if (y + height > rows)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// The IScreen mirror is cleared with the current colors first, then the cells and the
		/// canvas.
		/// </summary>
		void qdjnk.ysnor(int x, int y, int width, int height)
		{
			if (screen != null)
			{
				screen.SetColor(foreColor, backColor);
				screen.Clear(x, y, width, height);
			}
			ClearArea(x, y, width, height);
		}

		/// <summary>
		/// Invalid areas are ignored. The buffer rows are shifted by viewOffset for the canvas
		/// fill, and the cursor is redrawn afterwards because the fill can paint over its cell.
		/// </summary>
		private void ClearArea(int x, int y, int width, int height)
		{
			lock (syncRoot)
			{
				if (!IsValidArea(x, y, width, height))
				{
					return;
				}
				ClearSelection();
				ClearCells(x, y, width, height);
				FillBackground(x, y + viewOffset, width, height);
				yoyco();
			}
		}

		/// <summary>
		/// Clears the parts of area outside covered, using the same four bands as
		/// AddBlockDifference but limited to rows 0..rows, and records each part in cleared when a
		/// list is given. E.g. copying rows 1 to 23 onto rows 0 to 22 leaves row 23 of the source
		/// uncovered, so it is cleared.
		/// </summary>
		private void ClearUncovered(Rectangle area, Rectangle covered, List<Rectangle> cleared)
		{
			if (covered.Width == 0 || covered.Height == 0)
			{
				ClearArea(area.X, area.Y, area.Width, area.Height);
				return;
			}
			clipRects[0] = new Rectangle(0, 0, columns, covered.Top);
			clipRects[1] = new Rectangle(0, covered.Bottom, columns, rows - covered.Bottom);
			clipRects[2] = new Rectangle(0, covered.Top, covered.Left, covered.Height);
			clipRects[3] = new Rectangle(covered.Right, covered.Top, columns - covered.Right, covered.Height);
			for (var i = 0; i < 4; i++)
			{
				var part = Rectangle.Intersect(clipRects[i], area);
				if (part.Width == 0 || part.Height == 0)
				{
					continue;
				}
				if (cleared != null)
				{
					cleared.Add(part);
				}
				ClearArea(part.X, part.Y, part.Width, part.Height);
			}
		}

		/// <summary>
		/// Copies a rectangle of cells to another place in the buffer. Both rectangles must be
		/// valid, or nothing happens. The canvas pixels move with the cells, the part of the source
		/// not covered by the target is cleared, and the IScreen mirror gets the same copy and
		/// clears after the lock is released.
		/// </summary>
		void qdjnk.jtwtv(int x, int y, int width, int height, int targetX, int targetY)
		{
			List<Rectangle> cleared;
			if (screen != null)
			{
				cleared = new List<Rectangle>();
			}
			else
			{
				cleared = null;
			}
			lock (syncRoot)
			{
				if (!IsValidArea(x, y, width, height))
				{
					return;
				}
				if (!IsValidArea(targetX, targetY, width, height))
				{
					return;
				}
				ClearSelection();
				var source = new Rectangle(x, y, width, height);
				var target = new Rectangle(targetX, targetY, width, height);
				var common = Rectangle.Intersect(source, target);
				EraseCursor();
				CopyCells(x, y, width, height, targetX, targetY);
				// When scrolled back, buffer rows from rows - viewOffset on fall below the canvas,
				// so only the rows that stay visible are moved and the rest of the target is
				// repainted; if no buffer row is visible, nothing is drawn.
				if (viewOffset > 0)
				{
					var visibleRows = rows - viewOffset;
					if (visibleRows > 0)
					{
						var hiddenRows = Math.Min(Math.Max(0, Math.Max(source.Bottom, target.Bottom) - visibleRows), height);
						if (hiddenRows < height)
						{
							ScrollCanvas(x, y + viewOffset, width, height - hiddenRows, targetX, targetY + viewOffset);
						}
						if (hiddenRows > 0)
						{
							uzvim(targetX, targetY + viewOffset + height - hiddenRows, width, hiddenRows);
						}
					}
				}
				else
				{
					ScrollCanvas(x, y + viewOffset, width, height, targetX, targetY + viewOffset);
				}
				ClearUncovered(source, common, cleared);
				yoyco();
			}
			if (screen != null)
			{
				screen.SetColor(foreColor, backColor);
				screen.Copy(x, y, targetX, targetY, width, height);
				foreach (var area in cleared)
				{
					screen.Clear(area.X, area.Y, area.Width, area.Height);
				}
			}
		}

		/// <summary>
		/// Applies a terminal feature: zwqcd drops the cached background color and repaints
		/// everything, ycglw fills the test pattern, vlypj adds a tab stop at the cursor column (no
		/// duplicates, order kept), zpxce removes the stop at the cursor if there is one, and koair
		/// removes all stops. Any other value throws.
		/// </summary>
		void qdjnk.gslye(hyosi feature)
		{
			lock (syncRoot)
			{
				switch (feature)
				{
					case hyosi.zwqcd:
						backgroundColor = null;
						uzvim(0, 0, columns, rows);
						return;
					case hyosi.ycglw:
						// fill display with 'E's
						FillTestPattern(feature);
						return;
					case hyosi.vlypj:
						{
							if (tabStops.Count == 0)
							{
								tabStops.Add(cursor.X);
								return;
							}
							// add tab exactly at the cursor position
							var index = tabStops.BinarySearch(cursor.X);
							if (index < 0)
							{
								tabStops.Insert(~index, cursor.X);
							}
							return;
						}
					case hyosi.zpxce:
						if (tabStops.Count > 0)
						{
							var index = tabStops.BinarySearch(cursor.X);
							if (index >= 0)
							{
								tabStops.RemoveAt(index);
							}
						}
						return;
					case hyosi.koair:
						tabStops.Clear();
						return;
					default:
						throw ArgumentExceptionFactory.gestj("feature", feature, "Argument is out of range of valid values.");
				}
			}
		}

		/// <summary>
		/// Replaces every cell with 'E' in foreground 7 (other fields at their defaults), then
		/// repaints the canvas and mirrors the whole area to the IScreen.
		/// </summary>
		private void FillTestPattern(hyosi feature)
		{
			lock (syncRoot)
			{
				ClearSelection();
				if (feature == hyosi.ycglw)
				{
					var cell = new TerminalCell
					{
						Character = 'E',
						ForeColor = 7
					};

					for (var i = 0; i < cells.Length; i++)
					{
						cells[i] = cell;
					}
					uzvim(0, 0, columns, rows);
					WriteScreenArea(0, 0, columns, rows);
					return;
				}
				throw ArgumentExceptionFactory.gestj("feature", feature, "Argument is out of range of valid values.");
			}
		}

		/// <summary>
		/// Copies a buffer row without its trailing blanks (spaces on background 0); a space with
		/// another background color is kept. E.g. "ab" followed by 78 blanks gives a 2-cell line,
		/// and an all-blank row gives an empty array.
		/// </summary>
		private TerminalCell[] GetTrimmedLine(int row)
		{
			var start = row * columns;
			for (var last = columns - 1; last >= 0; last--)
			{
				if (cells[start + last].Character == ' ' && cells[start + last].BackColor == 0)
				{
					continue;
				}
				var line = new TerminalCell[last + 1];
				Array.Copy(cells, start, line, 0, last + 1);
				return line;
			}

			return new TerminalCell[0];
		}

		/// <summary>
		/// Index 0 is the newest history line; out-of-range indexes return null. No lock is taken
		/// here.
		/// </summary>
		TerminalCell[] xnvhd.amojp(int index)
		{
			if (index < 0 || index >= history.Count)
			{
				return null;
			}
			return history[index];
		}

		/// <summary>
		/// Replaces a history line in place; indexes outside the history are ignored.
		/// </summary>
		void xnvhd.xkpcg(int index, TerminalCell[] line)
		{
			if (index < 0 || index >= history.Count)
			{
				return;
			}
			history[index] = line;
		}

		/// <summary>
		/// Appends exactly length characters, padding with spaces past the right edge; e.g. with 80
		/// columns, column 78 and length 5, two cell characters and three spaces are appended.
		/// </summary>
		void xnvhd.vpvev(int row, int column, int length, StringBuilder output)
		{
			lock (syncRoot)
			{
				var start = row * columns + column;
				var count = Math.Min(length, columns - column);
				for (var i = 0; i < count; i++)
				{
					output.Append(cells[start + i].Character);
				}
				if (length > count)
				{
					output.Append("".PadRight(length - count, ' '));
				}
			}
		}

		/// <summary>
		/// Scrolls the content up one line and returns true when the caller should notify the
		/// window. With a partial scroll region it only moves the region's rows up through jtwtv.
		/// With the full screen, row 0 goes to history unless wludh.dtzwp is active, and the result
		/// is true only when that changed the history count, which no longer happens once history
		/// is full.
		/// </summary>
		private bool ScrollUp()
		{
			if (scrollTop != 0 || scrollBottom != rows)
			{
				self.jtwtv(0, scrollTop + 1, columns, scrollBottom - scrollTop - 1, 0, scrollTop);
				return false;
			}
			var contentsLost = false;
			// move 1st line to the history
			if (activeBuffer != wludh.dtzwp)
			{
				// store current value
				var count = history.Count;
				// push 1st line to the history
				AddToHistory(GetTrimmedLine(0));
				if (count != history.Count)
				{
					contentsLost = true;
				}
			}
			// whole window is scrollable, scroll it
			CopyCells(0, 1, columns, rows - 1, 0, 0);
			ClearCells(0, rows - 1, columns, 1);
			if (screen != null)
			{
				screen.SetColor(foreColor, backColor);
				screen.Scroll(1);
			}
			// A frozen view absorbs the scroll in viewOffset, so the canvas keeps showing the same
			// lines and nothing is painted.
			if (viewFrozen)
			{
				viewOffset++;
				ShiftSelection(1);
				return false;
			}
			// At the live view the canvas moves up one row, the new bottom row is filled with the
			// background, and the cursor is repainted.
			if (viewOffset == 0)
			{
				ShiftSelection(1);
				ScrollCanvas(0, 1, columns, rows - 1, 0, 0);
				FillBackground(0, rows - 1, columns, 1);
				yoyco();
				return contentsLost;
			}
			// When scrolled back, viewOffset grows so the same lines stay in view until it reaches
			// historySize; after that the canvas scrolls. With wludh.dtzwp active, the canvas is
			// left unchanged.
			if (activeBuffer != wludh.dtzwp)
			{
				if (viewOffset < historySize)
				{
					viewOffset++;
					contentsLost = true;
				}
				else
				{
					ScrollCanvas(0, 1, columns, rows - 1, 0, 0);
				}
			}
			ShiftSelection(1);
			return contentsLost;
		}

		/// <summary>
		/// Erases the whole display. Mode amnzp first moves the screen rows into history, newest
		/// first and without the empty rows at the bottom; e.g. text on rows 0 to 4 adds 5 lines
		/// with row 4 as history[0]. Mode miatp clears history and returns to the live view. The
		/// window is notified if history or the view changed, unless the view is frozen.
		/// </summary>
		void qdjnk.votvl(zuyfp mode)
		{
			var changed = false;
			lock (syncRoot)
			{
				var count = history.Count;
				if (mode == zuyfp.amnzp)
				{
					// move the screen contents to the history
					var lines = new List<TerminalCell[]>();
					for (var row = 0; row < rows; row++)
					{
						lines.Insert(0, GetTrimmedLine(row));
					}
					// drop the empty lines at the bottom of the screen
					var empty = 0;
					while (empty < lines.Count && lines[empty].Length == 0)
					{
						empty++;
					}
					lines.RemoveRange(0, empty);
					AddRangeToHistory(lines);
				}
				self.ysnor(0, 0, columns, rows);
				if (mode == zuyfp.miatp)
				{
					ClearSelection();
					history.Clear();
					changed = SetViewOffset(0);
				}
				changed |= count != history.Count;
			}
			if (changed && !viewFrozen)
			{
				window.mmkho();
			}
		}

		/// <summary>
		/// Switches the shown buffer to 0 or wludh.dtzwp; other values and the current buffer are
		/// ignored. Switching to wludh.dtzwp pushes the current rows onto history, and switching
		/// back removes the first rows history entries. The arrays are then swapped, optionally
		/// cleared, fully repainted and mirrored to the IScreen.
		/// </summary>
		void qdjnk.leivc(wludh buffer, bool clear)
		{
			var changed = false;
			lock (syncRoot)
			{
				if (activeBuffer == buffer)
				{
					return;
				}
				if (buffer != 0 && buffer != wludh.dtzwp)
				{
					return;
				}
				ClearSelection();
				if (viewOffset != 0)
				{
					viewOffset = 0;
					changed = true;
				}
				if (buffer == wludh.dtzwp)
				{
					if (history.Count < historySize - 1)
					{
						changed = true;
					}
					for (var row = 0; row < rows; row++)
					{
						history.Insert(0, GetTrimmedLine(row));
					}
				}
				else
				{
					history.RemoveRange(0, rows);
					if (history.Count < historySize - 1)
					{
						changed = true;
					}
				}
				var previous = cells;
				cells = alternateCells;
				alternateCells = previous;
				activeBuffer = buffer;
				if (clear)
				{
					ClearCells(0, 0, columns, rows);
				}
				uzvim(0, 0, columns, rows);
				if (screen != null)
				{
					if (clear)
					{
						screen.SetColor(foreColor, backColor);
						screen.Clear(0, 0, columns, rows);
					}
					else
					{
						WriteScreenArea(0, 0, columns, rows);
					}
				}
			}
			if (changed)
			{
				window.mmkho();
			}
		}

		/// <summary>
		/// Can equal columns after a character was written into the last column with options.gbjkx
		/// set, which marks a pending wrap; qbqmh returns the clamped column instead.
		/// </summary>
		int qdjnk.mdits => cursor.X;

		int qdjnk.qbqmh
		{
			get
			{
				lock (syncRoot)
				{
					return Math.Min(cursor.X, columns - 1);
				}
			}
		}

		int qdjnk.rivar => cursor.Y;

		/// <summary>
		/// Only the cursor cell is repainted, and only when visibility really changes while the
		/// cursor is not suspended.
		/// </summary>
		bool qdjnk.pdoyc
		{
			get => cursorVisible;
			set
			{
				lock (syncRoot)
				{
					var redraw = cursorVisible != value && !cursorSuspended;
					cursorVisible = value;
					if (redraw)
					{
						uzvim(cursor.X, cursor.Y + viewOffset, 1, 1);
					}
				}
			}
		}

		/// <summary>
		/// Repaints the cursor cell with cursorSuspended set for the duration, so rqzox draws that
		/// cell without the cursor; the flag is restored afterwards.
		/// </summary>
		private void EraseCursor()
		{
			if (cursorVisible && !cursorSuspended && cursor.X < columns)
			{
				var suspended = cursorSuspended;
				cursorSuspended = true;
				uzvim(cursor.X, cursor.Y + viewOffset, 1, 1);
				cursorSuspended = suspended;
			}
		}

		/// <summary>
		/// Repaints the cursor cell so rqzox draws the cursor over it; callers use this after fills
		/// that may have painted over it.
		/// </summary>
		public void yoyco()
		{
			if (cursorVisible && !cursorSuspended)
			{
				uzvim(cursor.X, cursor.Y + viewOffset, 1, 1);
			}
		}

		public int ivuvq => rows;

		public int rpwkl => columns;

		TerminalCell[] xnvhd.tliwl => cells;

		/// <summary>
		/// Clamps the new position to the buffer and repaints both the old and the new cursor cells
		/// when the cursor is drawn.
		/// </summary>
		void qdjnk.olpkc(int x, int y)
		{
			lock (syncRoot)
			{
				var oldX = cursor.X;
				var oldY = cursor.Y;
				cursor.X = Math.Max(Math.Min(x, columns - 1), 0);
				cursor.Y = Math.Max(Math.Min(y, rows - 1), 0);
				if (cursorVisible && !cursorSuspended)
				{
					uzvim(oldX, oldY + viewOffset, 1, 1);
					uzvim(cursor.X, cursor.Y + viewOffset, 1, 1);
				}
			}
		}

		void qdjnk.mvvgl(char c)
		{
			self.epowl(c.ToString());
		}

		/// <summary>
		/// Writes text at the cursor using the current colors and attributes. The changed columns
		/// of the cursor row are tracked as dirtyStart..dirtyEnd and redrawn once when the row
		/// changes or at the end. When the cursor is drawn, its starting cell is included so the
		/// old cursor image is erased; otherwise the range starts empty (end one less than start).
		/// </summary>
		void xnvhd.epowl(string text)
		{
			var contentsLost = false;
			lock (syncRoot)
			{
				// is the soft cursor drawn?
				var cursorDrawn = cursorVisible && !cursorSuspended;
				var dirtyStart = cursor.X;
				var dirtyEnd = cursor.X;
				if (!cursorDrawn)
				{
					dirtyEnd--;
				}
				var cell = new TerminalCell
				{
					BackColor = backColor,
					ForeColor = foreColor,
					Italic = italic,
					Underline = underline,
					Bold = intensity == aovqo.azkzx,
					Blink = blink != 0
				};

				// write the characters
				for (var i = 0; i < text.Length; i++)
				{
					var c = text[i];
					switch (c)
					{
						case '\b':
						case '\u007f':
							if (cursor.X > 0)
							{
								// move cursor left
								cursor.X--;
								if (c == '\u007f')
								{
									// delete mode, replace old with blank text
									cell.Character = ' ';
									cell.yhlvm = false;
									cells[cursor.Y * columns + cursor.X] = cell;
								}
								dirtyStart = Math.Min(dirtyStart, cursor.X);
								break;
							}
							// At column 0 with options.ztznz set, backspace and DEL move to the
							// last column of the row above; the current row's dirty span is
							// flushed first because the cursor leaves it.
							if (cursor.Y > 0 && options.ztznz)
							{
								if (dirtyEnd >= dirtyStart)
								{
									UpdateLine(dirtyStart, cursor.Y, dirtyEnd - dirtyStart + 1);
								}
								dirtyStart = dirtyEnd = columns - 1;
								if (!cursorDrawn)
								{
									dirtyEnd--;
								}
								// from the beginning of line move to the end of the previous line
								cursor.Y--;
								cursor.X = columns - 1;
								if (c == '\u007f')
								{
									// delete mode, replace old with blank text
									cell.Character = ' ';
									cell.yhlvm = false;
									cells[cursor.Y * columns + cursor.X] = cell;
								}
							}
							break;
						case '\r':
						case '\n':
							LineFeed(c, cursorDrawn, ref dirtyStart, ref dirtyEnd, ref contentsLost);
							break;
						case '\t':
							{
								// A tab past the last stop goes to a new line when options.bvyae
								// is set; otherwise it stays on the last column unless a wrap was
								// pending with options.gbjkx set.
								var pendingWrap = cursor.X >= columns;
								cursor.X = GetNextTabStop();
								if (cursor.X >= columns)
								{
									if (options.bvyae)
									{
										LineFeed(c, cursorDrawn, ref dirtyStart, ref dirtyEnd, ref contentsLost);
										break;
									}
									if (!pendingWrap || !options.gbjkx)
									{
										cursor.X = columns - 1;
									}
									else
									{
										if (cursor.X > columns)
										{
											LineFeed(c, cursorDrawn, ref dirtyStart, ref dirtyEnd, ref contentsLost);
										}
										break;
									}
								}
								dirtyEnd = Math.Max(dirtyEnd, cursor.X);
								break;
							}
						default:
							{
								// control characters are the same as space
								if (c < ' ')
								{
									c = ' ';
								}
								// With a wrap pending, the character is handled again (i--) after
								// LineFeed has marked the row wrapped and moved to column 0 of the
								// next row.
								if (cursor.X >= columns)
								{
									// the line is full, wrap it and write the character again
									i--;
									LineFeed(c, cursorDrawn, ref dirtyStart, ref dirtyEnd, ref contentsLost);
									break;
								}
								cell.Character = c;
								cell.yhlvm = false;
								var index = cursor.Y * columns + cursor.X;
								var end = cursor.X;
								if (cursorDrawn)
								{
									dirtyEnd = Math.Max(dirtyEnd, cursor.X + 1);
								}
								else if (dirtyEnd < end)
								{
									if (c == ' ')
									{
										var old = cells[index];
										if (old.Character == c && cell.BackColor == old.BackColor)
										{
											end = dirtyEnd;
										}
									}
									dirtyEnd = end;
								}

								cells[index] = cell;
								cursor.X++;
								// Without options.gbjkx the cursor stays on the last column, so
								// the next character overwrites it; with it the cursor stays one
								// past the end as a pending wrap, unless options.bvyae wraps at
								// once.
								if (cursor.X >= columns)
								{
									if (!options.gbjkx)
									{
										cursor.X = columns - 1;
									}
									else if (cursor.X > columns || options.bvyae)
									{
										LineFeed(c, cursorDrawn, ref dirtyStart, ref dirtyEnd, ref contentsLost);
									}
								}
								break;
							}
					}
				}
				if (dirtyEnd >= dirtyStart)
				{
					UpdateLine(dirtyStart, cursor.Y, dirtyEnd - dirtyStart + 1);
				}
			}
			if (contentsLost && !viewFrozen)
			{
				window.mmkho();
			}
		}

		/// <summary>
		/// Handles line ends for epowl: '\r' only returns to column 0, '\n' moves down one row in
		/// the same column, and any other character (a wrap) marks the row's last cell with yhlvm,
		/// returns to column 0 and moves down. A '\n' while a wrap is pending is handled as a wrap.
		/// </summary>
		private void LineFeed(char c, bool cursorDrawn, ref int dirtyStart, ref int dirtyEnd, ref bool contentsLost)
		{
			if (cursor.X >= columns && c == '\n')
			{
				c = '\0';
			}
			if (c != '\n')
			{
				if (c != '\r')
				{
					// mark as wrapped line
					cells[cursor.Y * columns + columns - 1].yhlvm = true;
				}
				// move to the beginning of the line
				cursor.X = 0;
			}
			var row = cursor.Y;
			if (c != '\r')
			{
				var next = row + 1;
				// Moving down from the last row of the scroll region scrolls instead, and the
				// cursor keeps its row. Below the region it just moves down and stops at the last
				// row: with scrollBottom 20 and 24 rows, row 19 scrolls, row 22 moves to 23, and
				// row 23 stays.
				if (next == scrollBottom)
				{
					if (dirtyEnd >= dirtyStart)
					{
						UpdateLine(dirtyStart, row, dirtyEnd - dirtyStart + 1);
					}
					EraseCursor();
					// push the data to the history buffer and scroll the terminal
					contentsLost |= ScrollUp();

					dirtyStart = dirtyEnd = cursor.X;
					if (!cursorDrawn)
					{
						dirtyEnd--;
					}
					return;
				}
				if (next < rows)
				{
					cursor.Y = next;
				}
				else
				{
					cursor.Y = rows - 1;
				}
			}
			if (dirtyEnd >= dirtyStart)
			{
				UpdateLine(dirtyStart, row, dirtyEnd - dirtyStart + 1);
			}
			dirtyStart = dirtyEnd = cursor.X;
			if (!cursorDrawn)
			{
				dirtyEnd--;
			}
		}

		/// <summary>
		/// Mirrors whole rows to the IScreen; it does nothing without a screen or when the first
		/// row is outside the buffer.
		/// </summary>
		private void WriteScreenArea(int x, int y, int width, int height)
		{
			if (screen == null)
			{
				return;
			}
			if (y < 0 || y >= rows || width <= 0 || height <= 0)
			{
				return;
			}
			for (var i = 0; i < height; i++)
			{
				WriteScreenLine(x, y + i, width);
			}
		}

		/// <summary>
		/// Writes the specified part of a line to the screen.
		/// </summary>
		private void WriteScreenLine(int x, int y, int length)
		{
			if (screen == null)
				return;
			if (y < 0 || y >= rows || length <= 0)
				return;
			if (x + length > columns)
			{
				length = columns - x;
			}
			// Starting at -1 forces a color change on the first cell; each run of cells with equal
			// colors then needs one SetColor and one Write, e.g. five cells in color 7 then three
			// in 2 give two writes.
			var fore = -1;
			var back = -1;
			var text = new StringBuilder();
			var index = y * columns + x;
			for (var i = 0; i < length; i++)
			{
				var cell = cells[index];
				if (fore != cell.ForeColor || back != cell.BackColor)
				{
					if (i > 0)
					{
						screen.SetColor(fore, back);
						screen.Write(x, y, text.ToString());
						x += text.Length;
						text.Length = 0;
					}
					fore = cell.ForeColor;
					back = cell.BackColor;
				}
				text.Append(cell.Character);
				index++;
			}
			screen.SetColor(fore, back);
			screen.Write(x, y, text.ToString());
		}

		/// <summary>
		/// y is a buffer row; it is shifted by viewOffset for the canvas, while the IScreen mirror
		/// gets the unshifted row.
		/// </summary>
		private void UpdateLine(int x, int y, int length)
		{
			// check the status of the screen as it may have not been created yet and may be null
			if (screen != null)
			{
				WriteScreenLine(x, y, length);
			}
			if (canvasSuspended)
			{
				return;
			}
			rqzox(canvas, font, x, y + viewOffset, length, 1);
		}

		/// <summary>
		/// Coordinates are canvas cells, so rows already include viewOffset.
		/// </summary>
		public void uzvim(int x, int y, int width, int height)
		{
			if (canvasSuspended)
			{
				return;
			}
			rqzox(canvas, font, x, y, width, height);
		}

		public void veall(IEnumerable<Rectangle> areas)
		{
			if (canvasSuspended)
			{
				return;
			}
			foreach (var area in areas)
			{
				rqzox(canvas, font, area.Left, area.Top, area.Width, area.Height);
			}
		}

		/// <summary>
		/// Paints a rectangle of canvas cells onto target. Rows outside the buffer are filled with
		/// the empty brush, history rows come from history, and selection, reverse video, scheme
		/// colors and the cursor are resolved per cell. The brushes for the current colors are only
		/// replaced when a color changes.
		/// </summary>
		[SecuritySafeCritical]
		public void rqzox(udpgn target, mmwcj textFont, int left, int top, int width, int height)
		{
			if (target == null || target.wygog)
			{
				return;
			}
			// The metrics call is skipped without a font, and the method then throws.
			var metrics = textFont != null ? target.rpwxi(textFont) : null;
			if (textFont == null)
			{
				throw new InvalidOperationException("Font not specified.");
			}

			lock (syncRoot)
			{
				if (disposed)
				{
					return;
				}
				// Palette or options changes made since the last paint discard the cached brushes
				// before any are used.
				if (palette.aihjf != paletteVersion || options.clgwb != optionsVersion)
				{
					ResetColors();
				}

				// Fill for areas outside the buffer: palette 0 normally, or the foreground color
				// when options.scuru is set (7 if that color is 16 or above); with a color scheme,
				// the scheme's default colors from options.sminn replace it when below 16.
				var emptyBrush = options.scuru ? GetBrush(target, foreColor < 16 ? foreColor : 7) : GetBrush(target, 0);
				if (options.ColorScheme != 0)
				{
					int schemeForeColor;
					int schemeBackColor;
					options.sminn(palette, false, ConsoleUnderline.None, false, false, out schemeForeColor, out schemeBackColor);
					if (options.scuru)
					{
						if (schemeForeColor < 16)
						{
							emptyBrush = GetBrush(target, schemeForeColor);
						}
					}
					else if (schemeBackColor < 16)
					{
						emptyBrush = GetBrush(target, schemeBackColor);
					}
				}

				// Both current colors start at index 0, whose brush is cached, so no brush is
				// disposed when the first real color replaces it.
				var currentBackColor = 0;
				var backBrush = GetBrush(target, 0);
				var currentForeColor = 0;
				var foreBrush = GetBrush(target, 0);

				try
				{
					var cursorCanvas = target as bvfyw;

					metrics.icxue();
					var cellWidth = metrics.eqnof;
					var cellHeight = metrics.lllsf;
					var offset = (top - viewOffset) * columns + left;
					var row = top;

					for (var n = 0; n < height; n++)
					{
						var x = left;
						// The empty fill starts at column left for the whole width; painting stops
						// at the first row that starts at or below pixelHeight.
						if (row < 0 || row >= rows)
						{
							// outside of the terminal area
							var y = row * cellHeight;
							if (y >= pixelHeight)
							{
								return;
							}
							if (y + cellHeight >= 0)
							{
								target.azbrv(emptyBrush, x * cellWidth, y, width * cellWidth, cellHeight);
							}
						}
						else
						{
							TerminalCell[] line = null;
							// A negative offset means a history row: with 80 columns and
							// viewOffset 2, canvas row 0 at column 0 gives offset -160 and history
							// index 1, which is buffer row -2. A missing history line is painted
							// as blanks.
							if (offset < 0)
							{
								var index = (-offset - 1) / columns;
								if (index < history.Count)
								{
									line = history[index];
								}
								else
								{
									line = new TerminalCell[0];
								}
							}

							var cursorRow = cursorVisible && !cursorSuspended && row == cursor.Y + viewOffset;

							// selected columns of this row
							var selectionLeft = columns;
							var selectionRight = -1;
							var bufferRow = row - viewOffset;
							// Selection endpoints are buffer rows, so the canvas row is converted
							// back by subtracting viewOffset before comparing.
							if (selectionMode >= 0 && selectionStart.Y <= bufferRow && bufferRow <= selectionEnd.Y)
							{
								if (bufferRow == selectionStart.Y || selectionMode == TextSelectionMode.Block)
								{
									selectionLeft = selectionStart.X;
								}
								else
								{
									selectionLeft = 0;
								}
								if (bufferRow == selectionEnd.Y || selectionMode == TextSelectionMode.Block)
								{
									selectionRight = selectionEnd.X + 1;
								}
								else
								{
									selectionRight = columns;
								}
							}

							for (var i = 0; i < width; i++)
							{
								if (x < 0)
								{
									// For a negative starting column the part left of column 0 is
									// filled with the empty brush and the loop skips ahead to
									// column 0.
									target.azbrv(emptyBrush, x * cellWidth, row * cellHeight, Math.Min(width, -x) * cellWidth, cellHeight);
									i = -x;
									if (i >= width)
									{
										continue;
									}
								}

								var flags = uauru.gdqms;
								TerminalCell cell;
								if (offset >= 0)
								{
									// Columns past the buffer width are filled to the end of the
									// requested width in one call.
									if (x >= columns)
									{
										target.azbrv(emptyBrush, x * cellWidth, row * cellHeight, (width - i) * cellWidth, cellHeight);
										continue;
									}
									cell = cells[offset + i];
								}
								else if (x >= line.Length)
								{
									cell = blankLine[0];
								}
								else
								{
									cell = line[x];
								}

								var fore = cell.ForeColor;
								var back = cell.BackColor;
								var cursorFore = fore;
								var cursorBack = back;
								var cursorStyle = CursorStyle.Block;

								if (options.ColorScheme == 0)
								{
									flags = options.coekd(cell.Italic, cell.Underline, cell.Bold, cell.Blink);
								}
								else
								{
									options.hmllv(palette, cell.Italic, cell.Underline, cell.Bold, cell.Blink, ref fore, ref back, out flags);
								}

								var atCursor = false;
								var selected = x >= selectionLeft && x < selectionRight;
								// The cursor cell takes its colors and style from window.inzdc;
								// only the Block style uses those colors for the whole cell, the
								// other styles are drawn over it afterwards.
								if (cursorRow && x == cursor.X)
								{
									atCursor = true;
									window.inzdc(ref cursorFore, ref cursorBack, selected, out cursorStyle);
									if (cursorStyle == CursorStyle.Block)
									{
										fore = cursorFore;
										back = cursorBack;
									}
								}
								else if (selected != options.scuru)
								{
									// reverse video
									var swap = fore;
									fore = back;
									back = swap;
									if (fore == back)
									{
										back = 7;
									}
									else if (fore == 7)
									{
										back = 0;
									}
								}

								if (currentBackColor != back)
								{
									if (currentBackColor >= 16)
									{
										backBrush.Dispose();
									}
									backBrush = GetBrush(target, back);
									currentBackColor = back;
								}

								var character = cell.Character;
								// Runs of blank cells without decoration are painted as one
								// rectangle, e.g. ten identical blanks become a single fill ten
								// cells wide.
								if (!atCursor && character == ' ' && (flags & DecorationFlags) == 0)
								{
									// fill a run of equal blank cells at once
									var run = 1;
									while (x + run < columns)
									{
										// A run stops at the end of the width, at the cursor
										// column, at a selection edge, or at a cell that differs
										// in character, underline, blink or background.
										if (i + run >= width || (row == cursor.Y + viewOffset && x + run == cursor.X))
										{
											break;
										}
										if (selected)
										{
											if (x + run >= selectionRight)
											{
												break;
											}
										}
										else if (x + run < selectionRight && x + run >= selectionLeft)
										{
											break;
										}

										TerminalCell next;
										if (offset >= 0)
										{
											next = cells[offset + i + run];
										}
										else if (x + run >= line.Length)
										{
											next = blankLine[0];
										}
										else
										{
											next = line[x + run];
										}

										if (next.Character != character || next.Underline != cell.Underline || next.Blink != cell.Blink || next.BackColor != cell.BackColor)
										{
											break;
										}
										run++;
									}
									target.azbrv(backBrush, x * cellWidth, row * cellHeight, run * cellWidth, cellHeight);
									x += run;
									i += run - 1;
									continue;
								}

								if (currentForeColor != fore)
								{
									if (currentForeColor >= 16)
									{
										foreBrush.Dispose();
									}
									foreBrush = GetBrush(target, fore);
									currentForeColor = fore;
								}
								if (disposed)
								{
									return;
								}
								target.nxeze(character, x * cellWidth, row * cellHeight, metrics, flags, foreBrush, backBrush);

								// draw the underline and beam cursor styles over the cell
								if (cursorCanvas != null && cursorStyle != CursorStyle.Block)
								{
									var scale = 0.01f * cellHeight;
									var cursorX = x * cellWidth;
									var cursorY = row * cellHeight;
									var cursorForeBrush = GetBrush(target, cursorFore);
									var cursorBackBrush = GetBrush(target, cursorBack);
									if (cursorStyle == CursorStyle.Underline)
									{
										var lineTop = (int)(scale * 80f);
										var lineGap = (int)(scale * 5f);
										var lineHeight = Math.Max(1, cellHeight - lineTop - lineGap);
										cursorCanvas.ouxxw(new Rectangle(cursorX, cursorY + lineTop, cellWidth, lineHeight));
										cursorCanvas.nxeze(character, x * cellWidth, row * cellHeight, metrics, flags, cursorForeBrush, cursorBackBrush);
										cursorCanvas.ouxxw(Rectangle.Empty);
									}
									else if (cursorStyle == CursorStyle.Beam)
									{
										var beamLeft = (int)(scale * 10f);
										var beamGap = (int)(scale * 80f);
										var beamWidth = Math.Max(1, cellWidth - beamLeft - beamGap);
										cursorCanvas.ouxxw(new Rectangle(cursorX + beamLeft, cursorY + 1, beamWidth, cellHeight - 1));
										cursorCanvas.nxeze(character, x * cellWidth, row * cellHeight, metrics, flags, cursorForeBrush, cursorBackBrush);
										cursorCanvas.ouxxw(Rectangle.Empty);
									}
									// GetBrush maps indexes at or above palette.itpri to the
									// cached index 1, so only indexes 16 to itpri - 1 are new
									// brushes that must be disposed here.
									if (cursorFore >= 16 && cursorFore < palette.itpri)
									{
										cursorForeBrush.Dispose();
									}
									if (cursorBack >= 16 && cursorBack < palette.itpri)
									{
										cursorBackBrush.Dispose();
									}
								}
								x++;
							}
						}
						offset += columns;
						row++;
					}
				}
				finally
				{
					// target.kmcot runs even when painting returns early or throws, and the last
					// non-cached brushes are disposed.
					target.kmcot();

					if (currentForeColor >= 16)
					{
						foreBrush.Dispose();
					}
					if (currentBackColor >= 16)
					{
						backBrush.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Indexes at or above palette.itpri fall back to 1. Indexes below 16 return a cached brush
		/// owned by brushCache; higher ones get a new brush on each call that the caller must
		/// dispose.
		/// </summary>
		private oowhm GetBrush(udpgn target, int color)
		{
			if (color >= palette.itpri)
			{
				color = 1;
			}
			if (color >= 16)
			{
				return target.eokoa(palette.GetColor(color));
			}

			// the basic colors are cached
			if (brushCache[color] == null)
			{
				brushCache[color] = target.eokoa(palette.GetColor(color));
			}

			return brushCache[color];
		}

		/// <summary>
		/// Writes the chosen buffer as plain text, one line per row, with control characters as
		/// spaces. With history, the oldest history line comes first, then screen rows top to
		/// bottom. History lines are trimmed while screen rows are full width. The writer is
		/// flushed but not disposed, so the stream stays open.
		/// </summary>
		private void SaveText(Stream output, TerminalCell[] cells, bool includeHistory)
		{
			lock (syncRoot)
			{
				if (output == null)
				{
					throw new ArgumentNullException(nameof(output));
				}
				if (cells == null)
				{
					throw new ArgumentNullException(nameof(cells));
				}

				var writer = new StreamWriter(output);
				var lines = new ArrayList();
				if (includeHistory)
				{
					lines.AddRange(history);
				}

				var column = 0;
				var line = new TerminalCell[columns];
				for (var i = 0; i < cells.Length; i++)
				{
					if (column >= columns)
					{
						// Inserting each row at index 0 puts later rows in front of history[0];
						// reading the list backwards then gives oldest history first and the last
						// screen row last.
						lines.Insert(0, line);
						column = 0;
						line = new TerminalCell[columns];
					}
					line[column] = cells[i];
					column++;
				}

				lines.Insert(0, line);
				for (var j = lines.Count - 1; j >= 0; j--)
				{
					var current = (TerminalCell[])lines[j];
					for (var k = 0; k < current.Length; k++)
					{
						var character = current[k].Character;
						writer.Write(character < ' ' ? ' ' : character);
					}

					writer.WriteLine();
				}

				writer.Flush();
			}
		}

		/// <summary>
		/// Writes the buffer as ANSI text, in the same line order as SaveText, starting an SGR
		/// sequence whenever background, foreground or underline changes. With includeResolution it
		/// first writes two escape sequences carrying the column and row counts.
		/// </summary>
		private void SaveAnsi(Stream output, TerminalCell[] cells, bool includeHistory, bool includeResolution)
		{
			lock (syncRoot)
			{
				if (output == null)
				{
					throw new ArgumentNullException(nameof(output));
				}
				if (cells == null)
				{
					throw new ArgumentNullException(nameof(cells));
				}

				var writer = new StreamWriter(output);
				if (includeResolution)
				{
					writer.Write("\u001b[{0}$|\u001b[{1}*|", columns, rows);
				}

				var lines = new ArrayList();
				if (includeHistory)
				{
					lines.AddRange(history);
				}

				var column = 0;
				var line = new TerminalCell[columns];
				for (var i = 0; i < cells.Length; i++)
				{
					if (column >= columns)
					{
						lines.Insert(0, line);
						column = 0;
						line = new TerminalCell[columns];
					}
					line[column] = cells[i];
					column++;
				}
				lines.Insert(0, line);

				var attributes = new ArrayList();
				var back = -1;
				var fore = -1;
				var currentUnderline = ConsoleUnderline.None;
				for (var l = lines.Count - 1; l >= 0; l--)
				{
					var current = (TerminalCell[])lines[l];
					for (var m = 0; m < current.Length; m++)
					{
						if (back != current[m].BackColor)
						{
							back = current[m].BackColor;
							attributes.Add(TerminalPalette.dpjtq(back, false));
						}
						if (fore != current[m].ForeColor)
						{
							fore = current[m].ForeColor;
							attributes.Add(TerminalPalette.dpjtq(fore, true));
						}
						if (currentUnderline != current[m].Underline)
						{
							currentUnderline = current[m].Underline;
							// These are the ECMA-48 SGR codes: 24 turns underline off, 4 sets
							// single underline, 21 sets double underline.
							switch (currentUnderline)
							{
								case ConsoleUnderline.None:
									attributes.Add(24);
									break;
								case ConsoleUnderline.Single:
									attributes.Add(4);
									break;
								case ConsoleUnderline.Double:
									attributes.Add(21);
									break;
							}
						}
						if (attributes.Count > 0)
						{
							writer.Write("\u001b[{0}", attributes[0]);
							for (var j = 1; j < attributes.Count; j++)
							{
								writer.Write(";{0}", attributes[j]);
							}
							writer.Write("m");
							attributes.Clear();
						}
						var character = current[m].Character;
						writer.Write(character < ' ' ? ' ' : character);
					}
					// Every line ends with an attribute reset; all but the last add CRLF, with a
					// backspace before it on non-empty lines.
					if (l == 0)
					{
						writer.Write("\u001b[m");
					}
					else
					{
						writer.Write("\u001b[m{0}\r\n", (current.Length == 0) ? "" : "\b");
					}
					// Colors are forgotten after each reset, so the first cell of every line
					// states them again; the underline state carries over.
					back = (fore = -1);
				}
				writer.Flush();
			}
		}

		/// <summary>
		/// Writes the buffer as an XHTML page in the same line order as SaveText. Each run of equal
		/// colors gets a span with hex palette colors, underlined runs are wrapped in u, and spaces
		/// and control characters become &amp;nbsp;. The characters &lt; &gt; &amp; " are written
		/// as numeric entities, e.g. '&lt;' as &amp;#60;, and each line ends with &lt;br /&gt;.
		/// </summary>
		private void SaveHtml(Stream output, TerminalCell[] cells, bool includeHistory)
		{
			lock (syncRoot)
			{
				if (output == null)
				{
					throw new ArgumentNullException(nameof(output));
				}
				if (cells == null)
				{
					throw new ArgumentNullException(nameof(cells));
				}

				var writer = new StreamWriter(output);
				writer.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
				writer.WriteLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">");
				writer.WriteLine("<html xmlns=\"http://www.w3.org/1999/xhtml\">");
				writer.WriteLine("<head>");
				writer.WriteLine("<title>Terminal</title>");
				writer.WriteLine("</head>");
				writer.WriteLine("<body style=\"font-family: courier new; font-size: 11pt\">");
				writer.WriteLine();

				var lines = new ArrayList();
				if (includeHistory)
				{
					lines.AddRange(history);
				}

				var column = 0;
				var line = new TerminalCell[columns];
				for (var i = 0; i < cells.Length; i++)
				{
					if (column >= columns)
					{
						lines.Insert(0, line);
						column = 0;
						line = new TerminalCell[columns];
					}
					line[column] = cells[i];
					column++;
				}
				lines.Insert(0, line);

				var first = true;
				var back = 0;
				var fore = 0;
				var currentUnderline = ConsoleUnderline.None;
				for (var l = lines.Count - 1; l >= 0; l--)
				{
					var current = (TerminalCell[])lines[l];

					for (var m = 0; m < current.Length; m++)
					{
						if (back != current[m].BackColor || fore != current[m].ForeColor || first)
						{
							back = current[m].BackColor;
							fore = current[m].ForeColor;
							if (!first)
							{
								if (currentUnderline != ConsoleUnderline.None)
								{
									currentUnderline = ConsoleUnderline.None;
									writer.Write("</u>");
								}
								writer.Write("</span>");
							}
							var foreground = palette.GetColor(fore);
							var background = palette.GetColor(back);
							writer.Write("<span style=\"background-color: #{0:x2}{1:x2}{2:x2}; color: #{3:x2}{4:x2}{5:x2}\">", background.R, background.G, background.B, foreground.R, foreground.G, foreground.B);
						}
						if (currentUnderline != current[m].Underline || first)
						{
							if (!first)
							{
								if (currentUnderline != ConsoleUnderline.None)
								{
									writer.Write("</u>");
								}
							}
							currentUnderline = current[m].Underline;
							if (currentUnderline != ConsoleUnderline.None)
							{
								writer.Write("<u>");
							}
						}
						var character = current[m].Character;
						if (character <= ' ')
						{
							writer.Write("&nbsp;");
						}
						else
						{
							switch (character)
							{
								case '<':
								case '>':
								case '&':
								case '"':
									writer.Write("&#{0};", (int)character);
									break;
								default:
									writer.Write(character);
									break;
							}
						}
						first = false;
					}
					writer.WriteLine("<br />");
				}
				writer.WriteLine("</span>");
				writer.WriteLine();
				writer.WriteLine("</body>");
				writer.WriteLine("</html>");
				writer.Flush();
			}
		}

		/// <summary>
		/// Saves the shown buffer (vkmtg) or the swapped-out one (vaeom) in the requested format,
		/// with history when SaveHistory is set. Formats 20 to 24 throw NotSupportedException, with
		/// a message chosen by cpvbk.fhpet, and any other unknown format throws an argument
		/// exception. The inner save methods lock again, which the re-entrant lock allows.
		/// </summary>
		public void qjdji(Stream output, TerminalCaptureFormat format, TerminalCaptureOptions captureOptions, mmwcj textFont, qzosy buffer)
		{
			lock (syncRoot)
			{
				if (output == null)
				{
					throw new ArgumentNullException(nameof(output));
				}
				TerminalCell[] source;
				if (buffer == qzosy.vkmtg)
				{
					source = cells;
				}
				else
				{
					if (buffer != qzosy.vaeom)
					{
						throw ArgumentExceptionFactory.gestj(nameof(buffer), buffer, "Argument is out of range of valid values.");
					}
					source = alternateCells;
				}
				var includeHistory = (captureOptions & TerminalCaptureOptions.SaveHistory) != 0;
				switch (format)
				{
					case TerminalCaptureFormat.Text:
						SaveText(output, source, includeHistory);
						return;
					case TerminalCaptureFormat.Ansi:
						SaveAnsi(output, source, includeHistory, (captureOptions & TerminalCaptureOptions.SaveTerminalResolution) != 0);
						return;
					case TerminalCaptureFormat.Html:
						SaveHtml(output, source, includeHistory);
						return;
				}

				var formatNumber = (int)format;
				if (formatNumber >= FirstImageFormat && formatNumber <= LastImageFormat)
				{
					if (cpvbk.fhpet)
					{
						throw new NotSupportedException("Image saving is supported on Windows via Rebex.Terminal.Control assembly.");
					}
					throw new NotSupportedException("Image saving is not supported on this platform.");
				}
				throw ArgumentExceptionFactory.gestj(nameof(format), format, "Unknown capture format.");
			}
		}

		/// <summary>
		/// Calls canvas.ggxzi and then puts the IScreen cursor at 0,0 hidden.
		/// </summary>
		void xnvhd.jgjmq()
		{
			canvas.ggxzi();
			if (screen != null)
			{
				screen.SetCursorPosition(0, 0, false);
			}
		}

		/// <summary>
		/// Shows the IScreen cursor at its real position, or at 0,0 hidden when it is invisible or
		/// a wrap is pending (column at or past the width), then calls canvas.ciejq.
		/// </summary>
		void xnvhd.rvynq()
		{
			if (screen != null)
			{
				var x = cursor.X;
				var y = cursor.Y;
				var showCursor = cursorVisible;
				if (x >= columns)
				{
					showCursor = false;
				}
				if (!showCursor)
				{
					x = 0;
					y = 0;
				}
				screen.SetCursorPosition(x, y, showCursor);
			}
			canvas.ciejq();
		}
	}
}
