using System;

namespace Rebex.TerminalEmulation
{
	/// <summary>
	/// Kinds of <see cref="ScriptEvent"/> nodes: the combinators (And, Or, Not) and the leaves
	/// evaluated against received data, the screen, the clock or the channel state.
	/// </summary>
	internal enum ScriptEventType
	{
		And,
		Or,
		Not,
		Timeout,
		Prompt,
		Line,
		Char,
		Closed,
		AnyText,
		Text,
		TextOnScreen,
		TextOnCursorLine,
		Regex,
		TextAtPosition,
		TextInRegion,
		CursorAtPosition,
		CursorInArea,
		Delay,
		Duration,
	}

	/// <summary>
	/// Flags of a <see cref="ScriptEvent"/>. Internal marks the parts of the composite prompt event.
	/// </summary>
	[Flags]
	internal enum ScriptOptions
	{
		None = 0,
		Internal = 1,
	}
}
