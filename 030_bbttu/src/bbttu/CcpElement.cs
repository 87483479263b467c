using System;

namespace bbttu
{

	/// <summary>
	/// Base class for CCP element.
	/// </summary>
	internal abstract class CcpElement : avcdl
	{
		private byte[] content;
		private int written;

		protected CcpElement()
			: base((txldd)0)
		{
		}

		/// <summary>
		/// Creates new CCP element from specified data. 
		/// </summary>
		/// <param name="type">CCP element type.</param>
		/// <param name="data">CCP element data.</param>
		protected CcpElement(txldd type, byte[] data)
			: base(type)
		{
			this.content = data;
			// Starts with the full array counted as written, so amyes reports every byte and jadec
			// appends after them.
			this.written = data.Length;
		}

		public byte[] jzzcc
		{
			get { return this.content; }
		}

		public override void uwbbg(txldd type, bool hasPadding, int length)
		{
			// drop old data
			this.content = null;
			// Resetting both fields makes the next jadec allocate a fresh buffer sized to its
			// first chunk.
			this.written = 0;

			base.uwbbg(type, hasPadding, length);
		}

		/// <summary>
		/// Adds data to buffer array.
		/// </summary>
		public override void jadec(byte[] buffer, int offset, int length)
		{
			// check that buffer is created
			if (null == this.content)
			{
				// The first chunk sets the exact size. For example, length 10 gives a 10-byte
				// buffer.
				this.content = new byte[length];
			}
			// check that buffer is large enough, otherwise increase its size
			else
			{
				// Example: 3000 bytes held and 200 added needs 3200. Doubling gives 6000, which
				// rounds up to 8192. A size already at 8192 still grows to 12288.
				int minSize = this.written + length;
				if (this.content.Length < minSize)
				{
					// try to double the size
					minSize = Math.Max(2 * this.content.Length, minSize);

					// make sure that the buffer is increased to size that is multiple of 4 kB (0x1000)
					if (minSize > (4 * 1024 - 1)) // 4095 
						minSize = (minSize | 4095) + 1;

					// create new buffer
					byte[] newData = new byte[minSize];

					// copy previous data
					this.content.CopyTo(newData, 0);

					// replace buffer
					this.content = newData;
				}
			}

			// copy new data
			Array.Copy(buffer, offset, this.content, this.written, length);

			// increment written count
			this.written += length;
		}

		/// <summary>
		/// Trims the buffer to the number of bytes actually written.
		/// </summary>
		public override void puphh()
		{
			// null data
			if (null == this.content)
			{
				// new buffer
				this.content = new byte[0];
				// An element that was never filled ends with an empty array, not null.
				return;
			}

			// nothing to resize
			if (this.content.Length == this.written)
				return;

			// resize buffer to actual length
			byte[] newBuffer = new byte[this.written];
			// Drops the growth slack so that jzzcc.Length equals the number of bytes received.
			Array.Copy(this.content, 0, newBuffer, 0, this.written);

			// save
			this.content = newBuffer;
		}

		/// <summary>
		/// Gets length to be encoded.
		/// </summary>
		public override int amyes
		{
			// Uses written, not content.Length, because the buffer can hold unused capacity until
			// puphh runs.
			get { return this.written; }
		}

		/// <summary>
		/// Encodes data element to be inserted into packet.
		/// </summary>
		public override void pujiw(DerEncoder writer)
		{
			// Writes the array as it is. Its length matches written only after puphh, or when it
			// was built from a full array.
			writer.ljkao(this.oaoje, this.content);
		}

		/// <summary>
		/// Returns byte array with complete binary CCP element.
		/// </summary>
		public byte[] okcwh()
		{
			return DerEncoder.nhvob(this);
		}
	}
}
