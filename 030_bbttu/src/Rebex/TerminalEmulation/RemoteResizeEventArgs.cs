/*
 * Reports a new terminal size as columns and rows. Unlike the other event arguments here, handlers
 * can still change both values after construction.
 */
using System;

namespace Rebex.TerminalEmulation
{
	[Serializable]
	public class RemoteResizeEventArgs : EventArgs
	{
		private int columns;

		private int rows;

		public int Columns
		{
			get
			{
				return this.columns;
			}
			set
			{
				this.columns = value;
			}
		}

		public int Rows
		{
			get
			{
				return this.rows;
			}
			set
			{
				this.rows = value;
			}
		}

		public RemoteResizeEventArgs(int columns, int rows)
		{
			this.columns = columns;
			this.rows = rows;
		}
	}
}
