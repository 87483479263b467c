using System;
using System.IO;

namespace bbttu
{
	/// <summary>
	/// Base-64 text of PEM blocks.
	/// </summary>
	internal static class fanqg
	{
		/// <summary>
		/// Writes the data as Base-64 lines of 64 characters.
		/// </summary>
		public static void dwedy(TextWriter writer, byte[] data)
		{
			string text = Convert.ToBase64String(data);
			for (int i = 0; i < text.Length; i += 64)
				writer.WriteLine(text.Substring(i, Math.Min(64, text.Length - i)));
		}
	}

	/// <summary>
	/// A stream that writes and reads through to another stream and, when leaveOpen is set, leaves it open
	/// when closed.
	/// </summary>
	internal class afvny : Stream
	{
		private readonly Stream inner;
		private readonly bool leaveOpen;

		public afvny(Stream inner, bool leaveOpen)
		{
			if (inner == null)
				throw new ArgumentNullException("inner");
			this.inner = inner;
			this.leaveOpen = leaveOpen;
		}

		public override bool CanRead
		{
			get { return this.inner.CanRead; }
		}

		public override bool CanSeek
		{
			get { return this.inner.CanSeek; }
		}

		public override bool CanWrite
		{
			get { return this.inner.CanWrite; }
		}

		public override long Length
		{
			get { return this.inner.Length; }
		}

		public override long Position
		{
			get { return this.inner.Position; }
			set { this.inner.Position = value; }
		}

		public override void Flush()
		{
			this.inner.Flush();
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			return this.inner.Read(buffer, offset, count);
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			return this.inner.Seek(offset, origin);
		}

		public override void SetLength(long value)
		{
			this.inner.SetLength(value);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			this.inner.Write(buffer, offset, count);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.leaveOpen)
					this.inner.Flush();
				else
					this.inner.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
