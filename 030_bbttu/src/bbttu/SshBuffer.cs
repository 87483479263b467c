using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace bbttu
{
	/// <summary>
	/// Buffer of SSH wire data (big-endian lengths, strings and multiple-precision integers), written
	/// into a growing buffer or read from (and written into) a given array.
	/// </summary>
	internal class bugib
	{
		private readonly MemoryStream stream;
		private readonly bool fixedSize;

		public bugib()
		{
			this.stream = new MemoryStream();
		}

		public bugib(byte[] buffer)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			this.stream = new MemoryStream(buffer, 0, buffer.Length, true, true);
			this.fixedSize = true;
		}

		/// <summary>
		/// Returns the data written.
		/// </summary>
		public byte[] dcilt()
		{
			if (this.fixedSize && this.stream.Position == this.stream.Length)
				return this.stream.GetBuffer();
			byte[] data = new byte[this.fixedSize ? this.stream.Position : this.stream.Length];
			Array.Copy(this.stream.GetBuffer(), data, data.Length);
			return data;
		}

		private void WriteLength(int length)
		{
			this.stream.WriteByte((byte)(length >> 24));
			this.stream.WriteByte((byte)(length >> 16));
			this.stream.WriteByte((byte)(length >> 8));
			this.stream.WriteByte((byte)length);
		}

		/// <summary>
		/// Writes a string (length and bytes).
		/// </summary>
		public void vvbhl(byte[] data)
		{
			if (data == null)
				data = new byte[0];
			WriteLength(data.Length);
			this.stream.Write(data, 0, data.Length);
		}

		/// <summary>
		/// Writes a text string.
		/// </summary>
		public void gtxmv(string text)
		{
			vvbhl(Encoding.UTF8.GetBytes(text));
		}

		/// <summary>
		/// Writes an unsigned big-endian number as an mpint.
		/// </summary>
		public void kplal(byte[] value)
		{
			int start = 0;
			while (value != null && start < value.Length && value[start] == 0)
				start++;
			int length = value == null ? 0 : value.Length - start;
			bool pad = length > 0 && (value[start] & 0x80) != 0;
			WriteLength(length + (pad ? 1 : 0));
			if (pad)
				this.stream.WriteByte(0);
			if (length > 0)
				this.stream.Write(value, start, length);
		}

		/// <summary>
		/// Reads a string (length and bytes).
		/// </summary>
		public byte[] gkeqt()
		{
			byte[] header = new byte[4];
			if (this.stream.Read(header, 0, 4) != 4)
				throw new CryptographicException("Unexpected end of SSH data.");
			int length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
			if (length < 0 || length > this.stream.Length - this.stream.Position)
				throw new CryptographicException("Invalid SSH data length.");
			byte[] data = new byte[length];
			this.stream.Read(data, 0, length);
			return data;
		}

		/// <summary>
		/// Reads a text string.
		/// </summary>
		public string rvgwa()
		{
			return Encoding.UTF8.GetString(gkeqt());
		}

		/// <summary>
		/// Reads an mpint as an unsigned big-endian number.
		/// </summary>
		public byte[] ozsiq()
		{
			byte[] data = gkeqt();
			if (data.Length > 0 && (data[0] & 0x80) != 0)
				throw new CryptographicException("Negative SSH integer.");
			return data.Length == 0 ? new byte[1] : Asn1Integer.tnnrn(data);
		}

		/// <summary>
		/// Writes one byte (key blobs).
		/// </summary>
		public void yxapd(byte value)
		{
			this.stream.WriteByte(value);
		}

		/// <summary>
		/// Writes a little-endian 16-bit number (key blobs).
		/// </summary>
		public void xxwdo(short value)
		{
			this.stream.WriteByte((byte)value);
			this.stream.WriteByte((byte)(value >> 8));
		}

		/// <summary>
		/// Writes a little-endian 32-bit number (key blobs).
		/// </summary>
		public void jbhuf(int value)
		{
			this.stream.WriteByte((byte)value);
			this.stream.WriteByte((byte)(value >> 8));
			this.stream.WriteByte((byte)(value >> 16));
			this.stream.WriteByte((byte)(value >> 24));
		}

		/// <summary>
		/// Writes the byte count times (key blobs).
		/// </summary>
		public void vstuy(byte value, int count)
		{
			for (int i = 0; i < count; i++)
				this.stream.WriteByte(value);
		}

		/// <summary>
		/// Writes a big-endian 32-bit number (key blobs).
		/// </summary>
		public void sgyap(int value)
		{
			WriteLength(value);
		}

		/// <summary>
		/// Skips count bytes, leaving what is there (key blobs).
		/// </summary>
		public void mxggh(int count)
		{
			this.stream.Position += count;
		}

		/// <summary>
		/// Reads a big-endian 32-bit number (key blobs).
		/// </summary>
		public int siqqc()
		{
			byte[] data = zxsbj(4);
			return (data[0] << 24) | (data[1] << 16) | (data[2] << 8) | data[3];
		}

		/// <summary>
		/// Writes bytes as they are (key blobs).
		/// </summary>
		public void wspsm(byte[] data)
		{
			this.stream.Write(data, 0, data.Length);
		}

		/// <summary>
		/// Reads a little-endian 32-bit number (key blobs).
		/// </summary>
		public int svehu()
		{
			byte[] data = zxsbj(4);
			return data[0] | (data[1] << 8) | (data[2] << 16) | (data[3] << 24);
		}

		/// <summary>
		/// Reads the given number of bytes (key blobs).
		/// </summary>
		public byte[] zxsbj(int count)
		{
			if (count < 0 || count > this.stream.Length - this.stream.Position)
				throw new CryptographicException("Unexpected end of key blob.");
			byte[] data = new byte[count];
			this.stream.Read(data, 0, count);
			return data;
		}
		/// <summary>
		/// Reads one byte (key blobs).
		/// </summary>
		public int cpdzc()
		{
			return zxsbj(1)[0];
		}

		/// <summary>
		/// Skips count bytes (key blobs).
		/// </summary>
		public void glulw(int count)
		{
			zxsbj(count);
		}

		/// <summary>
		/// Reads count bytes into the buffer at offset (key blobs).
		/// </summary>
		public void tvtiz(byte[] buffer, int offset, int count)
		{
			Array.Copy(zxsbj(count), 0, buffer, offset, count);
		}

		/// <summary>
		/// Skips count bytes that must be zero; any other byte throws the error given.
		/// </summary>
		public void jsyvv(int count, Func<Exception> error)
		{
			foreach (byte b in zxsbj(count))
			{
				if (b != 0)
					throw error();
			}
		}

		/// <summary>
		/// Writes count bytes of the buffer from offset (key blobs).
		/// </summary>
		public void eqaan(byte[] buffer, int offset, int count)
		{
			this.stream.Write(buffer, offset, count);
		}

		/// <summary>
		/// The read position.
		/// </summary>
		public long pwpad
		{
			get { return this.stream.Position; }
		}

		/// <summary>
		/// The length of the data.
		/// </summary>
		public long nczqb
		{
			get { return this.stream.Length; }
		}
	}
}
