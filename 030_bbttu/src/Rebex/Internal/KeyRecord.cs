/*
 * Defines a sequential-layout struct that groups a name with key, IV and MAC byte arrays.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Rebex;
using Rebex.IO;
using Rebex.TerminalEmulation;

namespace Rebex.Internal {
	[StructLayout(LayoutKind.Sequential)]
	internal struct KeyRecord {
		public string Name;
		public byte[] Key;
		public byte[] IV;
		public byte[] Mac;
	}

}
