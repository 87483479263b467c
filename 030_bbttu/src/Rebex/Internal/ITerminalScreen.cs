/*
 * Describes the state and primitive operations of a character-cell terminal screen. The state
 * covers cursor position and visibility, current style and colors, insert and pointer modes, size,
 * scroll region and scrollback. The operations cover writing a character, erasing and copying
 * rectangular areas, applying modes, scrolling, and handling action requests and screen events.
 */
using System.Diagnostics.CodeAnalysis;

namespace Rebex.Internal {
	internal interface ITerminalScreen {

		ScrollAxis ScrollAxis { get; }
		int CursorX { get; set; }
		int CursorY { get; set; }
		Rebex.TerminalEmulation.ConsoleUnderline Underline { get; set; }
		TextStyle CurrentStyle { get; set; }
		TextColors CurrentColors { get; set; }
		bool CursorVisible { get; set; }
		bool InsertMode { get; set; }
		PointerMode PointerMode { get; set; }

		int Columns { get; }
		int Rows { get; }

		int ScrollRegionTop { get; }
		int ScrollRegionBottom { get; }
		int ScrollRegionLeft { get; }
		int ScrollRegionRight { get; }
		int ScrollbackLength { get; }

		void SetCursorPosition(int x, int y);
		void MoveCursor(int x, int y);
		void WriteChar(char c);

		void Erase(int x1, int y1, int x2, int y2);
		void CopyArea(int x1, int y1, int x2, int y2, int cols, int rows);
		void ApplyMode(ModeAction mode);
		void Scroll(ScrollAxis scroll, bool down);
		void RequestAction(Rebex.TerminalEmulation.ActionRequestEventArgs e);
		void ProcessEvent(ScreenEventData e);
	}
}
