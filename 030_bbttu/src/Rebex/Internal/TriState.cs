/*
 * Declares a three-valued setting: Off is 0, On is 1 and Auto is 2.
 */
using System.Diagnostics.CodeAnalysis;
using Rebex;
using Rebex.IO;
using Rebex.IO.FileSystem;

namespace Rebex.Internal {
	internal enum TriState : int {
		Off = 0,
		On = 1,
		Auto = 2,
	}
}
