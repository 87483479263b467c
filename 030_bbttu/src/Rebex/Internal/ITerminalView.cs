/*
 * Extends the screen contract for a view that renders through an IScreenRenderer, adding visible
 * size, line-level access to TerminalCell arrays, change and resize events, a title, bell, reset
 * and scrollback clearing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Windows.Forms;
using Rebex;
using Rebex.IO;
using Rebex.TerminalEmulation;

namespace Rebex.Internal {
	internal interface ITerminalView : ITerminalScreen {

		int VisibleColumns { get; }
		int VisibleRows { get; }
		object SyncRoot { get; }
		IScreenRenderer Renderer { get; set; }

		event EventHandler Changed;
		event EventHandler Resized;

		TerminalCell[] BlankLine { get; }

		TerminalCell[] GetLine(int index);

		void SetLine(int index, TerminalCell[] newval);

		void SetTitle(string caption);

		void AppendText(int y, int startx, int endx, StringBuilder sb);

		void BeginUpdate();

		void EndUpdate();

		void Invalidate();

		void Reset();

		void Bell();

		void ClearScrollback();
	}
}
