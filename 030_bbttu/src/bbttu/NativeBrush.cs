/*
 * Holds a GDI brush handle and a managed System.Drawing brush that subclasses fill in through
 * SetHandle and SetManagedBrush, while the color goes to the base class. eskqo frees the native
 * handle whether it is called from disposal or from the finalizer.
 */
using System;
using System.Drawing;
using System.Security;

namespace bbttu
{
    internal class NativeBrush : oowhm
    {
        private IntPtr brushHandle;
        private Brush managedBrush;

        public IntPtr Handle
        {
            get
            {
                return brushHandle;
            }
        }

        public Brush ManagedBrush
        {
            get
            {
                return managedBrush;
            }
        }

        public NativeBrush(Color color) : base(color)
        {
        }

        protected void SetHandle(IntPtr handle)
        {
            brushHandle = handle;
        }

        protected void SetManagedBrush(Brush brush)
        {
            managedBrush = brush;
        }

        ~NativeBrush()
        {
            // Passing false keeps the finalizer from touching the managed brush, which may already
            // have been finalized itself, so only the native handle is freed here.
            eskqo(false);
        }

        [SecuritySafeCritical]
        protected override void eskqo(bool disposing)
        {
            if (brushHandle != IntPtr.Zero)
            {
                NativeMethods.DeleteObject(brushHandle);
                // Zeroing the handle makes a repeated call skip DeleteObject.
                brushHandle = IntPtr.Zero;
            }
            if (!disposing || managedBrush == null)
            {
                return;
            }
            managedBrush.Dispose();
            managedBrush = null;
        }
    }
}
