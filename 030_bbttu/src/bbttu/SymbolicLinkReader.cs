/*
 * Reads the target of a symbolic link by calling the C library's readlink through P/Invoke. It
 * passes a null-terminated UTF-8 path and a fixed pinned buffer, then decodes the returned bytes
 * as UTF-8.
 */
namespace bbttu {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Reflection.Emit;
    internal static class SymbolicLinkReader {
        [DllImport("libc", EntryPoint = "readlink", SetLastError = true)]
        private static extern IntPtr readlink(IntPtr path, IntPtr buf, IntPtr bufsize);
        public static string ReadTarget(string p0) {
            int n = 32768; // 32 KB should be enough (MAX_PATH is much shorter).
            int bufferSize = n;
            byte[] buffer = new byte[bufferSize];
            var bufferHandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            // readlink expects a C string, so a zero byte is appended before encoding.
            var pathHandle = GCHandle.Alloc(Rebex.EncodingTools.UTF8.GetBytes(p0 + '\0'), GCHandleType.Pinned);
            try {
                IntPtr result = readlink(pathHandle.AddrOfPinnedObject(), bufferHandle.AddrOfPinnedObject(), new IntPtr(bufferSize));
                int size = result.ToInt32();
                // A negative result means failure, and errno is available through
                // GetLastWin32Error because the import sets SetLastError.
                if (size < 0 || size > bufferSize) {
                    int em = Marshal.GetLastWin32Error();
                    throw new System.IO.IOException("Unable to determine symlink path (error code " + em + ").");
                }
                // readlink does not null-terminate its output, so the returned byte count bounds
                // the decode.
                return Rebex.EncodingTools.UTF8.GetString(buffer, 0, size);
            } finally {
                // Both handles are freed even when the call throws, so neither array stays pinned.
                bufferHandle.Free();
                pathHandle.Free();
            }
        }
    }
}
