/*
 * Declares the user32, gdi32 and gdiplus entry points used for drawing and posting window
 * messages, and the Win32 message, scroll, background-mode and text-alignment constants passed to
 * them. The Rect struct is marshaled by reference into FillRect, ScrollWindowEx and ExtTextOut.
 * The brush classes read IsWinNT to decide whether native GDI objects are created at all.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace bbttu
{
    internal partial class NativeMethods
    {
        /// <summary>
        /// Stays null until IsWinNT is first read, then caches the platform check; concurrent first
        /// reads each compute the same value.
        /// </summary>
        private static bool? isWinNT;
        public static bool IsWinNT
        {
            get
            {
                if (isWinNT == null)
                {
                    isWinNT = Environment.OSVersion.Platform == PlatformID.Win32NT;
                }
                return isWinNT.Value;
            }
        }

        /// <summary>
        /// The private constructor means the class is used only through its static members.
        /// </summary>
        private NativeMethods()
        {
        }

        /// <summary>
        /// Standard delta reported for one notch of mouse wheel rotation.
        /// </summary>
        public const int WHEEL_DELTA = 120;
        public const int WM_PAINT = 15;

        public const int WM_ERASEBKGND = 20;
        public const int WM_KEYDOWN = 256;
        public const int WM_SYSCHAR = 262;
        public const int WM_USER = 1024;
        public const int SB_LINEUP = 0;
        public const int SB_LINEDOWN = 1;
        public const int SB_PAGEUP = 2;
        public const int SB_PAGEDOWN = 3;
        public const int TRANSPARENT = 1;
        public const int OPAQUE = 2;
        /// <summary>
        /// ETO_ values are bit flags for ExtTextOut's options argument and can be combined, e.g.
        /// ETO_OPAQUE | ETO_CLIPPED = 6.
        /// </summary>
        public const int ETO_OPAQUE = 2;
        public const int ETO_CLIPPED = 4;

        /// <summary>
        /// Horizontal TA_ values for SetTextAlign, meant to be combined with one vertical value
        /// from the group below.
        /// </summary>
        public const int TA_LEFT = 0;
        public const int TA_RIGHT = 2;
        public const int TA_CENTER = 6;

        public const int TA_TOP = 0;
        public const int TA_BOTTOM = 8;
        public const int TA_BASELINE = 24;

        /// <summary>
        /// Sequential layout keeps the fields in Win32 RECT order (left, top, right, bottom), which
        /// the native calls read through the ref parameter.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Rect
        {
            private int left;
            private int top;
            private int right;
            private int bottom;

            /// <summary>
            /// Turns an origin plus a size into edges, so x=10 and width=5 give left=10 and
            /// right=15; GDI treats the right and bottom edges as exclusive.
            /// </summary>
            public Rect(int x, int y, int width, int height)
            {
                left = x;
                top = y;
                right = x + width;
                bottom = y + height;
            }

            public Rect(Rectangle rectangle)
                : this(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height)
            {
            }

            /// <summary>
            /// Shifts all four edges by the same amount, so the width and height stay unchanged.
            /// </summary>
            public void Offset(int dx, int dy)
            {
                left += dx;
                top += dy;
                right += dx;
                bottom += dy;
            }
        }

        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        public static extern int PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "ScrollWindowEx")]
        public static extern int ScrollWindowEx(IntPtr hwnd, int dx, int dy, IntPtr scroll, ref Rect clip, IntPtr region, IntPtr update, uint flags);

        [DllImport("user32.dll", EntryPoint = "FillRect")]
        public static extern int FillRect(IntPtr hdc, ref Rect rectangle, IntPtr brush);

        [DllImport("gdi32.dll", EntryPoint = "SelectObject")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        public static extern int DeleteObject(IntPtr hObject);

        /// <summary>
        /// Reads count UTF-16 characters starting at the address of c, so the caller must pass a
        /// reference into a buffer holding at least that many; SetLastError lets a failure be read
        /// with Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "ExtTextOutW", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int ExtTextOut(IntPtr hdc, int x, int y, int options, ref Rect rectange, ref char c, int count, IntPtr dx);

        [DllImport("gdi32.dll", EntryPoint = "GdiFlush")]
        public static extern int GdiFlush();

        [DllImport("gdi32.dll", EntryPoint = "CreatePatternBrush")]
        public static extern IntPtr CreatePatternBrush(IntPtr hbitmap);

        [DllImport("gdi32.dll", EntryPoint = "CreateBitmap")]
        public static extern IntPtr CreateBitmap(int width, int height, int planes, int bitsPerPixel, byte[] bits);

        [DllImport("gdi32.dll", EntryPoint = "SetTextColor")]
        public static extern int SetTextColor(IntPtr hdc, int color);

        [DllImport("gdi32.dll", EntryPoint = "SetBkColor")]
        public static extern int SetBkColor(IntPtr hdc, int color);

        [DllImport("gdi32.dll", EntryPoint = "SetBkMode")]
        public static extern int SetBkMode(IntPtr hdc, int mode);

        [DllImport("gdi32.dll", EntryPoint = "SetTextAlign")]
        public static extern int SetTextAlign(IntPtr hdc, int mode);

        /// <summary>
        /// Takes a COLORREF laid out as 0x00BBGGRR, as built by NativeSolidBrush.ToColorRef.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "CreateSolidBrush")]
        public static extern IntPtr CreateSolidBrush(int color);

        /// <summary>
        /// Copies the window's update region into hrgn, an existing region the caller creates (for
        /// example with CreateRectRgn) and later deletes.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetUpdateRgn")]
        public static extern int GetUpdateRgn(IntPtr hwd, IntPtr hrgn, [MarshalAs(UnmanagedType.Bool)] bool erase);

        [DllImport("gdi32.dll", EntryPoint = "CreateRectRgn")]
        public static extern IntPtr CreateRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);

        [DllImport("gdi32.dll", EntryPoint = "SelectClipRgn")]
        internal static extern int SelectClipRgn(IntPtr hdc, IntPtr hrgn);

        [DllImport("gdiplus.dll")]
        internal static extern int GdipSetImagePalette(IntPtr image, IntPtr palette);
    }
}
