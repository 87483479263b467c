using System;
using System.IO;
using Rebex.IO.FileSystem;

namespace bbttu
{
	/// <summary>
	/// A file-system node: its path, and where changed content is stored back.
	/// </summary>
	internal interface rtduw
	{
		NodePathData wfeft { get; }

		void xaqlh(NodeContent content);
	}

	/// <summary>
	/// Something that carries extended properties.
	/// </summary>
	internal interface qlvkr
	{
		ohyrl ubxbk { get; }
	}

	/// <summary>
	/// Read-only view of a stream: reads and seeks go through, writes are refused, and the inner
	/// stream is closed with it only when owned.
	/// </summary>
	internal class gcoxv : zbfqi
	{
		private readonly Stream innerStream;
		private readonly bool ownsInnerStream;

		public gcoxv(Stream inner, bool ownsInner)
		{
			if (inner == null)
				throw new ArgumentNullException("inner");
			innerStream = inner;
			ownsInnerStream = ownsInner;
		}

		public override bool CanRead
		{
			get { return innerStream.CanRead; }
		}

		public override bool CanSeek
		{
			get { return innerStream.CanSeek; }
		}

		public override bool CanWrite
		{
			get { return false; }
		}

		public override long Length
		{
			get { return innerStream.Length; }
		}

		public override long Position
		{
			get { return innerStream.Position; }
			set { innerStream.Position = value; }
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			return innerStream.Read(buffer, offset, count);
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			return innerStream.Seek(offset, origin);
		}

		public override void Flush()
		{
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException("The stream is read-only.");
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException("The stream is read-only.");
		}

		protected override void tmtrr()
		{
			if (ownsInnerStream)
				innerStream.Dispose();
		}
	}
}
