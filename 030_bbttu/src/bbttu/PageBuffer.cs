using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Security;

using TerminalFont = Rebex.TerminalEmulation.TerminalFont;

namespace bbttu
{
	/// <summary>
	/// Represents buffer where will the data be rendered.
	/// </summary>
	internal abstract class PageBuffer : udpgn
	{
		/// <summary>
		/// Picks the native GDI buffer when NativeMethods.IsWinNT is set, otherwise the managed GDI+ buffer;
		/// a null bitmap throws.
		/// </summary>
		public static PageBuffer CreateForBitmap(Bitmap bitmap)
		{
			if (bitmap == null)
				throw new ArgumentNullException("bitmap");

			if (NativeMethods.IsWinNT)
			{
				return new PageBuffer_GDI(bitmap);
			}
			else
			{
				return new PageBuffer_GGI(bitmap);
			}
		}

		/// <summary>
		/// Same selection as CreateForBitmap; hwnd is used only by the GDI buffer, for window
		/// scrolling.
		/// </summary>
		public static PageBuffer CreateForGraphics(Graphics graphics, IntPtr hwnd, bool ownsObject)
		{
			if (graphics == null)
				throw new ArgumentNullException("graphics");

			if (NativeMethods.IsWinNT)
			{
				return new PageBuffer_GDI(graphics, hwnd, ownsObject);
			}
			else
			{
				return new PageBuffer_GGI(graphics, ownsObject);
			}
		}

		public virtual void RecreateBuffer(Func<Graphics> createGraphics)
		{ }

		public override oowhm eokoa(Color color)
		{
			return new NativeSolidBrush(color);
		}

		/// <summary>
		/// Returns null for any style object that is not a TerminalFont.
		/// </summary>
		public override wpmmo rpwxi(mmwcj o)
		{
			TerminalFont font = o as TerminalFont;
			if (font == null)
				return null;

			return font.hwkii;
		}

		protected PageBuffer()
		{ }
	}

	/// <summary>
	/// Represents a GDI buffer.
	/// </summary>
	internal class PageBuffer_GDI : PageBuffer, bvfyw
	{
		private const int TextAlignCenter = 6;
		private const int BkModeOpaque = 2;

		private readonly IntPtr mWindow;
		private readonly Graphics mGraphics;
		private readonly bool mOwnsObject;
		private IntPtr mOriginalDC;
		private IntPtr mClip;
		private IntPtr mRegion;
		private readonly Matrix mHrgn2RectangleTransform;
		private bool mDisposed;

		/// <summary>
		/// Initializes a new instance of the <see cref="PageBuffer_GDI"/> class.
		/// 
		/// Note that passing <b>hwnd</b> means that <see cref="PageBuffer_GDI"/> will be optimized to use native scrolling.
		/// </summary>
		public PageBuffer_GDI(Graphics graphics, IntPtr hwnd, bool ownsObject)
			: this(graphics, ownsObject)
		{
			mWindow = hwnd;
		}

		public PageBuffer_GDI(Bitmap bitmap)
			: this(Graphics.FromImage(bitmap), true)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PageBuffer_GDI"/> class.
		/// </summary>
		[SecuritySafeCritical]
		public PageBuffer_GDI(Graphics graphics, bool ownsObject)
		{
			mGraphics = graphics;
			mOwnsObject = ownsObject;
			// The device context stays acquired for the buffer's lifetime and is released only on
			// explicit dispose, so Graphics methods on mGraphics cannot be used in between.
			mOriginalDC = NativeMethods.IsWinNT ? mGraphics.GetHdc() : IntPtr.Zero;
			if (NativeMethods.IsWinNT)
				mClip = NativeMethods.CreateRectRgn(0, 0, 0, 0);

			mHrgn2RectangleTransform = new Matrix();

			NativeMethods.SetTextAlign(mOriginalDC, TextAlignCenter);

			// set the updating of the text background (it will be filled when we draw the string)
			NativeMethods.SetBkMode(mOriginalDC, BkModeOpaque);
		}

