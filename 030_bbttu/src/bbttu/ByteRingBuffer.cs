/*
 * Fixed-size circular byte queue guarded by one lock. Writes append after the last stored byte and
 * wrap to index 0, and reads consume from readPosition forward. Both copy in at most two chunks
 * around the array end.
 */
namespace bbttu
{
	using Microsoft.Win32;
	using Rebex;
	using Rebex.IO;
	using Rebex.IO.FileSystem;
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.IO.Compression;
	using System.Runtime.Serialization.Formatters.Binary;
	using System.Windows.Forms;

	internal class ByteRingBuffer
	{
		// Fields
		private readonly byte[] data;
		private readonly int capacity;
		private int readPosition;
		/// <summary>
		/// Count of stored unread bytes. Free space is capacity minus this, and the write index is
		/// readPosition plus this, so no separate write pointer is kept.
		/// </summary>
		private int available;
		private readonly object syncRoot = new object();

		// Methods
		public ByteRingBuffer(int capacity)
		{
			this.data = new byte[capacity];
			this.capacity = capacity;
		}

		public void owsoe()
		{
			lock (this.syncRoot)
			{
				this.readPosition = this.available = 0;
			}
		}

		// Properties
		public int xcgvh
		{
			get
			{
				return this.capacity;
			}
		}

		public int aontg
		{
			get
			{
				return (this.capacity - this.available);
			}
		}

		public int ehlyv
		{
			get
			{
				return this.available;
			}
		}

		public int apdhh(byte[] buffer, int offset, int count)
		{
			cpvbk.arlrq(buffer, offset, count);
			if (count == 0)
			{
				return 0;
			}
			lock (this.syncRoot)
			{
				int num;
				// Reads only what is stored: asking for 10 with 4 available copies 4 and returns
				// 4, and an empty buffer returns 0.
				count = num = Math.Min(count, this.available);
				while (count > 0)
				{
					// Each chunk stops at the array end. For example, with capacity 8,
					// readPosition 6 and count 4, it copies 2 bytes and then wraps to copy 2 from
					// index 0.
					int length = Math.Min(count, this.capacity - this.readPosition);
					Array.Copy(this.data, this.readPosition, buffer, offset, length);
					offset += length;
					count -= length;
					this.readPosition = (this.readPosition + length) % this.capacity;
					this.available -= length;
				}
				return num;
			}
		}

		public void ezgrj(byte[] buffer, int offset, int count)
		{
			cpvbk.arlrq(buffer, offset, count);
			if (count == 0)
			{
				return;
			}
			lock (this.syncRoot)
			{
				// Writes are all-or-nothing: an overflow throws before any byte is copied.
				if (count > this.aontg)
				{
					throw new InvalidOperationException("Not enough space in the buffer.");
				}
				int index = (this.readPosition + this.available) % this.data.Length;
				while (count > 0)
				{
					int length = Math.Min(count, this.capacity - index);
					Array.Copy(buffer, offset, this.data, index, length);
					offset += length;
					count -= length;
					index = (index + length) % this.capacity;
					this.available += length;
				}
			}
		}

		public int bpvvc()
		{
			lock (this.syncRoot)
			{
				// -1 marks an empty buffer; otherwise the byte is returned as 0 to 255.
				if (this.available == 0)
				{
					return -1;
				}
				byte num = this.data[this.readPosition];
				this.readPosition = (this.readPosition + 1) % this.capacity;
				this.available--;
				return num;
			}
		}
	}
}
