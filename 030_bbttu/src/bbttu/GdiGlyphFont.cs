/*
 * Renders single terminal character cells from one of two sources: a raw 256-glyph bitmap font
 * with 8 or 16 bytes per glyph, or a GDI+ Font kept in four style variants. Construction fixes the
 * cell size and builds the resources for its mode. For bitmap fonts that is one pattern brush per
 * glyph on WinNT, otherwise a glyph-grid bitmap. For outline fonts it is HFONT handles on WinNT,
 * otherwise cached one-character strings. Every outline instance also gets shared shade brushes
 * and band edges for block and box-drawing characters. nunkh draws one cell, onto a Graphics when
 * no HDC is given and otherwise through GDI calls that cache the selected font and colors, so
 * icxue must run whenever the DC's state may differ from what the instance last set.
 * DrawSpecialCharacter paints the same block and box shapes as solid rectangle fills on another
 * target.
 */
using System;
using System.Drawing;
using System.Security;
using bbttu;

namespace bbttu
{
	internal class GdiGlyphFont : wpmmo
	{
		/// <summary>
		/// Cell size in pixels; X and Y stay zero, and every drawing method sizes its rectangles
		/// from Width and Height.
		/// </summary>
		private Rectangle cellBounds;

		/// <summary>
		/// True only for the shared default instance; it makes Dispose do nothing and lets
		/// EnsureInitialized create fonts on first use.
		/// </summary>
		private readonly bool isUndisposable;

		private static readonly GdiGlyphFont defaultInstance;

		/// <summary>
		/// Indexed by ch - U+2596; bits chosen here are painted in foreground, with 1 top-left, 2
		/// top-right, 4 bottom-left and 8 bottom-right quadrant.
		/// </summary>
		private static byte[] quadrantMasks;

		/// <summary>
		/// Indexed by ch - U+2500 across the whole box-drawing block; each value is ANDed with
		/// segmentMasks entries to decide which of the nine grid cells get foreground.
		/// </summary>
		private static byte[] boxDrawingMasks;

		/// <summary>
		/// Four x boundaries splitting the cell into three columns whose middle one is as wide as
		/// the computed line thickness; rowEdges does the same vertically.
		/// </summary>
		private int[] columnEdges;

		private int[] rowEdges;

		/// <summary>
		/// One mask per cell of the 3×3 box grid in column-major order (index = column * 3 + row),
		/// matching the nested drawing loops.
		/// </summary>
		private static byte[] segmentMasks;

		/// <summary>
		/// Set only by the raw-bitmap constructor; it routes nunkh to the code-page glyph path.
		/// </summary>
		private bool isBitmapFont;

		/// <summary>
		/// Four fonts indexed by the low two attribute bits; several slots may hold the same
		/// instance when a style is not enabled.
		/// </summary>
		private Font[] fonts;

		private Point textOffset;

		/// <summary>
		/// HFONTs made from fonts on WinNT, same indexing; released in ReleaseResources.
		/// </summary>
		private IntPtr[] fontHandles;

		/// <summary>
		/// Used only when not on WinNT: one-character strings for codes 0–255, so drawing those
		/// characters allocates no string.
		/// </summary>
		private string[] charStrings;

		/// <summary>
		/// Monochrome pattern brush per glyph for bitmap fonts on WinNT, indexed by the code-page
		/// byte.
		/// </summary>
		private NativeBrush[] glyphBrushes;

		/// <summary>
		/// Glyph atlas used when not on WinNT: a 1bpp bitmap of 16×16 glyphs where palette entry 0
		/// is background and entry 1 foreground.
		/// </summary>
		private Bitmap glyphBitmap;

		/// <summary>
		/// GDI+ image handle read from the atlas by reflection; zero when it could not be read.
		/// </summary>
		private IntPtr nativeImage;

		/// <summary>
		/// Unmanaged GDI+ palette block: flags, count 2, then two ARGB entries at offsets 8 and 12.
		/// </summary>
		private IntPtr paletteBuffer;

		/// <summary>
		/// ARGB colors last written to the atlas palette, compared so an unchanged color pair skips
		/// the update.
		/// </summary>
		private int paletteForeColor;

		private int paletteBackColor;

		private static System.Reflection.FieldInfo nativeImageField;

		/// <summary>
		/// Horizontal pitch of glyphs in the atlas: 8 pixels, or 16 with spacing.
		/// </summary>
		private int glyphCellWidth;

		private System.Text.Encoding encoding;

		/// <summary>
		/// One-element buffers reused for each code-page conversion in nunkh.
		/// </summary>
		private char[] charBuffer;

		private byte[] byteBuffer;

		/// <summary>
		/// Static shade brushes for ░▒▓, created by the first InitializeFonts call and shared by
		/// all instances.
		/// </summary>
		private static NativeBrush[] shadeBrushes;

		/// <summary>
		/// Font attributes and colors last set on the HDC; icxue sets all three to -1 so the next
		/// draw sets them again.
		/// </summary>
		private int selectedFontAttributes;

		private int currentTextColor;

		private int currentBackColor;

		public override int eqnof
		{
			get
			{
				// For the default instance this may build its fonts before the size is read.
				EnsureInitialized();
				return cellBounds.Width;
			}
		}

		public override int lllsf
		{
			get
			{
				EnsureInitialized();
				return cellBounds.Height;
			}
		}

		internal static GdiGlyphFont opgby => defaultInstance;

		/// <summary>
		/// Regular font, or null for bitmap-font instances, which never create fonts.
		/// </summary>
		internal Font zmhdk
		{
			get
			{
				if (fonts != null)
				{
					if (fonts.Length != 0)
					{
						return fonts[0];
					}
					return null;
				}
				return null;
			}
		}

