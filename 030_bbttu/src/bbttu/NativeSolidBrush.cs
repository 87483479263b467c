/*
 * Stores a color as a COLORREF. On NT platforms it also creates a native GDI solid brush;
 * elsewhere it creates a managed SolidBrush, which the base class disposes.
 */
using System;
using System.Drawing;
using System.Security;

namespace bbttu
{
    internal class NativeSolidBrush : NativeBrush
    {
        private int colorRef;

        public int ColorRef
        {
            get
            {
                return colorRef;
            }
        }

        [SecuritySafeCritical]
        public NativeSolidBrush(Color color) : base(color)
        {
            colorRef = ToColorRef(color);
            if (NativeMethods.IsWinNT)
            {
                IntPtr value = NativeMethods.CreateSolidBrush(colorRef);
                SetHandle(value);
            }
            else
            {
                SolidBrush value2 = new SolidBrush(color);
                SetManagedBrush(value2);
            }
        }

        private static int ToColorRef(Color color)
        {
            // Packs red into the low byte, green above it and blue above that, and drops alpha:
            // R=0x12, G=0x34, B=0x56 gives 0x563412.
            return color.R + (color.G << 8) + (color.B << 16);
        }
    }
}
