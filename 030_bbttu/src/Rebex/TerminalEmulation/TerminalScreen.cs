using System;
using System.Text;

using bbttu;

namespace Rebex.TerminalEmulation
{
    /// <summary>
    /// Represents a screen of the <see cref="TerminalControl"/> which stores the drawning region and other drawning related information.
    /// </summary>
    public class TerminalScreen
    {
        private readonly xnvhd screenBuffer;
        private readonly qzvqh bufferedConsole;
        private readonly fcjuf dataProcessor;

        internal void ntbyd(TerminalOptions options)
        {
            dataProcessor.cwahg = options;
        }

        internal TerminalScreen(xnvhd console, qzvqh bufferingConsole)
        {
            screenBuffer = console;
            bufferedConsole = bufferingConsole;
            // The processor writes its parsed output into the buffering console, not straight into
            // the screen buffer.
            dataProcessor = new kbetp(bufferedConsole, new NullChannel());
        }

        /// <summary>
        /// Gets the number of columns in the screen region.
        /// </summary>
        /// <value>The number of columns in the screen region.</value>
        [CLSCompliant(false)]
        public int Columns { get { return screenBuffer.rpwkl; } }

        /// <summary>
        /// Gets the number of rows in the screen region.
        /// </summary>
        /// <value>The number of rows in the screen region.</value>
        [CLSCompliant(false)]
        public int Rows { get { return screenBuffer.ivuvq; } }

        /// <summary>
        /// Gets the column position of the cursor within the screen buffer.
        /// </summary>
        /// <value>The column position of the cursor within the screen buffer.</value>
        public int CursorLeft
        {
            // Each cursor read is followed by dseet on the buffering console, the same call that
            // ends every other operation on it in this class.
            get
            {
                int result = bufferedConsole.qbqmh;
                bufferedConsole.dseet();
                return result;
            }
        }

        /// <summary>
        /// Gets the row position of the cursor within the screen buffer.
        /// </summary>
        /// <value>The row position of the cursor within the screen buffer.</value>
        public int CursorTop
        {
            get
            {
                int result = bufferedConsole.rivar;
                bufferedConsole.dseet();
                return result;
            }
        }

        /// <summary>
        /// Returns the column count read during the check, so callers compute row-major indexes
        /// from the same value they validated against.
        /// </summary>
        private int CheckPosition(int column, int row)
        {
            int columns = screenBuffer.rpwkl;
            int rows = screenBuffer.ivuvq;

            if (column < 0 || column >= columns)
                throw ArgumentErrors.OutOfRange("column", column, "Argument is out of range of valid values.");

            if (row < 0 || row >= rows)
                throw ArgumentErrors.OutOfRange("row", row, "Argument is out of range of valid values.");

            return columns;
        }

        /// <summary>
        /// The top-left corner must be on the screen, and the region must fit inside it; a width or
        /// height of zero passes.
        /// </summary>
        private int CheckScreenRegion(int column, int row, int width, int height)
        {
            int columns = CheckPosition(column, row);

            if (width < 0)
                throw ArgumentErrors.OutOfRange("width", width, "Argument is out of range of valid values.");

            if (height < 0)
                throw ArgumentErrors.OutOfRange("height", height, "Argument is out of range of valid values.");

            // Column plus width may equal the column count: column 70 with width 10 on 80 columns
            // ends exactly at the border.
            if (column + width > columns)
                throw ArgumentErrors.OutOfRange("width", width, "Sum of the column and width refers beyond the screen border.");

            if (row + height > screenBuffer.ivuvq)
                throw ArgumentErrors.OutOfRange("height", height, "Sum of the row and height refers beyond the screen border.");

            return columns;
        }