		protected override void mdfec(bool explicitDisposing)
		{
			// Guard makes repeated dispose calls harmless; native regions are deleted even on
			// finalizer-path disposal.
			if (mDisposed)
				return;

			this.mDisposed = true;

			if (explicitDisposing)
			{
				// The device context must be released before the Graphics object is disposed.
				mGraphics.ReleaseHdc(mOriginalDC);
				mOriginalDC = IntPtr.Zero;

				if (mOwnsObject)
					mGraphics.Dispose();
			}

			DeleteRegion();
		}

		[SecuritySafeCritical]
		private void DeleteRegion()
		{
			if (mClip != IntPtr.Zero)
			{
				NativeMethods.DeleteObject(mClip);
				mClip = IntPtr.Zero;
			}

			if (mRegion != IntPtr.Zero)
			{
				NativeMethods.DeleteObject(mRegion);
				mRegion = IntPtr.Zero;
			}
		}

		public override void kmcot()
		{
			FlushGDI();
		}

		[SecuritySafeCritical]
		private void FlushGDI()
		{
			NativeMethods.GdiFlush();
		}

		[SecuritySafeCritical]
		public void ouxxw(Rectangle rect)
		{
			// remove the old region
			if (mRegion != IntPtr.Zero)
			{
				NativeMethods.DeleteObject(mRegion);
				mRegion = IntPtr.Zero;
			}

			// create a new region from it
			if (!rect.IsEmpty)
			{
				mRegion = NativeMethods.CreateRectRgn(rect.Left, rect.Top, rect.Right, rect.Bottom);
			}
			else
			{
				mRegion = IntPtr.Zero;
			}

			// now clip
			NativeMethods.SelectClipRgn(mOriginalDC, mRegion);
		}

		public override void nxeze(char chr, int x, int y, wpmmo style_, uauru properties_, oowhm background_, oowhm foreground_)
		{
			// when disposed, stop right away
			if (mDisposed)
				return;

			// just render to the whole page buffer
			((GdiGlyphFont)style_).nunkh(null, mOriginalDC, chr, x, y, properties_, (NativeSolidBrush)background_, (NativeSolidBrush)foreground_);
		}


		public override void azbrv(oowhm color, int x, int y, int width, int height)
		{
			// when disposed, stop right away
			if (mDisposed)
				return;

			// fill the given part in the buffer
			FillRectangleNative(color, x, y, width, height);
		}

		[SecuritySafeCritical]
		private void FillRectangleNative(oowhm color, int x, int y, int width, int height)
		{
			NativeSolidBrush drawingColor = (NativeSolidBrush)color;
			NativeMethods.Rect rect = new NativeMethods.Rect(x, y, width, height);

			// fill the given part in the buffer
			NativeMethods.FillRect(mOriginalDC, ref rect, drawingColor.Handle);
		}

		/// <summary>
		/// Returns an empty array when disposed or when no window handle was given, meaning nothing
		/// was scrolled natively.
		/// </summary>
		public override Rectangle[] kbfuf(int sourceX, int sourceY, int width, int height, int destX, int destY)
		{
			if (mDisposed)
				return new Rectangle[0];

			if (mWindow == IntPtr.Zero)
				return new Rectangle[0];

			return Scroll_Window(sourceX, sourceY, width, height, destX, destY);
		}

