/*
 * Declares internal enums and small types for terminal and serial-line settings, key-blob magic
 * values, control and function keys, palette colors, status codes and bit-flag presets, plus a
 * segment-callback delegate and an explicit-layout struct. The flag enums combine with |, and some
 * of their members are defined as unions of other members.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Security;

#pragma warning disable 1591

namespace Rebex.Internal {
	internal enum EccKeyBlobMagic : int {

		None = 0,

		EcdsaCurve = 0x45435300,

		EcdhCurve = 0x45434B00,

		EcdsaPublicGeneric = 0x45434450,

		EcdsaPrivateGeneric = 0x45434456,

		EcdhPublicGeneric = 0x45434B50,

		EcdhPrivateGeneric = 0x45434B56,

		EcdsaGeneric = 0x45434400,

		/// <summary>
		/// EcdhPrefix is EcdhCurve shifted right by 8 bits (0x45434B00 &gt;&gt; 8). It therefore
		/// equals any ECDH value here shifted the same way; for example, EcdhPublicGeneric &gt;&gt;
		/// 8 gives 0x45434B.
		/// </summary>
		EcdhPrefix = 0x45434B,
	}

	internal enum TrackingMode {

		None = 0,

		Basic = 1,

		Full = 2,
	}
	internal enum CursorLock {

		Unlocked = 0,

		Locked = 1,

		LockedWithNotice = 2,
	}
	internal enum ScrollAxis {

		Vertical = 0,

		Horizontal = 1
	}
	internal enum ModeAction {

		Set = 0,

		Reset = 1,

		Save = 2
	}
	[Flags]
	internal enum FlowControl : int {
		Disabled = 1,

		RtsCts = 2,

		DtrDsr = 4,

		XonXoff = 8,

		Internal1 = 16,
		Internal2 = 32,
		Internal3 = 64,
	}
	[Flags]
	internal enum LineStatus : int {

		Hardware = 1,

		CarrierDetect = 2,

		ClearToSend = 4,

		Xon = 32,

		Xoff = 512,

		Winsock = 1024,

		/// <summary>
		/// All works out to 1 | 2 | 4 | 32 | 512 | 1024 = 1575.
		/// </summary>
		All = Hardware | CarrierDetect | ClearToSend | Xon | Xoff | Winsock,
	}

	/// <summary>
	/// Each value is the letter's position in the alphabet, matching the ASCII control codes: CtrlC
	/// is 3, CtrlM is 13, and Escape follows CtrlZ at 27.
	/// </summary>
	internal enum ControlKey : int {

		CtrlA = 1,
		CtrlB = 2,
		CtrlC = 3,
		CtrlD = 4,
		CtrlE = 5,
		CtrlF = 6,
		CtrlG = 7,
		CtrlH = 8,
		CtrlI = 9,
		CtrlJ = 10,
		CtrlK = 11,
		CtrlL = 12,
		CtrlM = 13,
		CtrlN = 14,
		CtrlO = 15,
		CtrlP = 16,
		CtrlQ = 17,
		CtrlR = 18,
		CtrlS = 19,
		CtrlT = 20,
		CtrlU = 21,
		CtrlV = 22,
		CtrlW = 23,
		CtrlX = 24,
		CtrlY = 25,
		CtrlZ = 26,
		Escape = 27,
	}
	internal enum StatusCode : int {
		Aborted = -4,
		TimedOut = -3,
		ConnectionLost = -2,
		Failed = -1,
		Code1 = 1,
		Code2 = 2,
		Code3 = 3,
		Code4 = 4,
		Code5 = 5,
		Code6 = 6,
		Code10 = 10,
		Code16 = 16,
		Code17 = 17,
		Code12 = 12,
		Code19 = 19,
		Code20 = 20,
		Code22 = 22,
		Code23 = 23,
		Code24 = 24,
		Code25 = 25,
		Code26 = 26,
		Code27 = 27,
		Code28 = 28,
		Code30 = 30,
	}
	internal delegate int SegmentHandler<T> (ArraySegment<T> segment);
	[StructLayout(LayoutKind.Explicit)]
	internal struct ArrayUnion {
		[FieldOffset(0)]
		public byte[] Bytes;

		[FieldOffset(0)]
		public ulong[] UInt64s;

		[FieldOffset(0)]
		public uint[] UInt32s;
	}
	/// <summary>
	/// Each bright color is its base color plus 8; for example, BrightRed is 9, which is Red (1) +
	/// 8.
	/// </summary>
	internal enum PaletteColor : int {

		Black = 0,
		Red = 1,
		Green = 2,
		Yellow = 3,
		Blue = 4,
		Magenta = 5,
		Cyan = 6,
		White = 7,
		BrightBlack = 8,
		BrightRed = 9,
		BrightGreen = 10,
		BrightYellow = 11,
		BrightBlue = 12,
		BrightMagenta = 13,
		BrightCyan = 14,
		BrightWhite = 15,
	}
	[Flags]
	internal enum ProcessingFlags : int {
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
		Bit10 = 0x400,
		Bit15 = 0x8000,
		/// <summary>
		/// The presets are bit unions: PresetA = 1 | 32 = 33, PresetC = 1 | 32 | 64 = 97, and
		/// PresetE = 1024 | 16 | 8 | 4 = 1052.
		/// </summary>
		PresetA = Bit0 | Bit5,
		PresetB = Bit0 | Bit6,
		PresetC = Bit0 | Bit5 | Bit6,
		PresetD = Bit0 | Bit6 | Bit7,
		PresetE = Bit10 | Bit4 | Bit3 | Bit2,
	}
	internal enum FunctionKey : int {
		F1 = 1,
		F2 = 2,
		F3 = 3,
		F4 = 4,
		F5 = 5,
		F6 = 6,
		F7 = 7,
		F8 = 8,
		F9 = 9,
		F10 = 10,
		F11 = 11,
		F12 = 12,
		F13 = 13,
		F14 = 14,
		F15 = 15,
		F16 = 16,
		F17 = 17,
		F18 = 18,
		F19 = 19,
	}
	[Flags]
	internal enum TransferDirection : int {
		Input = 1,
		Output = 2,
		/// <summary>
		/// Both equals Input | Output (1 | 2).
		/// </summary>
		Both = 3
	}
}