        /// <summary>
        /// Same rules as the screen check, except that row may be negative, down to minus the
        /// history line count, so the region can reach into scrollback.
        /// </summary>
        private int CheckHistoryRegion(int column, int row, int width, int height)
        {
            int columns = screenBuffer.rpwkl;
            int rows = screenBuffer.ivuvq;

            if (column < 0 || column >= columns)
                throw ArgumentErrors.OutOfRange("column", column, "Argument is out of range of valid values.");

            // A negative row is allowed here; its lower limit is checked further down against the
            // history size.
            if (row >= rows)
                throw ArgumentErrors.OutOfRange("row", row, "Argument is out of range of valid values.");

            if (width < 0)
                throw ArgumentErrors.OutOfRange("width", width, "Argument is out of range of valid values.");

            if (height < 0)
                throw ArgumentErrors.OutOfRange("height", height, "Argument is out of range of valid values.");

            if (row < -screenBuffer.tkluc)
                throw ArgumentErrors.OutOfRange("row", row, "Argument is out of range of valid values.");

            if (column + width > columns)
                throw ArgumentErrors.OutOfRange("width", width, "Sum of the column and width refers beyond the screen border.");

            // The region may start in history and run into the visible screen, but it must not go
            // past the bottom screen row.
            if (row + height > screenBuffer.ivuvq)
                throw ArgumentErrors.OutOfRange("height", height, "Sum of the row and height refers beyond the screen border.");

            return columns;
        }

        /// <summary>
        /// Copies a specified source screen region to a specified destination screen region.
        /// </summary>
        /// <param name="sourceLeft">The leftmost column of the screen region that is copied.</param>
        /// <param name="sourceTop">The topmost row of the screen region that is copied.</param>
        /// <param name="sourceWidth">The number of columns in the screen region that is copied.</param>
        /// <param name="sourceHeight">The number of rows in the screen region that is copied.</param>
        /// <param name="targetLeft">The leftmost column of the region into which the source screen range is copied.</param>
        /// <param name="targetTop">The topmost row of the region into which the contents of the source screen range are copied.</param>
        [CLSCompliant(false)]
        public void MoveBufferArea(int sourceLeft, int sourceTop, int sourceWidth, int sourceHeight, int targetLeft, int targetTop)
        {
            // Both the source and the target rectangles must lie fully on the visible screen, and
            // they share one width and height.
            CheckScreenRegion(sourceLeft, sourceTop, sourceWidth, sourceHeight);
            CheckScreenRegion(targetLeft, targetTop, sourceWidth, sourceHeight);

            bufferedConsole.jtwtv(sourceLeft, sourceTop, sourceWidth, sourceHeight, targetLeft, targetTop);
            bufferedConsole.dseet();
        }

        /// <summary>
        /// Clears the history and content of the screen.
        /// </summary>
        public void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// Clears the history and/or content of the screen.
        /// </summary>
        /// <param name="clearHistory">If set to true, the history is also cleared.</param>
        public void Clear(bool clearHistory)
        {
            // Passing true clears the scrollback history as well as the screen; false passes the
            // default flag value.
            bufferedConsole.votvl(clearHistory ? zuyfp.ieyfv : default(zuyfp));

            bufferedConsole.olpkc(0, 0);
            bufferedConsole.dseet();
        }

        /// <summary>
        /// Sets the position of the cursor.
        /// </summary>
        /// <param name="column">The column position of the cursor.</param>
        /// <param name="row">The row position of the cursor.</param>
        [CLSCompliant(false)]
        public void SetCursorPosition(int column, int row)
        {
            CheckPosition(column, row);
            bufferedConsole.olpkc(column, row);
            bufferedConsole.dseet();
        }

        /// <summary>
        /// Gets the fragment of the screen resp. history.
        /// </summary>
        /// <param name="column">The leftmost column of the region.</param>
        /// <param name="row">The topmost row of the region</param>
        [CLSCompliant(false)]
        public TerminalCell GetCell(int column, int row)
        {
            int columns = CheckHistoryRegion(column, row, 1, 1);

            // Rows 0 and above address the visible screen as a flat row-major array; for example,
            // with 80 columns, cell (5, 2) is index 2 * 80 + 5 = 165.
            if (row >= 0)
                return screenBuffer.tliwl[row * columns + column];

            // Negative rows address scrollback history: row -1 maps to history line 0, row -3 to
            // history line 2.
            return GetHistoryCell(column, -row - 1);
        }

        /// <summary>
        /// History lines can be shorter than the screen width, so a column past the stored length
        /// reads as a blank cell with background 0 and foreground 7.
        /// </summary>
        private TerminalCell GetHistoryCell(int column, int historyLine)
        {
            var line = screenBuffer.amojp(historyLine);
            if (column < line.Length)
                return line[column];

            TerminalCell cell = default(TerminalCell);
            cell.Character = ' ';
            cell.BackColor = 0;
            cell.ForeColor = 7;

            return cell;
        }

