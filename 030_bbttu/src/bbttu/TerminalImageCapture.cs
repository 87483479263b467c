/*
 * Renders a LegacyTerminalScreen into a bitmap, writes it to a stream in the chosen image format,
 * and maps the capture-format enums to System.Drawing image formats. Save holds the lock on
 * terminal.etkuw for the whole capture and sets bxeiy temporarily while rendering. The lock in
 * RenderBitmap re-enters the same monitor, so it does not block.
 */
using System;
using System.Drawing;
using Rebex.TerminalEmulation;
using System.IO;
using System.Drawing.Imaging;
using System.Security;

namespace bbttu
{
    internal static class TerminalImageCapture
    {
        [SecuritySafeCritical]
        private static Bitmap RenderBitmap(this LegacyTerminalScreen terminal, mmwcj font)
        {
            lock (terminal.etkuw)
            {
                // The width is terminal.rpwkl times the font width and the height is
                // terminal.ivuvq times the font height; for example, 80 and 8 give 640 pixels.
                Bitmap bitmap = new Bitmap(terminal.rpwkl * font.Width, terminal.ivuvq * font.Height);
                // The graphics object is disposed before the bitmap is returned, and the caller
                // then owns the bitmap.
                using (udpgn graphics = arhlx.pkvty(bitmap))
                {
                    terminal.rqzox(graphics, font, 0, 0, terminal.rpwkl, terminal.ivuvq);
                }
                return bitmap;
            }
        }

        [SecuritySafeCritical]
        public static void Save(this LegacyTerminalScreen terminal, Stream output, ImageFormat format, TerminalCaptureOptions options, mmwcj font)
        {
            lock (terminal.etkuw)
            {
                if (output == null)
                {
                    throw new ArgumentNullException("output");
                }
                bool previousCursorHidden = terminal.bxeiy;
                try
                {
                    // Unless DoNotHideCursor is given, bxeiy is forced to true; the finally block
                    // restores the earlier value even if rendering or saving throws.
                    if ((options & TerminalCaptureOptions.DoNotHideCursor) == TerminalCaptureOptions.None)
                    {
                        terminal.bxeiy = true;
                    }
                    // A null font falls back to TerminalFont.gsfgx.
                    using (Bitmap image = terminal.RenderBitmap(font ?? TerminalFont.gsfgx))
                    {
                        image.Save(output, format);
                    }
                }
                finally
                {
                    terminal.bxeiy = previousCursorHidden;
                }
            }
        }

        public static ImageFormat ToImageFormat(TerminalImageFormat format)
        {
            // The cast relies on both enums sharing the same numeric values.
            return ToImageFormat((TerminalCaptureFormat)format);
        }

        public static ImageFormat ToImageFormat(TerminalCaptureFormat format)
        {
            switch (format)
            {
                case TerminalCaptureFormat.Png:
                    return ImageFormat.Png;
                case TerminalCaptureFormat.Jpeg:
                    return ImageFormat.Jpeg;
                case TerminalCaptureFormat.Gif:
                    return ImageFormat.Gif;
                case TerminalCaptureFormat.Bmp:
                    return ImageFormat.Bmp;
                case TerminalCaptureFormat.Tiff:
                    return ImageFormat.Tiff;
                // An unmatched value yields null instead of throwing.
                default:
                    return null;
            }
        }
    }
}
