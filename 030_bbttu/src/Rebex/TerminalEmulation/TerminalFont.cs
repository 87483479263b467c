using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;

using Rebex.TerminalEmulation.Providers;

namespace Rebex.TerminalEmulation {
	/// <summary>
	/// Defines the font used for the common terminals.
	/// </summary>
	public sealed class TerminalFont : Rebex.Windows.Forms.ObjectWrapper, IDisposable {
		readonly TerminalFontInternal native;
		readonly int charWidth, charHeight;
		static readonly TerminalFont defaultFont;

		internal TerminalFontInternal Native {
			get { return this.native; }
		}

		/// <summary>
		/// The native font as the canvases draw with it.
		/// </summary>
		internal bbttu.wpmmo hwkii {
			get { return this.native as bbttu.wpmmo; }
		}

		/// <summary>
		/// Every public constructor wraps a GDI font (GdiGlyphFont) and funnels through here; the native
		/// font is owned and disposed by this wrapper.
		/// </summary>
		TerminalFont(TerminalFontInternal native) {
			Debug.Assert(native != null);
			this.native = native;
			// Cell size is read from the native font once and cached, so Width and Height never
			// change for this instance.
			this.charHeight = native.Height;
			this.charWidth = native.Width;
		}

		internal TerminalFont(System.Drawing.Font value)
			: this(new bbttu.GdiGlyphFont(value)) {
		}

		/// <summary>
		/// Initializes new instance of <see cref="TerminalFont"/> class.
		/// </summary>
		/// <param name="info">Font information</param>
		public TerminalFont(TerminalFontInfo info)
			: this(new bbttu.GdiGlyphFont(info)) {
		}

		/// <summary>
		/// Initializes a new instance of <see cref="TerminalFont"/> class with specified family name and size.
		/// </summary>
		/// <param name="familyName">Family name</param>
		/// <param name="emSize">Font size</param>
		public TerminalFont(string familyName, float emSize)
			: this(new bbttu.GdiGlyphFont(familyName, emSize)) {
		}

		/// <summary>
		/// Initializes a new instance of <see cref="TerminalFont"/> class with specified family and size.
		/// </summary>
		/// <param name="family">Family</param>
		/// <param name="emSize">Font size</param>
		public TerminalFont(FontFamily family, float emSize)
			: this(new bbttu.GdiGlyphFont(family, emSize)) {
		}

		internal static TerminalFont Default {
			get { return defaultFont; }
		}

		/// <summary>
		/// The shared default is built once per process and is never disposed here.
		/// </summary>
		static TerminalFont() {
			defaultFont = new TerminalFont(bbttu.GdiGlyphFont.opgby);
		}

		/// <summary>
		/// Gets the width of a character cell.
		/// </summary>
		public int Width {
			get { return this.charWidth; }
		}

		/// <summary>
		/// Gets the height of a character cell.
		/// </summary>
		public int Height {
			get { return this.charHeight; }
		}

		/// <summary>
		/// Creates a new <see cref="TerminalFont"/> from the specified DOS font data.
		/// </summary>
		/// <param name="font">DOS font data</param>
		public static TerminalFont FromDosFont(byte[] font) {
			// Spacing is turned on when no value is given, which matches calling the overload
			// below with true.
			return new TerminalFont(new bbttu.GdiGlyphFont(font, true));
		}

		/// <summary>
		/// Creates a new <see cref="TerminalFont"/> from the specified DOS font data.
		/// </summary>
		/// <param name="font">DOS font data</param>
		/// <param name="spacing">A value indicating whether spacing should be applied</param>
		public static TerminalFont FromDosFont(byte[] font, bool spacing) {
			return new TerminalFont(new bbttu.GdiGlyphFont(font, spacing));
		}

		/// <summary>
		/// Determines whether the font family with the specified name is supported.
		/// </summary>
		/// <param name="familyName">Family name</param>
		public static bool IsSupportedFamily(string familyName) {
			return bbttu.GdiGlyphFont.vmsvl(familyName);
		}

		/// <summary>
		/// Determines whether the specified font family is supported.
		/// </summary>
		/// <param name="family">Family</param>
		public static bool IsSupportedFamily(FontFamily family) {
			return bbttu.GdiGlyphFont.znisa(family);
		}

		/// <summary>
		/// Releases all resources used by the font.
		/// </summary>
		public void Dispose() {
			// Disposing releases the native font, while the cached Width and Height stay readable
			// afterwards.
			this.native.Dispose();
			GC.SuppressFinalize(this);
		}
	}
}