		[SecuritySafeCritical]
		private Rectangle[] Scroll_Window(int srcx, int srcy, int w, int h, int dstx, int dsty)
		{
			Rectangle sourceRect = new Rectangle(srcx, srcy, w, h);
			Rectangle destRect = new Rectangle(dstx, dsty, w, h);
			NativeMethods.Rect pScrollRect;

			// For a purely horizontal or vertical move with overlapping rectangles, the scroll
			// area spans both, e.g. source (0,16,80,100) to dest (0,0,80,100) gives (0,0,80,116),
			// so the uncovered strip is reported.
			if (srcx == dstx || srcy == dsty)
			{
				if (sourceRect.IntersectsWith(destRect))
				{
					pScrollRect = new NativeMethods.Rect(Rectangle.Union(destRect, sourceRect));
				}
				else
				{
					pScrollRect = new NativeMethods.Rect(destRect);
				}
			}
			else
			{
				pScrollRect = new NativeMethods.Rect(destRect);
			}

			// perform the scrolling (blitting)
			NativeMethods.ScrollWindowEx(mWindow, dstx - srcx, dsty - srcy, IntPtr.Zero, ref pScrollRect, mClip, IntPtr.Zero, 0);

			// get the rectangles representing the updated area
			Region updatedRegion = Region.FromHrgn(mClip);
			Rectangle[] result2;
			try
			{
				// the updated region may contain multiple rectangles
				RectangleF[] scans = updatedRegion.GetRegionScans(mHrgn2RectangleTransform);

				// from RectangleF[] to Rectangle[]
				Rectangle[] converted = new Rectangle[scans.Length];
				for (int i = 0; i < converted.Length; i++)
				{
					RectangleF rectf = scans[i];
					// Truncates coordinates to integers; region scans are whole pixels with the
					// identity transform.
					converted[i] = new Rectangle((int)rectf.X, (int)rectf.Y, (int)rectf.Width, (int)rectf.Height);
				}

				result2 = converted;
			}
			finally
			{
				updatedRegion?.Dispose();
			}

			return result2;
		}
	}

	/// <summary>
	/// Represents a GDI+ buffer.
	/// </summary>
	internal class PageBuffer_GGI : PageBuffer
	{
		private readonly bool mIsControlBuffer;
		private Graphics mScreenGraphics;
		private readonly bool mOwnsGraphicsObject;
		private bool mDisposed;
		private Bitmap mBuffer;
		private Graphics mInternalGraphics;
		private object mRenderingSyncManager;

		/// <summary>
		/// Initializes a new instance of the <see cref="PageBuffer_GGI"/> class.
		/// </summary>
		public PageBuffer_GGI(Graphics graphics, int width, int height)
		{
			mScreenGraphics = graphics;

			mBuffer = new Bitmap(Math.Max(width, 320), Math.Max(height, 240), PixelFormat.Format32bppArgb);

			mInternalGraphics = Graphics.FromImage(mBuffer);
			mInternalGraphics.SmoothingMode = SmoothingMode.HighSpeed;
			mInternalGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
			mIsControlBuffer = true;

			mRenderingSyncManager = new object();
		}

