/*
 * Lays out a version, a buffer count and a buffer pointer in declaration order so they match the
 * native descriptor layout.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security;

#pragma warning disable 0219

namespace bbttu {
	[StructLayout(LayoutKind.Sequential)]
	struct SecBufferDesc {

		private int version;
		private int bufferCount;
		private IntPtr buffers;

		public SecBufferDesc(IntPtr buffer, int count) {
			version = 0;
			bufferCount = count;
			buffers = buffer;
		}
	}
}
