using System;
using System.Runtime.InteropServices;

namespace bbttu
{
	/// <summary>
	/// A byte array (or a part of it) pinned in memory for native code, until freed.
	/// </summary>
	internal struct qarxj
	{
		private GCHandle handle;
		private readonly int offset;
		private readonly int count;

		public qarxj(byte[] array)
			: this(array, 0, array == null ? 0 : array.Length)
		{
		}

		public qarxj(byte[] array, int offset)
			: this(array, offset, array == null ? 0 : array.Length - offset)
		{
		}

		public qarxj(byte[] array, int offset, int count)
		{
			if (array != null)
				cpvbk.arlrq(array, offset, count);
			this.handle = array == null ? default(GCHandle) : GCHandle.Alloc(array, GCHandleType.Pinned);
			this.offset = offset;
			this.count = count;
		}

		/// <summary>Number of bytes.</summary>
		public int kcuuz
		{
			get { return count; }
		}

		/// <summary>Address of the first byte; zero for no array.</summary>
		public IntPtr eyfuw()
		{
			return handle.IsAllocated ? handle.AddrOfPinnedObject() + offset : IntPtr.Zero;
		}

		/// <summary>Unpins the array.</summary>
		public void abyyz()
		{
			if (handle.IsAllocated)
				handle.Free();
		}

		public static explicit operator qarxj(jaimz<byte> view)
		{
			if (!view.qaljj)
				throw new ArgumentException("The view is not in one array.", "view");
			return new qarxj(view.lnuqj, view.mlcbp, view.ozxfu);
		}
	}
}