		/// <summary>
		/// Replaces the screen Graphics, disposing the old one; only control buffers (with an
		/// offscreen bitmap) do this.
		/// </summary>
		public override void RecreateBuffer(Func<Graphics> createGraphics)
		{
			lock (mRenderingSyncManager)
			{
				if (mBuffer == null)
					return;

				mScreenGraphics.Dispose();
				mScreenGraphics = createGraphics();
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PageBuffer_GGI"/> class.
		/// </summary>
		public PageBuffer_GGI(Bitmap bitmap)
			: this(Graphics.FromImage(bitmap), true)
		{
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="PageBuffer_GGI"/> class.
		/// </summary>
		public PageBuffer_GGI(Graphics graphics, bool ownsObject)
		{
			mScreenGraphics = graphics;
			mOwnsGraphicsObject = ownsObject;
			mScreenGraphics.SmoothingMode = SmoothingMode.HighSpeed;
			mScreenGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
			mRenderingSyncManager = new object();
		}

		/// <summary>
		/// Resizes the offscreen bitmap; its previous content is discarded, not copied. No-op
		/// without an offscreen bitmap.
		/// </summary>
		public override void gwhug(int width, int height)
		{
			lock (mRenderingSyncManager)
			{
				if (mBuffer == null)
					return;

				mInternalGraphics.Dispose();
				mBuffer.Dispose();

				Bitmap newBuffer = new Bitmap(width, height, PixelFormat.Format32bppArgb);
				Graphics newGraphics = Graphics.FromImage(newBuffer);

				mBuffer = newBuffer;
				mInternalGraphics = newGraphics;
			}
		}

		protected override void mdfec(bool explicitDisposing)
		{
			if (mDisposed)
				return;

			mDisposed = true;

			// Finalizer-path disposal touches no managed Graphics or Bitmap objects.
			if (!explicitDisposing)
				return;

			lock (mRenderingSyncManager)
			{
				if (mOwnsGraphicsObject)
					mScreenGraphics.Dispose();

				if (mBuffer != null)
				{
					mInternalGraphics.Dispose();
					mBuffer.Dispose();
				}
			}
		}

		public override void nxeze(char chr, int x, int y, wpmmo style_, uauru properties_, oowhm background_, oowhm foreground_)
		{
			lock (mRenderingSyncManager)
			{
				// when disposed, stop right away
				if (mDisposed)
					return;

				GdiGlyphFont style = (GdiGlyphFont)style_;
				// Without an offscreen bitmap, glyphs are drawn straight onto the screen.
				Graphics graphics = mInternalGraphics;
				if (graphics == null)
					graphics = mScreenGraphics;

				style.nunkh(graphics, IntPtr.Zero, chr, x, y, properties_, (NativeSolidBrush)background_, (NativeSolidBrush)foreground_);

				if (mInternalGraphics != null)
				{
					// The offscreen drawing must be flushed before its pixels are copied to the
					// screen.
					FlushGDIPlus(mInternalGraphics);

					// copy the rendered glyph from the buffer to the screen
					Rectangle glyphRect = new Rectangle(x, y, style_.eqnof, style_.lllsf);
					// Copies only the glyph cell, sized by the style's cell width and height.
					mScreenGraphics.DrawImage(mBuffer, x, y, glyphRect, GraphicsUnit.Pixel);
				}

				FlushGDIPlus(mScreenGraphics);
			}
		}

		public override void azbrv(oowhm color, int x, int y, int width, int height)
		{
			NativeSolidBrush gdiColor = (NativeSolidBrush)color;

			lock (mRenderingSyncManager)
			{
				// when disposed, stop right away
				if (mDisposed)
					return;

				// Fills both surfaces so the offscreen copy stays in sync for later scrolls.
				mScreenGraphics.FillRectangle(gdiColor.ManagedBrush, x, y, width, height);
				FlushGDIPlus(mScreenGraphics);

				if (mInternalGraphics != null)
				{
					// perform the drawing into the buffer as well
					mInternalGraphics.FillRectangle(gdiColor.ManagedBrush, x, y, width, height);
					FlushGDIPlus(mInternalGraphics);
				}
			}
		}

		/// <summary>
		/// Scrolling works only for control buffers; it always returns an empty array because the
		/// screen is redrawn here, leaving nothing for the caller to repaint.
		/// </summary>
		public override Rectangle[] kbfuf(int sourceX, int sourceY, int width, int height, int destX, int destY)
		{
			// scrolling by native means is no choice now
			lock (mRenderingSyncManager)
			{
				if (mDisposed || !mIsControlBuffer || mInternalGraphics == null)
					return new Rectangle[] { };

				Rectangle sourceRect = new Rectangle(sourceX, sourceY, width, height);
				Rectangle destRect = new Rectangle(destX, destY, width, height);

				// perform the scroll in the buffer
				mInternalGraphics.DrawImage(mBuffer, destX, destY, sourceRect, GraphicsUnit.Pixel);
				FlushGDIPlus(mInternalGraphics);

				// draw the scrolled content to the screen
				mScreenGraphics.DrawImage(mBuffer, destX, destY, destRect, GraphicsUnit.Pixel);
				FlushGDIPlus(mScreenGraphics);

				return new Rectangle[] { };
			}
		}

		private void FlushGDIPlus(Graphics graphics)
		{
			graphics.Flush();
		}
	}
}
