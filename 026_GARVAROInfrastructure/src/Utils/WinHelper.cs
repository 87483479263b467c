using System;
using System.Runtime.InteropServices;

namespace GARVARO.Infrastructure.Utils
{
    public static class WinHelper
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }

        [DllImport("user32.dll")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        /// <summary>
        /// Milliseconds since the user's last keyboard or mouse input; 0 where the system does not tell.
        /// </summary>
        public static uint GetIdleTimeMs()
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                return 0;
            LASTINPUTINFO info = new LASTINPUTINFO();
            info.cbSize = (uint)Marshal.SizeOf(info);
            if (!GetLastInputInfo(ref info))
                return 0;
            return (uint)Environment.TickCount - info.dwTime;
        }
    }
}