		/// <summary>
		/// Makes an 8×8 brush whose rows alternate p0 and p1; each row takes two bytes of the
		/// 16-byte buffer, with the pattern in the even byte and the odd byte left zero.
		/// </summary>
		private static NativeBrush CreatePatternBrush(byte p0, byte p1)
		{
			byte[] array = new byte[16];
			for (int i = 0; i < 8; i = checked(i + 1))
			{
				if ((i & 1) == 0)
				{
					array[checked(i * 2)] = p0;
				}
				else
				{
					array[checked(i * 2)] = p1;
				}
			}
			return new NativePatternBrush(8, 8, array);
		}

		/// <summary>
		/// Accepts 256 glyphs of 16 or 8 row bytes (4096 or 2048 bytes), so a 4096-byte font gives
		/// cells 16 high; spacing widens the cell from 8 to 9 columns.
		/// </summary>
		[SecuritySafeCritical]
		internal GdiGlyphFont(byte[] font, bool spacing)
		{
			if (font == null)
			{
				throw new ArgumentNullException("font");
			}
			if (font.Length != 4096 && font.Length != 2048)
			{
				throw new ArgumentException("Unrecognized font format.", "font");
			}
			isBitmapFont = true;
			cellBounds = new Rectangle(0, 0, (!spacing) ? 8 : 9, checked(font.Length / 256));
			if (NativeMethods.IsWinNT)
			{
				glyphBrushes = new NativeBrush[256];
				// Two bytes per scanline for up to 16 lines; bytes are inverted because GDI draws
				// 0 bits of a monochrome pattern brush in the DC text color and 1 bits in the
				// background color, which SetColors sets before FillRect.
				byte[] array = new byte[32];
				int glyph = 0;
				while (glyph < 256)
				{
					int line = 0;
					while (line < cellBounds.Height)
					{
						byte b = font[checked(glyph * cellBounds.Height + line)];
						array[checked(line * 2)] = (byte)(~b);
						if (cellBounds.Width == 9)
						{
							// For glyphs 0xC0–0xDF the ninth column repeats the glyph's rightmost
							// bit, shifted into the top bit of the second byte; every other glyph
							// leaves it background (0xFF after inversion).
							if ((glyph & 0xE0) == 192)
							{
								array[checked(line * 2 + 1)] = (byte)(~(b << 7));
							}
							else
							{
								array[checked(line * 2 + 1)] = byte.MaxValue;
							}
						}
						checked
						{
							line++;
						}
					}
					glyphBrushes[glyph] = new NativePatternBrush(cellBounds.Width, cellBounds.Height, array);
					checked
					{
						glyph++;
					}
				}
			}
			else
			{
				System.Drawing.Imaging.PixelFormat format = System.Drawing.Imaging.PixelFormat.Format1bppIndexed;
				// Atlas holds 16 glyphs per row and 16 rows; with spacing it is 256 wide, so each
				// glyph gets a 16-pixel slot with its data in the first byte only.
				Rectangle rect = new Rectangle(0, 0, checked((!spacing) ? 128 : 256), checked(cellBounds.Height * 16));
				glyphBitmap = new Bitmap(rect.Width, rect.Height, format);
				System.Drawing.Imaging.BitmapData bitmapData = glyphBitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.WriteOnly, format);
				IntPtr scan = bitmapData.Scan0;
				int offset = 0;
				// With spacing, step 2 skips the second byte of each slot; rowPadding skips the
				// stride bytes past the data at the end of each scanline.
				int step = checked(spacing ? 2 : 1);
				int rowPadding = checked(bitmapData.Stride - bitmapData.Width / 8);
				int height = cellBounds.Height;
				int rowMask = checked(height - 1);
				// rowShift is log2 of the height (16 gives 4, 8 gives 3), so row >> rowShift is
				// the glyph row in the atlas and row & rowMask the scanline inside the glyph.
				int rowShift = checked((height != 16) ? 3 : 4);
				glyphCellWidth = checked(((!spacing) ? 1 : 2) << 3);
				int row = 0;
				while (row < rect.Height)
				{
					int index = checked(((row >> rowShift) * 16 * height) + (row & rowMask));
					int column = 0;
					while (column < rect.Width)
					{
						System.Runtime.InteropServices.Marshal.WriteByte(scan, offset, font[index]);
						checked
						{
							offset += step;
						}
						index += height;
						column += glyphCellWidth;
					}
					checked
					{
						offset += rowPadding;
						row++;
					}
				}
				glyphBitmap.UnlockBits(bitmapData);
				// The handle field is looked up under either of two private names; if neither
				// exists, nativeImage stays zero and nunkh updates the palette through the managed
				// Palette property.
				nativeImageField = typeof(Image).GetField("nativeObject", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
				if (nativeImageField == null)
				{
					nativeImageField = typeof(Image).GetField("nativeImage", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
				}
				if (nativeImageField != null)
				{
					object value = nativeImageField.GetValue(glyphBitmap);
					if (value is IntPtr)
					{
						nativeImage = (IntPtr)value;
					}
					// Only flags and count are written here; nunkh fills the two color entries
					// when colors change.
					paletteBuffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(16);
					System.Runtime.InteropServices.Marshal.WriteInt32(paletteBuffer, 0, 0);
					System.Runtime.InteropServices.Marshal.WriteInt32(paletteBuffer, 4, 2);
				}
				paletteBackColor = -1;
				paletteForeColor = -1;
			}
			// Characters outside printable ASCII are mapped to glyph codes through code page 437.
			encoding = Rebex.EncodingTools.GetEncoding("IBM437");
			charBuffer = new char[1];
			byteBuffer = new byte[1];
		}

		private GdiGlyphFont(bool undisposable)
		{
			isUndisposable = undisposable;
		}

		/// <summary>
		/// Compares the name case-insensitively with the invariant culture against every installed
		/// family; returns null when none matches.
		/// </summary>
		internal static FontFamily wzhmm(string familyName)
		{
			if (familyName == null)
			{
				throw new ArgumentNullException("familyName");
			}
			FontFamily[] families = FontFamily.Families;
			foreach (FontFamily fontFamily in families)
			{
				if (string.Compare(familyName, fontFamily.Name, ignoreCase: true, System.Globalization.CultureInfo.InvariantCulture) == 0)
				{
					return fontFamily;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns false instead of throwing when the family is not installed.
		/// </summary>
		public static bool vmsvl(string familyName)
		{
			FontFamily family = wzhmm(familyName);
			if (family != null)
			{
				return znisa(family);
			}
			return false;
		}

		public static bool znisa(FontFamily family)
		{
			if (family == null)
			{
				throw new ArgumentNullException("family");
			}
			return family.IsStyleAvailable(FontStyle.Regular);
		}

		internal GdiGlyphFont(Font font)
		{
			// Only the family and size of the given font are kept; its style is not carried over.
			InitializeFonts(new Rebex.TerminalEmulation.TerminalFontInfo(font.FontFamily, font.Size));
		}

		public GdiGlyphFont(string familyName, float emSize)
		{
			FontFamily family = wzhmm(familyName);
			if (family == null)
			{
				throw new ArgumentException("Font family not found.", "familyName");
			}
			if (!znisa(family))
			{
				throw new ArgumentException("Unsupported font family.", "familyName");
			}
			InitializeFonts(new Rebex.TerminalEmulation.TerminalFontInfo(family, emSize));
		}

		public GdiGlyphFont(FontFamily family, float emSize)
		{
			if (!znisa(family))
			{
				throw new ArgumentException("Unsupported font family.", "family");
			}
			InitializeFonts(new Rebex.TerminalEmulation.TerminalFontInfo(family, emSize));
		}

		public GdiGlyphFont(Rebex.TerminalEmulation.TerminalFontInfo info)
		{
			// A null info falls back to a default TerminalFontInfo.
			if (info == null)
			{
				info = new Rebex.TerminalEmulation.TerminalFontInfo();
			}
			InitializeFonts(info);
		}

		/// <summary>
		/// Order matters here: the cell size is measured with fonts[3], and the box-drawing edges
		/// are computed from that cell size.
		/// </summary>
		private void InitializeFonts(Rebex.TerminalEmulation.TerminalFontInfo info)
		{
			FontFamily family = info.Family;
			float fontSize = info.FontSize;
			info.GetRecognizedVariant(out var renderScale, out var wsToPx, out textOffset);
			bool flag = (info.Styles & Rebex.TerminalEmulation.TerminalFontStyles.Italic) != 0;
			// Slot bit 0 means bold and bit 1 italic; a style not enabled in info.Styles reuses
			// the nearest existing font, and info.Bold makes every slot bold.
			fonts = new Font[4];
			if (!info.Bold)
			{
				bool bold = (info.Styles & Rebex.TerminalEmulation.TerminalFontStyles.Bold) != 0;
				fonts[0] = new Font(family, fontSize, FontStyle.Regular);
				if (bold)
				{
					fonts[1] = new Font(family, fontSize, FontStyle.Bold);
				}
				else
				{
					fonts[1] = fonts[0];
				}
				if (flag)
				{
					fonts[2] = new Font(family, fontSize, FontStyle.Italic);
				}
				else
				{
					fonts[2] = fonts[0];
				}
				if (bold && flag)
				{
					fonts[3] = new Font(family, fontSize, FontStyle.Bold | FontStyle.Italic);
				}
				else if (bold)
				{
					fonts[3] = fonts[1];
				}
				else
				{
					fonts[3] = fonts[2];
				}
			}
			else
			{
				fonts[0] = new Font(family, fontSize, FontStyle.Bold);
				fonts[1] = fonts[0];
				if (flag)
				{
					fonts[2] = new Font(family, fontSize, FontStyle.Bold | FontStyle.Italic);
					fonts[3] = fonts[2];
				}
				else
				{
					fonts[2] = fonts[0];
					fonts[3] = fonts[0];
				}
			}
			if (NativeMethods.IsWinNT)
			{
				fontHandles = new IntPtr[4];
				for (int i = 0; i < 4; i++)
				{
					fontHandles[i] = fonts[i].ToHfont();
				}
			}
			else
			{
				charStrings = new string[256];
				for (int j = 0; j < charStrings.Length; j = checked(j + 1))
				{
					charStrings[j] = ((char)j).ToString();
				}
			}
			// Created once per process; later instances reuse the same brushes.
			if (shadeBrushes == null)
			{
				shadeBrushes = new NativeBrush[3];
				shadeBrushes[0] = CreatePatternBrush(238, 187);
				shadeBrushes[1] = CreatePatternBrush(85, 170);
				shadeBrushes[2] = CreatePatternBrush(17, 68);
			}
			string name = fonts[0].Name;
			using (Bitmap image = new Bitmap(32, 32))
			{
				using Graphics graphics = Graphics.FromImage(image);
				// Width is the average over three letters measured in the bold-italic slot, then
				// adjusted by the offset and scale from GetRecognizedVariant and floored to at
				// least 4. Example: measured 24×15 with zero offsets and scale 1 gives an 8×15
				// cell.
				string text = "WMH";
				SizeF sizeF = graphics.MeasureString(text, fonts[3]);
				int cellWidth = (int)((sizeF.Width / (float)text.Length + renderScale.Width) * wsToPx.Width);
				int cellHeight = (int)((sizeF.Height + renderScale.Height) * wsToPx.Height);
				cellWidth = Math.Max(cellWidth, 4);
				cellHeight = Math.Max(cellHeight, 4);
				cellBounds = new Rectangle(0, 0, cellWidth, cellHeight);
			}
			checked
			{
				// Line thickness is one seventh of the smaller side, at least 1, with any odd
				// pixel placed before the middle. Example 8×16: thickness 1, before 1, after 0,
				// columnEdges {0,3,4,8}, rowEdges {0,7,8,16}.
				int lineWidth = Math.Max(1, Math.Min(cellBounds.Width, cellBounds.Height) / 7);
				int before = lineWidth / 2 + (lineWidth & 1);
				int after = lineWidth / 2;
				int extent = cellBounds.Width;
				int middle = extent / 2;
				columnEdges = new int[4];
				columnEdges[0] = 0;
				columnEdges[1] = middle - before;
				columnEdges[2] = middle + after;
				columnEdges[3] = extent;
				extent = cellBounds.Height;
				middle = extent / 2;
				rowEdges = new int[4];
				rowEdges[0] = 0;
				rowEdges[1] = middle - before;
				rowEdges[2] = middle + after;
				rowEdges[3] = extent;
			}
		}

		private void EnsureInitialized()
		{
			// Only the default instance starts without fonts; it builds them once, in generic
			// monospace at 10 points.
			if (isUndisposable)
			{
				if (fonts == null)
				{
					InitializeFonts(new Rebex.TerminalEmulation.TerminalFontInfo(FontFamily.GenericMonospace, 10f));
				}
			}
		}

		public override void icxue()
		{
			checked
			{
				// All three cached DC values become -1 so the next nunkh call reselects the font
				// and resets both colors.
				GdiGlyphFont GdiGlyphFont = this;
				int num = (currentTextColor = -1);
				GdiGlyphFont.selectedFontAttributes = num;
				currentBackColor = -1;
			}
		}

		[SecuritySafeCritical]
		private void SetColors(IntPtr hObject, int newTextColor, int newBackColor)
		{
			// Each Win32 call is skipped when the cached value already matches, which assumes
			// nothing else changed the DC since.
			if (currentTextColor != newTextColor)
			{
				NativeMethods.SetTextColor(hObject, newTextColor);
				currentTextColor = newTextColor;
			}
			if (currentBackColor != newBackColor)
			{
				NativeMethods.SetBkColor(hObject, newBackColor);
				currentBackColor = newBackColor;
			}
		}

		/// <summary>
		/// Draws one cell at (x, y) with attrib, through graphics when hdc is zero and through GDI
		/// on hdc otherwise; both brushes are required.
		/// </summary>
		[SecuritySafeCritical]
		internal void nunkh(Graphics graphics, IntPtr hdc, char ch, int x, int y, uauru attrib, NativeSolidBrush foreBrush, NativeSolidBrush backBrush)
		{
			if (foreBrush == null)
			{
				throw new InvalidOperationException("Foreground brush cannot be null.");
			}
			if (backBrush == null)
			{
				throw new InvalidOperationException("Background brush cannot be null.");
			}
			// The Unicode hyphen U+2010 and non-breaking hyphen U+2011 are drawn as an ASCII
			// hyphen.
			if (ch == '‐' || ch == '‑')
			{
				ch = '-';
			}
			byte code = 0;
			if (isBitmapFont)
			{
				if (ch >= ' ' && ch < '\u007f')
				{
					code = (byte)ch;
				}
				else
				{
					// Cleared first so code stays 0 if the encoder writes no byte.
					byteBuffer[0] = 0;
					charBuffer[0] = ch;
					encoding.GetBytes(charBuffer, 0, 1, byteBuffer, 0);
					code = byteBuffer[0];
				}
			}
			else
			{
				EnsureInitialized();
			}
			if (hdc == IntPtr.Zero)
			{
				if (isBitmapFont)
				{
					Color color = backBrush.mesfl;
					int backArgb = color.ToArgb();
					color = foreBrush.mesfl;
					int foreArgb = color.ToArgb();
					// Palette is touched only when a color changed; the native path patches the
					// unmanaged block, while the fallback edits the copy returned by Palette and
					// assigns it back so the bitmap takes it.
					if (paletteBackColor != backArgb || paletteForeColor != foreArgb)
					{
						paletteBackColor = backArgb;
						paletteForeColor = foreArgb;
						if (nativeImage != IntPtr.Zero)
						{
							System.Runtime.InteropServices.Marshal.WriteInt32(paletteBuffer, 8, backArgb);
							System.Runtime.InteropServices.Marshal.WriteInt32(paletteBuffer, 12, foreArgb);
							NativeMethods.GdipSetImagePalette(nativeImage, paletteBuffer);
						}
						else
						{
							System.Drawing.Imaging.ColorPalette palette = glyphBitmap.Palette;
							System.Drawing.Imaging.ColorPalette colorPalette = palette;
							color = backBrush.mesfl;
							colorPalette.Entries[0] = color;
							System.Drawing.Imaging.ColorPalette colorPalette2 = palette;
							color = foreBrush.mesfl;
							colorPalette2.Entries[1] = color;
							glyphBitmap.Palette = palette;
						}
					}
					int height = cellBounds.Height;
					// Source cell in the atlas, for example code 0x41 at height 16 without spacing
					// gives x 8 and y 64.
					Rectangle srcRect = new Rectangle((code & 0xF) * glyphCellWidth, (code >> 4) * height, cellBounds.Width, height);
					graphics.DrawImage(glyphBitmap, x, y, srcRect, GraphicsUnit.Pixel);
					return;
				}
				// The low two attribute bits select the style slot; the cell is cleared through a
				// clip that is reset so later drawing is not clipped.
				int fontIndex = unchecked((int)attrib) & 3;
				Font font = fonts[fontIndex];
				RectangleF rect = new RectangleF(x, y, cellBounds.Width, cellBounds.Height);
				graphics.SetClip(rect);
				graphics.Clear(backBrush.mesfl);
				graphics.ResetClip();
				if (ch != ' ')
				{
					// charStrings covers only codes up to 0xFF, so higher characters allocate a
					// new string.
					string s = ((ch > 'ÿ') ? ch.ToString() : charStrings[(int)ch]);
					graphics.DrawString(s, font, foreBrush.ManagedBrush, rect, StringFormat.GenericTypographic);
				}
				return;
			}
			// This rectangle serves both the fills and the opaque and clip area of ExtTextOut.
			NativeMethods.Rect lpRect = checked(new NativeMethods.Rect(x, y, cellBounds.Width, cellBounds.Height));
			// Bitmap glyphs are painted by filling the cell with the glyph's pattern brush; space
			// and the full block go to the solid fills below instead.
			if (isBitmapFont && ch != ' ' && ch != '█')
			{
				SetColors(hdc, foreBrush.ColorRef, backBrush.ColorRef);
				NativeMethods.FillRect(hdc, ref lpRect, glyphBrushes[(int)code].Handle);
				if ((attrib & uauru.xntne) != 0)
				{
					// One-pixel line at 14/16 of the height: row 14 for 16-high cells, row 7 for
					// 8-high cells.
					lpRect = checked(new NativeMethods.Rect(x, y + cellBounds.Height * 14 / 16, cellBounds.Width, 1));
					NativeMethods.FillRect(hdc, ref lpRect, foreBrush.Handle);
				}
				return;
			}
			switch (ch)
			{
			// Space fills background only; with xlmnb or kswgv set it continues to the tail, which
			// outputs no glyph for a space but can add the underline.
			case ' ':
				NativeMethods.FillRect(hdc, ref lpRect, backBrush.Handle);
				if ((attrib & (uauru.xlmnb | uauru.kswgv)) != 0)
				{
					break;
				}
				return;
			case '_':
				// In short cells the underscore becomes a one-pixel bottom line one pixel narrower
				// than the cell; taller cells use the font's glyph.
				if (cellBounds.Height < 16)
				{
					NativeMethods.FillRect(hdc, ref lpRect, backBrush.Handle);
					lpRect = checked(new NativeMethods.Rect(0, cellBounds.Height - 1, cellBounds.Width - 1, 1));
					lpRect.Offset(x, y);
					NativeMethods.FillRect(hdc, ref lpRect, foreBrush.Handle);
					return;
				}
				break;
			case '▀':
				lpRect = checked(new NativeMethods.Rect(0, 0, cellBounds.Width, cellBounds.Height / 2));
				lpRect.Offset(x, y);
				NativeMethods.FillRect(hdc, ref lpRect, foreBrush.Handle);
				lpRect = checked(new NativeMethods.Rect(0, cellBounds.Height / 2, cellBounds.Width, cellBounds.Height - cellBounds.Height / 2));
				lpRect.Offset(x, y);
				NativeMethods.FillRect(hdc, ref lpRect, backBrush.Handle);
				return;
			case '▁':
			case '▂':
			case '▃':
			case '▄':
			case '▅':
			case '▆':
			case '▇':
			{
				// U+2581–U+2587: 0x2588 - ch eighths of the height stay background at the top and
				// the rest is foreground. Example ▄ at height 16: 4*16/8 = 8 rows each.
				int size = checked(9608 - ch);
				size = checked(size * cellBounds.Height / 8);
				lpRect = checked(new NativeMethods.Rect(0, 0, cellBounds.Width, size));
				lpRect.Offset(x, y);
				NativeMethods.FillRect(hdc, ref lpRect, backBrush.Handle);
				lpRect = checked(new NativeMethods.Rect(0, size, cellBounds.Width, cellBounds.Height - size));
				lpRect.Offset(x, y);
				NativeMethods.FillRect(hdc, ref lpRect, foreBrush.Handle);
				return;
			}
			case '█':
				NativeMethods.FillRect(hdc, ref lpRect, foreBrush.Handle);
				return;
			case '▉':
			case '▊':
			case '▋':
			case '▌':
			case '▍':
			case '▎':
			case '▏':
			{
				// U+2589–U+258F: 0x2590 - ch eighths of the width are foreground on the left.
				// Example ▌ at width 9: 4*9/8 = 4 pixels foreground, 5 background.
				int width = checked(9616 - ch);
				width = checked(width * cellBounds.Width / 8);
				lpRect = checked(new NativeMethods.Rect(0, 0, width, cellBounds.Height));
				lpRect.Offset(x, y);
				NativeMethods.FillRect(hdc, ref lpRect, foreBrush.Handle);
				lpRect = checked(new NativeMethods.Rect(width, 0, cellBounds.Width - width, cellBounds.Height));
				lpRect.Offset(x, y);
				NativeMethods.FillRect(hdc, ref lpRect, backBrush.Handle);
				return;
			}
			case '▐':
				lpRect = checked(new NativeMethods.Rect(0, 0, cellBounds.Width / 2, cellBounds.Height));
				lpRect.Offset(x, y);
				NativeMethods.FillRect(hdc, ref lpRect, backBrush.Handle);
				lpRect = checked(new NativeMethods.Rect(cellBounds.Width / 2, 0, cellBounds.Width - cellBounds.Width / 2, cellBounds.Height));
				lpRect.Offset(x, y);
				NativeMethods.FillRect(hdc, ref lpRect, foreBrush.Handle);
				return;
			case '░':
			case '▒':
			case '▓':
				// Colors are set first because the pattern brush takes both colors from the DC; ch
				// - U+2591 picks brush 0, 1 or 2.
				SetColors(hdc, foreBrush.ColorRef, backBrush.ColorRef);
				NativeMethods.FillRect(hdc, ref lpRect, shadeBrushes[checked((byte)(ch - 9617))].Handle);
				return;
			case '▔':
			{
				int size = checked(1 * cellBounds.Height / 8);
				lpRect = checked(new NativeMethods.Rect(0, 0, cellBounds.Width, size));
				lpRect.Offset(x, y);
				NativeMethods.FillRect(hdc, ref lpRect, foreBrush.Handle);
				lpRect = checked(new NativeMethods.Rect(0, size, cellBounds.Width, cellBounds.Height - size));
				lpRect.Offset(x, y);
				NativeMethods.FillRect(hdc, ref lpRect, backBrush.Handle);
				return;
			}
			case '▕':
			{
				int width = checked(7 * cellBounds.Width / 8);
				lpRect = checked(new NativeMethods.Rect(0, 0, width, cellBounds.Height));
				lpRect.Offset(x, y);
				NativeMethods.FillRect(hdc, ref lpRect, backBrush.Handle);
				lpRect = checked(new NativeMethods.Rect(width, 0, cellBounds.Width - width, cellBounds.Height));
				lpRect.Offset(x, y);
				NativeMethods.FillRect(hdc, ref lpRect, foreBrush.Handle);
				return;
			}
			case '▖':
			case '▗':
			case '▘':
			case '▙':
			case '▚':
			case '▛':
			case '▜':
			case '▝':
			case '▞':
			case '▟':
			{
				// When a side is odd, the right and bottom quadrants take the extra pixel.
				int quadrants = quadrantMasks[checked(ch - 9622)];
				int halfWidth = checked(cellBounds.Width / 2);
				int halfHeight = checked(cellBounds.Height / 2);
				for (int bit = 1; bit <= 8; bit = checked(bit << 1))
				{
					IntPtr brush = (((quadrants & bit) == 0) ? backBrush.Handle : foreBrush.Handle);
					switch (bit)
					{
					case 1:
						lpRect = checked(new NativeMethods.Rect(0, 0, halfWidth, halfHeight));
						lpRect.Offset(x, y);
						NativeMethods.FillRect(hdc, ref lpRect, brush);
						break;
					case 2:
						lpRect = checked(new NativeMethods.Rect(halfWidth, 0, cellBounds.Width - halfWidth, halfHeight));
						lpRect.Offset(x, y);
						NativeMethods.FillRect(hdc, ref lpRect, brush);
						break;
					case 4:
						lpRect = checked(new NativeMethods.Rect(0, halfHeight, halfWidth, cellBounds.Height - halfHeight));
						lpRect.Offset(x, y);
						NativeMethods.FillRect(hdc, ref lpRect, brush);
						break;
					case 8:
						lpRect = checked(new NativeMethods.Rect(halfWidth, halfHeight, cellBounds.Width - halfWidth, cellBounds.Height - halfHeight));
						lpRect.Offset(x, y);
						NativeMethods.FillRect(hdc, ref lpRect, brush);
						break;
					}
				}
				return;
			}
			case '■':
				NativeMethods.FillRect(hdc, ref lpRect, backBrush.Handle);
				lpRect = checked(new NativeMethods.Rect(cellBounds.Width / 4, cellBounds.Height / 4, cellBounds.Width / 2, cellBounds.Height / 2));
				lpRect.Offset(x, y);
				NativeMethods.FillRect(hdc, ref lpRect, foreBrush.Handle);
				return;
			case '─':
			{
				// Fills the nine cells bounded by columnEdges and rowEdges; index runs down each
				// column before moving right, matching the order of segmentMasks.
				int segments = boxDrawingMasks[checked(ch - 9472)];
				int index = 0;
				for (int column = 0; column < 3; column++)
				{
					for (int row = 0; row < 3; row++)
					{
						IntPtr brush = (((segmentMasks[index] & segments) == 0) ? backBrush.Handle : foreBrush.Handle);
						lpRect = checked(new NativeMethods.Rect(columnEdges[column], rowEdges[row], columnEdges[column + 1] - columnEdges[column], rowEdges[row + 1] - rowEdges[row]));
						lpRect.Offset(x, y);
						NativeMethods.FillRect(hdc, ref lpRect, brush);
						index++;
					}
				}
				return;
			}
			default:
				// All other characters of U+2500–U+257F use the same grid; anything else falls
				// through to text output.
				if (ch >= '─' && ch <= '\u257f')
				{
					goto case '─';
				}
				break;
			}
			SetColors(hdc, foreBrush.ColorRef, backBrush.ColorRef);
			// Text x is the cell centre plus the font offset; flag 6 (opaque plus clipped) fills
			// the cell background and clips the glyph to it.
			int textX = x + textOffset.X + cellBounds.Width / 2;
			int textY = y + textOffset.Y;
			int attributes = unchecked((int)attrib);
			int style = attributes & 3;
			if (ch != ' ')
			{
				// The font is reselected when the full attribute value changes, although only the
				// low two bits choose the handle.
				if (selectedFontAttributes != attributes)
				{
					selectedFontAttributes = attributes;
					NativeMethods.SelectObject(hdc, fontHandles[style]);
				}
				NativeMethods.ExtTextOut(hdc, textX, textY, 6, ref lpRect, ref ch, 1, IntPtr.Zero);
			}
			if ((attrib & uauru.xntne) != 0)
			{
				// Short cells get a one-pixel bottom line; taller ones get two underscores offset
				// by width/5 left and right, drawn transparently (mode 1) with the regular font
				// and clip only (flag 4), after which opaque mode 2 and the styled font are
				// restored.
				if (cellBounds.Height < 16)
				{
					lpRect = checked(new NativeMethods.Rect(0, cellBounds.Height - 1, cellBounds.Width, 1));
					lpRect.Offset(x, y);
					NativeMethods.FillRect(hdc, ref lpRect, foreBrush.Handle);
				}
				else
				{
					selectedFontAttributes = attributes;
					if (selectedFontAttributes != 0)
					{
						NativeMethods.SelectObject(hdc, fontHandles[0]);
					}
					NativeMethods.SetBkMode(hdc, 1);
					ch = '_';
					int underscoreOffset = checked(cellBounds.Width / 5);
					checked
					{
						textX -= underscoreOffset;
						NativeMethods.ExtTextOut(hdc, textX, textY, 4, ref lpRect, ref ch, 1, IntPtr.Zero);
						textX += underscoreOffset * 2;
						NativeMethods.ExtTextOut(hdc, textX, textY, 4, ref lpRect, ref ch, 1, IntPtr.Zero);
						NativeMethods.SetBkMode(hdc, 2);
						if (selectedFontAttributes != 0)
						{
							NativeMethods.SelectObject(hdc, fontHandles[style]);
						}
					}
				}
			}
		}

		/// <summary>
		/// The finalizer passes false, so Font and Bitmap objects are left alone, while HFONTs,
		/// glyph brushes and palette memory are still freed; the static shade brushes are not
		/// touched. Freed fields are cleared so a later call skips them.
		/// </summary>
		[SecuritySafeCritical]
		private void ReleaseResources(bool canFreeManagedObjects)
		{
			checked
			{
				for (int i = 0; i < 4; i++)
				{
					if (canFreeManagedObjects && fonts != null && fonts[i] != null)
					{
						fonts[i].Dispose();
						fonts[i] = null;
					}
					if (fontHandles != null && fontHandles[i] != IntPtr.Zero)
					{
						NativeMethods.DeleteObject(fontHandles[i]);
						fontHandles[i] = IntPtr.Zero;
					}
				}
				if (glyphBrushes != null)
				{
					for (int j = 0; j < glyphBrushes.Length; j++)
					{
						glyphBrushes[j].Dispose();
					}
					glyphBrushes = null;
				}
				if (canFreeManagedObjects && glyphBitmap != null)
				{
					glyphBitmap.Dispose();
					glyphBitmap = null;
					nativeImage = IntPtr.Zero;
				}
				if (paletteBuffer != IntPtr.Zero)
				{
					System.Runtime.InteropServices.Marshal.FreeHGlobal(paletteBuffer);
					paletteBuffer = IntPtr.Zero;
				}
			}
		}

		/// <summary>
		/// Paints block, shade and box characters, plus space and the full block, as ARGB rectangle
		/// fills through p0.lcftw; returns true when ch was drawn and false for any other
		/// character.
		/// </summary>
		private bool DrawSpecialCharacter(ulctt p0, char ch, int x, int y, NativeSolidBrush foreBrush, NativeSolidBrush backBrush)
		{
			int foreColor = foreBrush.mesfl.ToArgb();
			int backColor = backBrush.mesfl.ToArgb();
			switch (ch)
			{
			case ' ':
				p0.lcftw(x, y, cellBounds.Width, cellBounds.Height, backBrush.mesfl.ToArgb());
				return true;
			case '█':
				p0.lcftw(x, y, cellBounds.Width, cellBounds.Height, foreBrush.mesfl.ToArgb());
				return true;
			case '▀':
				p0.lcftw(x, y, cellBounds.Width, cellBounds.Height / 2, foreBrush.mesfl.ToArgb());
				p0.lcftw(x, y + cellBounds.Height / 2, cellBounds.Width, cellBounds.Height - cellBounds.Height / 2, backBrush.mesfl.ToArgb());
				return true;
			case '▉':
			case '▊':
			case '▋':
			case '▌':
			case '▍':
			case '▎':
			case '▏':
			{
				int width = checked(9616 - ch);
				width = checked(width * cellBounds.Width / 8);
				p0.lcftw(x, y, width, cellBounds.Height, foreBrush.mesfl.ToArgb());
				p0.lcftw(x + width, y, cellBounds.Width - width, cellBounds.Height, backBrush.mesfl.ToArgb());
				return true;
			}
			case '▄':
			case '▅':
			case '▆':
			case '▇':
			{
				int size = checked(9608 - ch);
				size = checked(size * cellBounds.Height / 8);
				p0.lcftw(x, y, cellBounds.Width, size, backBrush.mesfl.ToArgb());
				p0.lcftw(x, y + size, cellBounds.Width, cellBounds.Height - size, foreBrush.mesfl.ToArgb());
				return true;
			}
			case '▁':
			{
				int size = checked(9608 - ch);
				size = checked(size * cellBounds.Height / 8);
				p0.lcftw(x, y, cellBounds.Width, size, backBrush.mesfl.ToArgb());
				p0.lcftw(x, y + size, cellBounds.Width, cellBounds.Height - size, foreBrush.mesfl.ToArgb());
				return true;
			}
			case '▂':
			{
				int size = checked(9608 - ch);
				size = checked(size * cellBounds.Height / 8);
				p0.lcftw(x, y, cellBounds.Width, size, backBrush.mesfl.ToArgb());
				p0.lcftw(x, y + size, cellBounds.Width, cellBounds.Height - size, foreBrush.mesfl.ToArgb());
				return true;
			}
			case '▃':
			{
				int size = checked(9608 - ch);
				size = checked(size * cellBounds.Height / 8);
				p0.lcftw(x, y, cellBounds.Width, size, backBrush.mesfl.ToArgb());
				p0.lcftw(x, y + size, cellBounds.Width, cellBounds.Height - size, foreBrush.mesfl.ToArgb());
				return true;
			}
			case '▐':
				p0.lcftw(x, y, cellBounds.Width / 2, cellBounds.Height, backBrush.mesfl.ToArgb());
				p0.lcftw(x + cellBounds.Width / 2, y, cellBounds.Width - cellBounds.Width / 2, cellBounds.Height, foreBrush.mesfl.ToArgb());
				return true;
			case '░':
			case '▒':
			case '▓':
			{
				p0.lcftw(x, y, cellBounds.Width, cellBounds.Height, backBrush.mesfl.ToArgb());
				// Fills background, then fills again with foreground RGB and alpha level*A/4 for
				// level 1–3. Example ▒ with alpha 255: 2*255 >> 2 = 127.
				int level = checked(ch - 9616);
				int shadeColor = checked(level * unchecked(foreBrush.mesfl.A) >> 2 << 24) + unchecked(foreBrush.mesfl.R << 16) + unchecked(foreBrush.mesfl.G << 8) + unchecked(foreBrush.mesfl.B);
				p0.lcftw(x, y, cellBounds.Width, cellBounds.Height, shadeColor);
				return true;
			}
			case '▔':
			{
				int size = checked(1 * cellBounds.Height / 8);
				p0.lcftw(x, y, cellBounds.Width, size, foreBrush.mesfl.ToArgb());
				p0.lcftw(x, y + size, cellBounds.Width, cellBounds.Height - size, backBrush.mesfl.ToArgb());
				return true;
			}
			case '▕':
			{
				int width = checked(7 * cellBounds.Width / 8);
				p0.lcftw(x, y, width, cellBounds.Height, backBrush.mesfl.ToArgb());
				p0.lcftw(x + width, y, cellBounds.Width - width, cellBounds.Height, foreBrush.mesfl.ToArgb());
				return true;
			}
			case '▖':
			case '▗':
			case '▘':
			case '▙':
			case '▚':
			case '▛':
			case '▜':
			case '▝':
			case '▞':
			case '▟':
			{
				int quadrants = quadrantMasks[checked(ch - 9622)];
				int halfWidth = checked(cellBounds.Width / 2);
				int halfHeight = checked(cellBounds.Height / 2);
				for (int bit = 1; bit <= 8; bit = checked(bit << 1))
				{
					int col = (((quadrants & bit) == 0) ? backColor : foreColor);
					switch (bit)
					{
					case 1:
						p0.lcftw(x, y, halfWidth, halfHeight, col);
						break;
					case 2:
						p0.lcftw(x + halfWidth, y, cellBounds.Width - halfWidth, halfHeight, col);
						break;
					case 4:
						p0.lcftw(x, y + halfHeight, halfWidth, cellBounds.Height - halfHeight, col);
						break;
					case 8:
						p0.lcftw(x + halfWidth, y + halfHeight, cellBounds.Width - halfWidth, cellBounds.Height - halfHeight, col);
						break;
					}
				}
				return true;
			}
			case '■':
				p0.lcftw(x, y, cellBounds.Width, cellBounds.Height, backBrush.mesfl.ToArgb());
				p0.lcftw(x + cellBounds.Width / 4, y + cellBounds.Height / 4, cellBounds.Width / 2, cellBounds.Height / 2, foreBrush.mesfl.ToArgb());
				return true;
			default:
				// Characters in U+2500–U+257F jump to the box grid; all others end the switch and
				// return false.
				if (ch < '─' || ch > '\u257f') break;
				goto case '─';
			case '─':
			{
				int segments = boxDrawingMasks[checked(ch - 9472)];
				int index = 0;
				for (int column = 0; column < 3; column++)
				{
					for (int row = 0; row < 3; row++)
					{
						int col2 = (((segmentMasks[index] & segments) == 0) ? backColor : foreColor);
						p0.lcftw(x + columnEdges[column], y + rowEdges[row], columnEdges[column + 1] - columnEdges[column], rowEdges[row + 1] - rowEdges[row], col2);
						index++;
					}
				}
				return true;
			}
			}
			return false;
		}

		public override void Dispose()
		{
			// The shared default instance ignores Dispose and keeps its resources.
			if (!isUndisposable)
			{
				ReleaseResources(canFreeManagedObjects: true);
				GC.SuppressFinalize(this);
			}
		}

		~GdiGlyphFont()
		{
			// Runs only when Dispose was not called, since Dispose suppresses finalization.
			ReleaseResources(canFreeManagedObjects: false);
		}

		static GdiGlyphFont()
		{
			// The default instance is created without fonts; EnsureInitialized builds them on
			// first use.
			defaultInstance = new GdiGlyphFont(undisposable: true);
			quadrantMasks = new byte[10] { 4, 8, 1, 13, 9, 7, 11, 2, 6, 14 };
			boxDrawingMasks = new byte[128]
			{
				5, 5, 10, 10, 5, 5, 10, 10, 5, 5,
				10, 10, 9, 9, 9, 9, 12, 12, 12, 12,
				3, 3, 3, 3, 6, 6, 6, 6, 11, 11,
				11, 11, 11, 11, 11, 11, 14, 14, 14, 14,
				14, 14, 14, 14, 13, 13, 13, 13, 13, 13,
				13, 13, 7, 7, 7, 7, 7, 7, 7, 7,
				15, 15, 15, 15, 15, 15, 15, 15, 15, 15,
				15, 15, 15, 15, 15, 15, 5, 5, 10, 10,
				85, 170, 25, 137, 153, 76, 140, 204, 19, 35,
				51, 70, 38, 86, 27, 171, 187, 78, 174, 238,
				93, 141, 221, 87, 39, 119, 95, 175, 255, 9,
				12, 6, 3, 0, 0, 0, 4, 2, 1, 8,
				4, 2, 1, 8, 5, 10, 5, 10
			};
			segmentMasks = new byte[9] { 0, 4, 0, 2, 15, 8, 0, 1, 0 };
		}
	}
}