        /// <summary>
        /// Gets a <see cref="TerminalScreenRegion"/> containing the region of the screen specified by the column, row, width, and height parameters.
        /// </summary>
        /// <param name="column">The leftmost column of the region.</param>
        /// <param name="row">The topmost row of the region.</param>
        /// <param name="width">The number of columns in the fragment.</param>
        /// <param name="height">The number of rows in the fragment.</param>
        /// <returns>TerminalScreenRegion containing the region of the screen specified by the column, row, width, and height parameters.</returns>
        public TerminalScreenRegion GetRegion(int column, int row, int width, int height)
        {
            int columns = CheckScreenRegion(column, row, width, height);

            // Only the visible screen can be copied here; history rows are rejected by the screen
            // check.
            var result = new TerminalScreenRegion(width, height);
            for (int h = 0; h < height; h++)
                Array.Copy(screenBuffer.tliwl, (row + h) * columns + column, result.Cells, h * width, width);

            return result;
        }

        /// <summary>
        /// Gets an array of strings containing the text of the specified screen region.
        /// </summary>
        /// <param name="column">The leftmost column of the region.</param>
        /// <param name="row">The topmost row of the region.</param>
        /// <param name="width">The number of columns in the fragment.</param>
        /// <param name="height">The number of rows in the fragment.</param>
        /// <returns>An array of strings containing the text of the specified screen region.</returns>
        [CLSCompliant(false)]
        public string[] GetRegionText(int column, int row, int width, int height)
        {
            int columns = CheckHistoryRegion(column, row, width, height);

            string[] lines = new string[height];
            StringBuilder sb = new StringBuilder();

            for (int r = row; r < row + height; r++)
            {
                // Lines above row 0 come from history; a line shorter than the region is padded
                // with spaces up to the requested width.
                TerminalCell[] history = null;
                if (r < 0)
                    history = screenBuffer.amojp(-r - 1);

                // One builder is reused for every row, so it is emptied before each row.
                sb.Length = 0;

                for (int c = column; c < column + width; c++)
                {
                    if (r >= 0)
                    {
                        sb.Append(screenBuffer.tliwl[r * columns + c].Character);
                    }
                    else
                    {
                        // When no history line is returned, the row's text stays empty instead of
                        // being padded.
                        if (history == null)
                            break;

                        if (c < history.Length)
                            sb.Append(history[c].Character);
                        else
                            sb.Append(' ');
                    }
                }

                lines[r - row] = sb.ToString();
            }

            return lines;
        }

        /// <summary>
        /// Writes the specified value into a specified position in the screen buffer.
        /// </summary>
        /// <param name="column">The leftmost column of the region.</param>
        /// <param name="row">The topmost row of the region.</param>
        /// <param name="cell">A value to write.</param>
        [CLSCompliant(false)]
        public void SetCell(int column, int row, TerminalCell cell)
        {
            int columns = CheckHistoryRegion(column, row, 1, 1);

            // Characters below 32, 0x7F and the ranges 0x84-0x97 and 0x9B-0x9F are stored as a
            // space, so a cell written directly never holds one of these control characters.
            if (cell.Character < 32 || cell.Character == 0x7f || (cell.Character >= 0x84 && cell.Character <= 0x97) || (cell.Character >= 0x9b && cell.Character <= 0x9f))
                cell.Character = ' ';

            if (row >= 0)
                screenBuffer.tliwl[row * columns + column] = cell;
            else
                SetHistoryCell(column, -row - 1, cell);
        }

        /// <summary>
        /// Writing past the end of a short history line replaces it with a longer line padded with
        /// blank cells, so the line ends exactly at the written column.
        /// </summary>
        private void SetHistoryCell(int column, int historyLine, TerminalCell cell)
        {
            var currentLine = screenBuffer.amojp(historyLine);
            if (column < currentLine.Length)
            {
                currentLine[column] = cell;
                return;
            }

            // The new line is only as long as needed: writing column 9 into a 4-cell line gives 10
            // cells, with columns 4 to 8 blank.
            var newLine = new TerminalCell[column + 1];

            Array.Copy(currentLine, 0, newLine, 0, currentLine.Length);
            for (int c = currentLine.Length; c < newLine.Length; c++)
            {
                newLine[c].Character = ' ';
                newLine[c].BackColor = 0;
                newLine[c].ForeColor = 7;
            }

            newLine[column] = cell;

            // The lengthened array has to be stored back into the history, because a new array was
            // created rather than the existing one being grown.
            screenBuffer.xkpcg(historyLine, newLine);
        }

