/*
 * Declares internal enums for mouse report mode and layered option levels.
 */
using System;


namespace Rebex.Internal {
	internal enum MouseReportMode {
		Normal = 1,
		Extended = 2
	}
	[Flags]
	internal enum OptionFlags : int {
		None = 0,
		Basic = 1,
		Extended = 3,
		Full = 5,
	}
}
