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

	/// <summary>
	/// Terminal font on GDI+ (System.Drawing): a monospaced font family at a size, or a DOS bitmap
	/// font (256 glyphs of 8 pixels wide, one byte per row).
	/// </summary>
	internal sealed class TerminalFontNet : TerminalFontInternal
	{
		private const int DosGlyphCount = 256;
		private const int DosGlyphWidth = 8;

		private readonly Font font;
		private readonly int width;
		private readonly int height;

		public TerminalFontNet(Font value)
		{
			if (value == null)
				throw new ArgumentNullException("value");
			this.font = value;
			Measure(value, out this.width, out this.height);
		}

		public TerminalFontNet(TerminalFontInfo info)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			this.font = new Font(info.Family, info.FontSize, info.Bold ? FontStyle.Bold : FontStyle.Regular);
			Measure(this.font, out this.width, out this.height);
			this.width += info.ExtraSize.Width;
			this.height += info.ExtraSize.Height;
		}

		public TerminalFontNet(string familyName, float emSize)
			: this(GetSupportedFamily(GetFamilyFromName(familyName)), emSize)
		{
		}

		public TerminalFontNet(FontFamily family, float emSize)
		{
			this.font = new Font(GetSupportedFamily(family), emSize);
			Measure(this.font, out this.width, out this.height);
		}

		/// <summary>
		/// A DOS font: its length gives the glyph height; spacing adds one blank column.
		/// </summary>
		public TerminalFontNet(byte[] dosFont, bool spacing)
		{
			if (dosFont == null)
				throw new ArgumentNullException("dosFont");
			if (dosFont.Length == 0 || dosFont.Length % DosGlyphCount != 0)
				throw new ArgumentException("Invalid DOS font data.", "dosFont");
			this.height = dosFont.Length / DosGlyphCount;
			this.width = DosGlyphWidth + (spacing ? 1 : 0);
		}

		/// <summary>
		/// The generic monospace family at the default size of <see cref="TerminalFontInfo"/>.
		/// </summary>
		public static TerminalFontNet Default
		{
			get { return new TerminalFontNet(new TerminalFontInfo()); }
		}

		public override int Width
		{
			get { return this.width; }
		}

		public override int Height
		{
			get { return this.height; }
		}

		/// <summary>
		/// The installed family of that name, or null.
		/// </summary>
		public static FontFamily GetFamilyFromName(string familyName)
		{
			if (string.IsNullOrEmpty(familyName))
				return null;
			try
			{
				return new FontFamily(familyName);
			}
			catch (ArgumentException)
			{
				return null;
			}
		}

		public static bool IsSupportedFamily(string familyName)
		{
			return IsSupportedFamily(GetFamilyFromName(familyName));
		}

		/// <summary>
		/// A family is supported when it has a regular style and is monospaced (a narrow and a wide
		/// letter take the same width).
		/// </summary>
		public static bool IsSupportedFamily(FontFamily family)
		{
			if (family == null || !family.IsStyleAvailable(FontStyle.Regular))
				return false;
			using (Font probe = new Font(family, 10))
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				SizeF narrow = graphics.MeasureString("i", probe, PointF.Empty, StringFormat.GenericTypographic);
				SizeF wide = graphics.MeasureString("W", probe, PointF.Empty, StringFormat.GenericTypographic);
				return Math.Abs(narrow.Width - wide.Width) < 0.5f;
			}
		}

		public override void Dispose()
		{
			if (this.font != null)
				this.font.Dispose();
		}

		private static FontFamily GetSupportedFamily(FontFamily family)
		{
			if (family == null)
				throw new ArgumentException("Font family not found.", "family");
			if (!IsSupportedFamily(family))
				throw new ArgumentException("Unsupported font family.", "family");
			return family;
		}

		private static void Measure(Font font, out int width, out int height)
		{
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				SizeF cell = graphics.MeasureString("W", font, PointF.Empty, StringFormat.GenericTypographic);
				width = Math.Max(1, (int)Math.Ceiling(cell.Width));
			}
			height = Math.Max(1, font.Height);
		}
	}
}
