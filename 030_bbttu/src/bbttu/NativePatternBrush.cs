/*
 * Builds a GDI pattern brush from a one-plane, one-bit-per-pixel bitmap made from the given bits,
 * but only when IsWinNT is true; otherwise both handles stay zero. Cleanup frees the brush through
 * the base class, then the bitmap.
 */
using System;
using System.Drawing;
using System.Security;

namespace bbttu
{
    internal class NativePatternBrush : NativeBrush
    {
        private IntPtr bitmapHandle;

        [SecuritySafeCritical]
        public NativePatternBrush(int width, int height, byte[] bits)
            : base(Color.White)
        {
            if (NativeMethods.IsWinNT)
            {
                bitmapHandle = NativeMethods.CreateBitmap(width, height, 1, 1, bits);
                IntPtr value = NativeMethods.CreatePatternBrush(bitmapHandle);
                SetHandle(value);
            }
        }

        [SecuritySafeCritical]
        protected override void eskqo(bool disposing)
        {
            // The base call deletes the brush before the bitmap it was created from is deleted.
            base.eskqo(disposing);
            if (bitmapHandle != IntPtr.Zero)
            {
                NativeMethods.DeleteObject(bitmapHandle);
                bitmapHandle = IntPtr.Zero;
            }
        }
    }
}
