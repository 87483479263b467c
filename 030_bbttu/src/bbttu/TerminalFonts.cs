using System;
using System.Drawing;

namespace Rebex.Windows.Forms
{
	/// <summary>
	/// Base of the public classes that wrap a native (GDI) object.
	/// </summary>
	public abstract class ObjectWrapper
	{
	}
}

namespace Rebex.TerminalEmulation.Providers
{
	/// <summary>
	/// Facts about the system the terminal runs on.
	/// </summary>
	internal static class PlatformServices
	{
		public static bool IsWindows
		{
			get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
		}
	}

	/// <summary>
	/// A terminal font as its provider holds it: the size of one character cell in pixels.
	/// </summary>
	internal abstract class TerminalFontInternal : IDisposable
	{
		public abstract int Width { get; }

		public abstract int Height { get; }

		public abstract void Dispose();
	}
}

namespace bbttu
{
	/// <summary>
	/// A terminal font that draws its glyphs: cell width and height, and a reset of the cached
	/// drawing state for a new device context.
	/// </summary>
	internal abstract class wpmmo : Rebex.TerminalEmulation.Providers.TerminalFontInternal
	{
		public abstract int eqnof { get; }

		public abstract int lllsf { get; }

		public abstract void icxue();

		public sealed override int Width
		{
			get { return eqnof; }
		}

		public sealed override int Height
		{
			get { return lllsf; }
		}
	}

	/// <summary>
	/// Text attributes of a cell as the glyph drawing reads them: the low two bits choose the font
	/// style (bold 1, italic 2); underline and the other decoration bit make blanks drawn as text.
	/// </summary>
	[Flags]
	internal enum uauru
	{
		/// <summary>Underline.</summary>
		xntne = 4,
		/// <summary>Underline, as one of the decorations (the same bit as xntne).</summary>
		xlmnb = xntne,
		/// <summary>The other decoration.</summary>
		kswgv = 8,
	}

	/// <summary>
	/// A surface that fills rectangles with a colour (ARGB).
	/// </summary>
	internal interface ulctt
	{
		void lcftw(int x, int y, int width, int height, int color);
	}
}
