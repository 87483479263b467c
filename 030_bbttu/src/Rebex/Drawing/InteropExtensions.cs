using System;
using System.Runtime.InteropServices;
using System.Security;
using Rebex;

namespace Rebex.Drawing{
    internal static class InteropExtensions
    {
        /// <summary>
        /// Marshals a Win32 Unicode string.
        /// </summary>
        /// <param name="value">The value to marshal.</param>
        /// <returns>Returns a marshaled Win32 pointer to the Unicode string, or a zero pointer for null.</returns>
        [SecuritySafeCritical]
        public static IntPtr ToUnicodeHGlobal(string value)
        {
            IntPtr result;
            if (value == null)
            {
                result = IntPtr.Zero;
            }
            else
            {
                // The caller owns this unmanaged block and must release it with
                // Marshal.FreeHGlobal; freeing IntPtr.Zero does nothing.
                result = Marshal.StringToHGlobalUni(value);
            }
            return result;
        }
    }
}
