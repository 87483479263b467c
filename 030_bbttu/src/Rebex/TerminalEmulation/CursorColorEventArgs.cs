using System;

namespace Rebex.TerminalEmulation {
	/// <summary>
	/// Provides information about color and character switch for cursor.
	/// </summary>
	[Serializable]
	public class CursorColorEventArgs : EventArgs {
		/// <summary>
		/// Colours are plain integers here; the shown code does not map them to any palette.
		/// </summary>
		bool blink;
		int cellFore, cellBack, fore, back;
		bool selected;

		/// <summary>
		/// Gets state of blink.
		/// </summary>
		public bool Blink {
			get { return this.blink; }
			private set { this.blink = value; }
		}
		/// <summary>
		/// Gets foreground color of a cell.
		/// </summary>
		public int CellForeColor {
			get { return this.cellFore; }
			private set { this.cellFore = value; }
		}
		/// <summary>
		/// Gets background color of a cell.
		/// </summary>
		public int CellBackColor {
			get { return this.cellBack; }
			private set { this.cellBack = value; }
		}
		/// <summary>
		/// Gets or sets foreground color of cursor.
		/// </summary>
		public int ForeColor {
			// Only the cursor colours are settable; the cell colours and selection state stay
			// fixed once constructed.
			get { return this.fore; }
			set { this.fore = value; }
		}
		/// <summary>
		/// Gets or sets background color of cursor.
		/// </summary>
		public int BackColor {
			get { return this.back; }
			set { this.back = value; }
		}
		/// <summary>
		/// Gets a value indicating whether the cell containing cursor is selected.
		/// </summary>
		public bool IsSelected {
			get { return this.selected; }
			private set { this.selected = value; }
		}

		internal CursorColorEventArgs(bool blinkState, int cellFore, int cellBack, int fore, int back, bool selected) {
			this.Blink = blinkState;
			this.CellForeColor = cellFore;
			this.CellBackColor = cellBack;
			this.ForeColor = fore;
			this.BackColor = back;
			this.IsSelected = selected;
		}
	}
}
