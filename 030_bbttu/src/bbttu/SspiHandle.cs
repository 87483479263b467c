/*
 * A buffer two pointers wide, zeroed by the constructor and by Clear; IsEmpty holds only while
 * both pointer slots are zero.
 */
using System;

namespace bbttu
{
	internal abstract class SspiHandle : bltfx
	{
		public bool IsEmpty
		{
			get
			{
				nint value = this.brtgf(0);
				nint value2 = this.brtgf(IntPtr.Size);
				return value == IntPtr.Zero && value2 == IntPtr.Zero;
			}
		}

		public SspiHandle() :
			base(IntPtr.Size * 2)
		{
			this.Clear();
		}
		public void Clear()
		{
			this.hwjhd(0, IntPtr.Zero);
			this.hwjhd(IntPtr.Size, IntPtr.Zero);
		}
	}
}
