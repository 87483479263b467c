/*
 * Builds an SSPI buffer descriptor and its buffer entries in one native block, and lets callers
 * fill or read each entry as a byte array. The header and every entry have the same size: two
 * 4-byte ints plus a pointer. The header holds version 0, the entry count and a pointer to the
 * first entry, which sits right after the header. GetHandle gives the block's address for native
 * calls; GetBuffer reads back whatever length and pointer are stored there afterwards.
 */
using System;

using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security;

#pragma warning disable 0219

namespace bbttu
{
	class NativeSecBufferDesc
	{
		private readonly bltfx descriptor;
		private readonly bltfx[] buffers;
		private int entrySize;

		private NativeSecBufferDesc()
		{
			descriptor = null;
			buffers = new bltfx[0];
		}

		/// <summary>
		/// Empty has no native block, so GetHandle returns IntPtr.Zero and every index passed to
		/// SetBuffer or GetBuffer throws.
		/// </summary>
		public static NativeSecBufferDesc Empty { get { return new NativeSecBufferDesc(); } }

		public NativeSecBufferDesc(int count)
		{
			if (count < 1)
				throw new ArgumentOutOfRangeException("count");

			// On a 64-bit process entrySize is 16, so a count of 2 gives a 48-byte block with
			// entries at offsets 16 and 32.
			entrySize = 8 + IntPtr.Size;

			// native array header
			descriptor = new bltfx(entrySize + (count * entrySize));
			descriptor.ocbqf(0, 0);
			descriptor.ocbqf(4, count);
			descriptor.hwjhd(8, new IntPtr(descriptor.lkdgz().ToInt64() + entrySize));
			buffers = new bltfx[count];
			for(int i = 0; i < count; i++) {
				var idx = entrySize + (entrySize * i);
				descriptor.ocbqf(idx, 0);
				descriptor.ocbqf(idx+4, 0);
				descriptor.hwjhd(idx+8, IntPtr.Zero);
			}
		}

		public IntPtr GetHandle()
		{
			if (descriptor == null)
				return IntPtr.Zero;

			return descriptor.lkdgz();
		}

		public void SetBuffer(int index, int flags, byte[] value)
		{
			if (index < 0 || index >= buffers.Length) throw new ArgumentOutOfRangeException("index");
			int valueLength = 0;
			IntPtr valueValuePtr;
			if (value != null)
			{
				valueLength = value.Length;
				var dest = bltfx.whgck(value);

				// Holding the object here keeps it referenced while its pointer is stored in the
				// entry.
				buffers[index] = dest;
				valueValuePtr = dest.lkdgz();
			}
			else
			{
				buffers[index] = null;
				valueValuePtr = IntPtr.Zero;
			}

			var offset = entrySize + (entrySize * index);
			descriptor.ocbqf(offset, valueLength);
			descriptor.ocbqf(offset + 4, flags);
			descriptor.hwjhd(offset + 8, valueValuePtr);
		}

		[SecuritySafeCritical]
		public byte[] GetBuffer(int index)
		{
			if (index < 0 || index >= buffers.Length) throw new ArgumentOutOfRangeException("index");
			var offset = entrySize + (entrySize * index);
			int size = descriptor.kqsds(offset);
			var ptr = descriptor.brtgf(offset + 8);
            if (ptr == IntPtr.Zero)
                return null;

            byte[] buffer = new byte[size];
			Marshal.Copy(ptr, buffer, 0, size);
			return buffer;
		}
	}
}