        /// <summary>
        /// Writes the specified string value, followed by the current line terminator, to the screen buffer.
        /// </summary>
        /// <param name="value">A value to write.</param>
        public void WriteLine(string value)
        {
            StringBuilder sb = new StringBuilder();
            // A null value still writes the line terminator.
            if (value != null)
                sb.Append(value);

            // CR LF is appended so the cursor goes back to column 0 and also moves down a line.
            sb.Append("\r\n");

            WriteCore(sb);
        }

        /// <summary>
        /// Writes the specified string value to the screen buffer.
        /// </summary>
        /// <param name="value">A value to write.</param>
        public void Write(string value)
        {
            if (value == null)
                return;

            StringBuilder sb = new StringBuilder(value);

            WriteCore(sb);
        }

        /// <summary>
        /// Every character passes through the terminal data processor one by one, so escape
        /// sequences in the text are interpreted, not shown literally.
        /// </summary>
        private void WriteCore(StringBuilder text)
        {
            for (int i = 0; i < text.Length; i++)
                dataProcessor.nuqij(text[i]);

            // cxlph runs once per write, after the whole text has been processed.
            bufferedConsole.cxlph();
        }

        /// <summary>
        /// Writes the text representation of the specified array of objects to the screen buffer, using the specified format information.
        /// </summary>
        /// <param name="format">A composite format string.</param>
        /// <param name="args">Zero or more objects to write using format.</param>
        [CLSCompliant(false)]
        public void Write(string format, params object[] args)
        {
            if (format == null)
                throw new ArgumentNullException("format");

            if (args == null)
                throw new ArgumentNullException("args");

            // Formatting uses the current culture, the same as the shared format provider.
            Write(String.Format(System.Globalization.CultureInfo.CurrentCulture, format, args));
        }

        /// <summary>
        /// Writes the text representation of the specified array of objects, followed by the current line terminator, to the screen buffer, using the specified format information.
        /// </summary>
        /// <param name="format">A composite format string.</param>
        /// <param name="args">Zero or more objects to write using format.</param>
        [CLSCompliant(false)]
        public void WriteLine(string format, params object[] args)
        {
            if (format == null)
                throw new ArgumentNullException("format");

            if (args == null)
                throw new ArgumentNullException("args");

            WriteLine(String.Format(System.Globalization.CultureInfo.CurrentCulture, format, args));
        }

        /// <summary>
        /// Writes the specified value to the screen buffer.
        /// </summary>
        /// <param name="value">A value to write.</param>
        public void Write(object value)
        {
            if (value != null)
                Write(value.ToString());
        }

        /// <summary>
        /// Writes the specified value, followed by the current line terminator, to the screen buffer.
        /// </summary>
        /// <param name="value">A value to write.</param>
        public void WriteLine(object value)
        {
            if (value == null)
                WriteLine();
            else
                WriteLine(value.ToString());
        }

        /// <summary>
        /// Writes a line terminator to the screen buffer.
        /// </summary>
        public void WriteLine()
        {
            WriteLine("");
        }

        /// <summary>
        /// Sink for anything the data processor sends back, such as replies to terminal queries;
        /// writing to the screen has no connection, so all of it is discarded.
        /// </summary>
        private class NullChannel : ilvhu
        {
            void ilvhu.ligje(string text)
            {
            }

            void ilvhu.gihtl(byte[] buffer, int offset, int count)
            {
            }

            void ilvhu.cwcza(int count)
            {
            }

            void ilvhu.cyiph()
            {
            }

            /// <summary>
            /// Both flags report true, so the processor treats this sink as available.
            /// </summary>
            bool ilvhu.qfhid { get { return true; } }

            bool ilvhu.riuel { get { return true; } }
        }
    }
}
