/*
 * Holds a rectangular block of terminal cells in one flat row-major array and gives bounds-checked
 * access by column and row.
 */
using System;

namespace Rebex.TerminalEmulation
{
	[Serializable]
	public class TerminalScreenRegion
	{
		private TerminalCell[] cells;

		private int width;

		private int height;

		internal TerminalCell[] Cells
		{
			get
			{
				return this.cells;
			}
		}

		public int Width
		{
			get
			{
				return this.width;
			}
		}

		public int Height
		{
			get
			{
				return this.height;
			}
		}

		public TerminalCell this[int column, int row]
		{
			get
			{
				return this.GetCell(column, row);
			}
		}

		public TerminalCell GetCell(int column, int row)
		{
			this.CheckPosition(column, row);
			// Row-major index: in a region 80 wide, column 5 of row 2 is element 2 * 80 + 5 = 165.
			return this.cells[row * this.width + column];
		}

		private void CheckPosition(int column, int row)
		{
			if (column < 0 || column >= this.width)
			{
				throw ArgumentErrors.OutOfRange("column", column, "Argument is out of range of valid values.");
			}
			if (row < 0 || row >= this.height)
			{
				throw ArgumentErrors.OutOfRange("row", row, "Argument is out of range of valid values.");
			}
		}

		internal TerminalScreenRegion(int width, int height)
		{
			this.width = width;
			this.height = height;
			// Allocates width times height default cells. A zero width or height gives an empty
			// region where every GetCell call throws.
			this.cells = new TerminalCell[width * height];
		}
	}
}
