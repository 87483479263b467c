/*
 * Declares small internal enums for processing and connection state, byte order, keys, logging,
 * colors, text layout, search and switches, plus a bit-flag feature set. Every member has an
 * explicit numeric value, and those numbers are what gets stored or compared when these enums are
 * cast to and from int.
 */
using System;

namespace Rebex.Internal {
	internal enum ProcessingState : int {
		Idle = 0,
		Running = 1,
		Stopped = 2,
	}

	internal enum ConnectionState : int {
		None = 0,
		Connecting = 1,
		Connected = 2,
		Authenticating = 3,
		Disconnecting = 4,
		Closed = 5,
	}

	[Flags]
	internal enum TransferFlags : int {
		None = 0,
		Force = 1,
	}

	/// <summary>
	/// Unknown is -1, so a zero-initialised ByteOrder matches no member.
	/// </summary>
	internal enum ByteOrder : int {
		Unknown = -1,
		LittleEndian = 1,
		BigEndian = 2,
	}

	internal enum SpecialKey : int {
		Up = 1,
		Down = 2,
		Left = 3,
		Right = 4,
		Home = 5,
		End = 6,
		Insert = 7,
		Delete = 8,
		PageUp = 9,
		PageDown = 10,
		Enter = 11,
		Backspace = 12,
		Tab = 13,
		BackTab = 14,
		Escape = 15,
		Pause = 16,
		Break = 17,
		PrintScreen = 18,
		NumLock = 19,
		ScrollLock = 20,
	}

	[Flags]
	internal enum WriteFlags : int {
		None = 0,
		Append = 1,
	}

	internal enum KeyFormat : int {
		Raw = 0,
		Encoded = 1,
	}

	internal enum KeySpec : int {
		Exchange = 1,
		Signature = 2,
	}

	internal enum LogTarget : int {
		None = 0,
		Console = 1,
		Debug = 2,
		File = 4,
		Event = 8,
	}

	/// <summary>
	/// The values skip 1 (0, 2, 3), so an int cast to ColorDepth must use these numbers, not a
	/// 0-based index.
	/// </summary>
	internal enum ColorDepth : int {
		Monochrome = 0,
		Colors16 = 2,
		Colors256 = 3,
	}

	internal enum LineWrap : int {
		None = 0,
		Soft = 1,
		Hard = 2,
	}

	internal enum TextAlignment : int {
		Left = 0,
		Center = 1,
		Right = 2,
	}

	internal enum SearchDirection : int {
		Forward = 0,
		Backward = 1,
	}

	internal enum SwitchMode : int {
		Off = 0,
		On = 1,
		Auto = 2,
	}

	/// <summary>
	/// Each member is a single bit, so sets combine with |. There are no members for bit 15 (32768)
	/// or bit 24 (16777216).
	/// </summary>
	[Flags]
	internal enum FeatureSet : int {
		Bit0 = 1,
		Bit1 = 2,
		Bit2 = 4,
		Bit3 = 8,
		Bit4 = 16,
		Bit5 = 32,
		Bit6 = 64,
		Bit7 = 128,
		Bit8 = 256,
		Bit9 = 512,
		Bit10 = 1024,
		Bit11 = 2048,
		Bit12 = 4096,
		Bit13 = 8192,
		Bit14 = 16384,
		Bit16 = 65536,
		Bit17 = 131072,
		Bit18 = 262144,
		Bit19 = 524288,
		Bit20 = 1048576,
		Bit21 = 2097152,
		Bit22 = 4194304,
		Bit23 = 8388608,
		Bit25 = 33554432,
	}

	internal enum CursorShape : int {
		Block = 0,
		Underline = 1,
		Bar = 2,
	}

	internal enum ScreenKind : int {
		Primary = 0,
		Alternate = 1,
	}
}
