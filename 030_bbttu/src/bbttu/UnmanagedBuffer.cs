using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace bbttu
{
    /// <summary>
    /// Buffer in unmanaged memory.
    /// </summary>
    internal class UnmanagedBuffer : IDisposable
    {
        /// <summary>
        /// Length guaranteed to be allocated.
        /// </summary>
        public int Length
        {
            get { return length; }
        }

        /// <summary>
        /// Allocates a new array of bytes with specified <paramref name="length" />.
        /// </summary>
        /// <param name="length">The length of the allocated buffer.</param>
        [SecuritySafeCritical]
        public UnmanagedBuffer(int length)
        {
            this.length = length;
            // Memory from AllocHGlobal is not zero-filled, so reading a location before writing it
            // returns arbitrary bytes.
            pointer = Marshal.AllocHGlobal(length);
        }

        /// <summary>
        /// Returns buffer pointer.
        /// </summary>
        /// <returns>Buffer pointer as <see cref="IntPtr" />.</returns>
        [SecuritySafeCritical]
        public IntPtr GetPointer()
        {
            // The pointer stays valid only until Dispose, which resets it to IntPtr.Zero.
            return pointer;
        }

        /// <summary>
        /// Writes byte into <see cref="UnmanagedBuffer" /> at <paramref name="offset" />.
        /// </summary>
        /// <param name="offset">The offset in the allocated memory.</param>
        /// <param name="value">The byte value to be written at given offset.</param>
        [SecuritySafeCritical]
        public void WriteByte(int offset, byte value)
        {
            // The Marshal read and write calls do not check offset against Length. The caller must
            // keep offset plus the value size within the buffer.
            Marshal.WriteByte(pointer, offset, value);
        }

        /// <summary>
        /// Reads byte from <see cref="UnmanagedBuffer" /> at <paramref name="offset" />.
        /// </summary>
        /// <param name="offset">The offset in the allocated memory.</param>
        /// <returns>
        /// If the <paramref name="offset" /> is out of the allocated space then the behavior is undefined.
        /// </returns>
        [SecuritySafeCritical]
        public byte ReadByte(int offset)
        {
            return Marshal.ReadByte(pointer, offset);
        }

        /// <summary>
        /// Writes Int64 (8 bytes) into <see cref="UnmanagedBuffer" /> at <paramref name="offset" />.
        /// </summary>
        /// <param name="offset">The offset in the allocated memory.</param>
        /// <param name="value">The Int64 value to be written at given offset.</param>
        [SecuritySafeCritical]
        public void WriteInt64(int offset, long value)
        {
            Marshal.WriteInt64(pointer, offset, value);
        }

        /// <summary>
        /// Reads Int64 (8 bytes) from <see cref="UnmanagedBuffer" /> at <paramref name="offset" />.
        /// </summary>
        /// <param name="offset">The offset in the allocated memory.</param>
        /// <returns>If the <paramref name="offset" /> is out of the allocated space then the behavior is undefined.</returns>
        [SecuritySafeCritical]
        public long ReadInt64(int offset)
        {
            return Marshal.ReadInt64(pointer, offset);
        }

        /// <summary>
        /// Writes Int32 (4 bytes) into <see cref="UnmanagedBuffer" /> at <paramref name="offset" />.
        /// </summary>
        /// <param name="offset">The offset in the allocated memory.</param>
        /// <param name="value">The Int32 value to be written at given offset.</param>
        [SecuritySafeCritical]
        public void WriteInt32(int offset, int value)
        {
            Marshal.WriteInt32(pointer, offset, value);
        }

        /// <summary>
        /// Reads Int32 (4 bytes) from <see cref="UnmanagedBuffer" /> at <paramref name="offset" />.
        /// </summary>
        /// <param name="offset">The offset in the allocated memory.</param>
        /// <returns>If the <paramref name="offset" /> is out of the allocated space then the behavior is undefined.</returns>
        [SecuritySafeCritical]
        public int ReadInt32(int offset)
        {
            return Marshal.ReadInt32(pointer, offset);
        }

        /// <summary>
        /// Writes Int16 (2 bytes) into <see cref="UnmanagedBuffer" /> at <paramref name="offset" />.
        /// </summary>
        /// <param name="offset">The offset in the allocated memory.</param>
        /// <param name="value">The Int16 value to be written at given offset.</param>
        [SecuritySafeCritical]
        public void WriteInt16(int offset, short value)
        {
            Marshal.WriteInt16(pointer, offset, value);
        }

        /// <summary>
        /// Reads Int16 (2 bytes) from <see cref="UnmanagedBuffer" /> at <paramref name="offset" />.
        /// </summary>
        /// <param name="offset">The offset in the allocated memory.</param>
        /// <returns>
        /// If the <paramref name="offset" /> is out of the allocated space then the behavior is undefined.</returns>
        [SecuritySafeCritical]
        public short ReadInt16(int offset)
        {
            return Marshal.ReadInt16(pointer, offset);
        }

        /// <summary>
        /// Writes IntPtr (machine specific word size) into <see cref="UnmanagedBuffer" /> at <paramref name="offset" />.
        /// </summary>
        /// <param name="offset">The offset in the allocated memory.</param>
        /// <param name="value">The IntPtr value to be written at given offset.</param>
        [SecuritySafeCritical]
        public void WriteIntPtr(int offset, IntPtr value)
        {
            Marshal.WriteIntPtr(pointer, offset, value);
        }

        /// <summary>
        /// Reads IntPtr (machine specific word size) from <see cref="UnmanagedBuffer" /> at <paramref name="offset" />.
        /// </summary>
        /// <param name="offset">The offset in the allocated memory.</param>
        /// <returns>
        /// If the <paramref name="offset" /> is out of the allocated space then the behavior is undefined.</returns>
        [SecuritySafeCritical]
        public IntPtr ReadIntPtr(int offset)
        {
            return Marshal.ReadIntPtr(pointer, offset);
        }

        /// <summary>
        /// Turns currently allocated memory into <code>byte</code> array.
        /// </summary>
        /// <returns>The <code>byte</code> array.</returns>
        [SecuritySafeCritical]
        public byte[] ToArray()
        {
            // Copies all Length bytes. A buffer from FromString("ab") gives 6 bytes: the text plus
            // the two terminator bytes.
            var arr = new byte[length];
            Marshal.Copy(pointer, arr, 0, length);
            return arr;
        }

        /// <summary>
        /// Copies <paramref name="len" /> bytes from allocated memory starting at
        /// <paramref name="offset"/> into new <code>byte</code> array.
        /// </summary>
        /// <param name="offset">Zero-based offset in the allocated memory.</param>
        /// <param name="len">Number of bytes to be copied.</param>
        /// <returns></returns>
        public byte[] ToArray(int offset, int len)
        {
            // offset must lie in [0, Length), so an offset equal to Length throws even when len is
            // 0.
            if (offset < 0 || offset >= length) throw new ArgumentOutOfRangeException("offset");
            // With Length 16 and offset 10, len may be at most 6; a len of 7 throws.
            if (offset + len > length) throw new ArgumentOutOfRangeException("len");

            var bytes = new byte[len];

            CopyTo(offset, len, bytes, 0);
            return bytes;
        }

        /// <summary>
        /// Disposes resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The memory is already freed at this point, so the finalizer is not needed for this
            // instance.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Frees the pointer.
        /// </summary>
        [SecuritySafeCritical]
        protected virtual void Dispose(bool disposing)
        {
            // Resetting pointer to Zero makes a second Dispose, or the finalizer after Dispose, do
            // nothing.
            if (pointer != IntPtr.Zero)
            {
                // The block is freed only when this instance owns it, but the pointer is cleared
                // either way.
                if (ownsMemory)
                    Marshal.FreeHGlobal(pointer);
                pointer = IntPtr.Zero;
            }
        }

        ~UnmanagedBuffer()
        {
            // Runs only if Dispose was never called. It still frees the unmanaged block.
            Dispose(false);
        }

        private int length;

        private IntPtr pointer;

        /// <summary>
        /// Starts as true and is never changed here, so every instance frees its own block.
        /// </summary>
        private bool ownsMemory = true;

        /// <summary>
        /// Writes Int64 at <paramref name="offset" /> of the given pointer.
        /// </summary>
        [SecuritySafeCritical]
        internal static void WriteInt64To(IntPtr ptr, int offset, Int64 value)
        {
            Marshal.WriteInt64(ptr, offset, value);
        }

        [SecuritySafeCritical]
        internal static Int64 ReadInt64From(IntPtr ptr, int offset)
        {
            return Marshal.ReadInt64(ptr, offset);
        }

        [SecuritySafeCritical]
        internal static void WriteIntPtrTo(IntPtr ptr, int offset, IntPtr value)
        {
            Marshal.WriteIntPtr(ptr, offset, value);
        }

        [SecuritySafeCritical]
        internal static IntPtr ReadIntPtrFrom(IntPtr ptr, int offset)
        {
            return Marshal.ReadIntPtr(ptr, offset);
        }

        [SecuritySafeCritical]
        internal byte[] ReadByteArray(int offset)
        {
            // The expected layout at offset is an Int32 byte count, followed by a pointer to the
            // data at offset + IntPtr.Size. On a 64-bit process that means the count at offset and
            // the pointer at offset + 8.
            var arrLen = Marshal.ReadInt32(pointer, offset);
            var arr = new byte[arrLen];
            // A count of 0 skips the copy and returns an empty array. A negative count has already
            // thrown at new byte[].
            if (arrLen > 0) Marshal.Copy(ReadIntPtr(offset + IntPtr.Size), arr, 0, arrLen);
            return arr;
        }

        [SecuritySafeCritical]
        public static string ReadAnsiString(IntPtr ptr)
        {
            // Reads bytes up to the first zero byte.
            return Marshal.PtrToStringAnsi(ptr);
        }

        [SecuritySafeCritical]
        public static string ReadAnsiString(IntPtr ptr, int nb)
        {
            // Reads exactly nb bytes, with no terminator needed.
            return Marshal.PtrToStringAnsi(ptr, nb);
        }

        [SecuritySafeCritical]
        internal void CopyFrom(byte[] bytes, int offset, int count, int destOffset)
        {
            // The offset is added through ToInt64, so the address arithmetic holds for both 32-bit
            // and 64-bit pointers.
            var ptr1 = new IntPtr(pointer.ToInt64() + destOffset);
            Marshal.Copy(bytes, offset, ptr1, count);
        }

        [SecuritySafeCritical]
        internal void CopyTo(int offset, int count, byte[] bytes, int destOffset)
        {
            Marshal.Copy(new IntPtr(pointer.ToInt64() + offset), bytes, destOffset, count);
        }

        /// <summary>
        /// The buffer length equals bytes.Length. A null array throws at bytes.Length.
        /// </summary>
        public static UnmanagedBuffer FromBytes(byte[] bytes)
        {
            var bp = new UnmanagedBuffer(bytes.Length);
            bp.CopyFrom(bytes, 0, bytes.Length, 0);
            return bp;
        }

        public static UnmanagedBuffer FromString(string str)
        {
            // Encoding.Unicode uses two bytes per char. For "ab" that gives 4 bytes and a 6-byte
            // buffer, with a zero Int16 written at offset 4 as the terminator.
            var bytes = Encoding.Unicode.GetBytes(str);
            var bp = new UnmanagedBuffer(bytes.Length + 2);
            bp.CopyFrom(bytes, 0, bytes.Length, 0);
            bp.WriteInt16(bytes.Length, 0);
            return bp;
        }
    }
}
