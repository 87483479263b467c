/*
 * Exposes part of a larger stream as a stream of its own, and wraps any stream so that each of its
 * members can be replaced by a delegate. ChunkedStreamView keeps its own position relative to
 * StartIndex. For each read or write it moves the shared ukwng base stream to StartIndex +
 * Position, runs the call, then puts the base position back. MappedStream sends every override
 * through a StreamMapping whose delegates Create first wires to a real stream and then passes to
 * an optional customize step.
 */
using System;
using System.IO;

namespace bbttu
{
	internal class ChunkedStreamView : Stream
	{
		/// <summary>
		/// None is rejected by the constructor. A Bounded view throws when a position or write end
		/// falls outside 0..ViewLength, while an Unbounded view skips that check and only clamps
		/// its position.
		/// </summary>
		public enum ViewKind
		{
			None,
			Unbounded,
			Bounded
		}

		private const int BufferSize = 1024;

		/// <summary>
		/// Starting value for the copy loops, so the loop condition is true before the first Read
		/// has returned anything.
		/// </summary>
		private const int NotRead = -1;

		private long position;

		private ukwng baseStream;

		/// <summary>
		/// Always ViewLength - 1. ReadByteAt uses it as the highest valid index.
		/// </summary>
		private long lastIndex;

		private long viewStart;

		private long viewLength;

		private ViewKind viewType;

		public ukwng BaseStream
		{
			get
			{
				return baseStream;
			}
			private set
			{
				baseStream = value;
			}
		}

		public long LastIndex
		{
			get
			{
				return lastIndex;
			}
			private set
			{
				lastIndex = value;
			}
		}

		public long StartIndex
		{
			get
			{
				return viewStart;
			}
			private set
			{
				viewStart = value;
			}
		}

		public long ViewLength
		{
			get
			{
				return viewLength;
			}
			private set
			{
				viewLength = value;
			}
		}

		public ViewKind ViewType
		{
			get
			{
				return viewType;
			}
			set
			{
				viewType = value;
			}
		}

		public override bool CanRead => BaseStream.CanRead;

		public override bool CanSeek => BaseStream.CanSeek;

		public override bool CanWrite => BaseStream.CanWrite;

		public override long Length => ViewLength;

		public override long Position
		{
			get
			{
				return position;
			}
			set
			{
				// For a Bounded view an out-of-range value throws here. Only Unbounded views reach
				// the clamping below, so for example -5 becomes 0 and ViewLength + 3 becomes
				// ViewLength.
				CheckBounds(value, () => ArgumentExceptionFactory.gestj("value", value, "Argument is out of range of valid values."));
				if (value < 0)
				{
					position = 0L;
				}
				else if (value > ViewLength)
				{
					position = ViewLength;
				}
				else
				{
					position = value;
				}
			}
		}

		public ChunkedStreamView(ukwng chunkedMemoryStream, long startIndex, long count, ViewKind type)
		{
			if (chunkedMemoryStream == null)
			{
				throw new ArgumentNullException("chunkedMemoryStream");
			}
			// The start must be an existing byte of the base stream, so an empty base stream can
			// never get a view.
			if (startIndex < 0 || startIndex > chunkedMemoryStream.Length - 1)
			{
				throw new ArgumentOutOfRangeException("startIndex");
			}
			LastIndex = count - 1;
			// With a base length of 10 and a start of 4, a count of 6 gives a last index of 4 + 5
			// = 9, which is accepted. A count of 7 reaches index 10 and throws.
			if (startIndex + LastIndex >= chunkedMemoryStream.Length)
			{
				throw new ArgumentOutOfRangeException("count");
			}
			if (type == ViewKind.None)
			{
				throw new ArgumentException("type");
			}
			StartIndex = startIndex;
			ViewLength = count;
			ViewType = type;
			BaseStream = chunkedMemoryStream;
			Position = 0L;
		}

		public override void Flush()
		{
			BaseStream.Flush();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			switch (origin)
			{
			case SeekOrigin.Begin:
				Position = offset;
				break;
			case SeekOrigin.Current:
				// Seeking goes through the Position setter, so it throws or clamps in the same
				// way.
				Position = Position + offset;
				break;
			case SeekOrigin.End:
				Position = Length + offset;
				break;
			}
			return Position;
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			long num = ViewLength - Position;
			// Reads stop at the end of the view. With ViewLength 100, Position 90 and count 32,
			// only 10 bytes are requested, and at the end of the view 0 bytes are requested.
			int toRead = ((num > int.MaxValue) ? count : Math.Min(Convert.ToInt32(num), count));
			int bytesRead = 0;
			RunAtViewPosition(delegate
			{
				bytesRead = BaseStream.Read(buffer, offset, toRead);
			});
			// Only the view's position moves forward. RunAtViewPosition has already put the base
			// stream back where it was.
			Position += bytesRead;
			return bytesRead;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			long num = Position + count;
			// The check is made against the end of the write. An Unbounded view skips it, and the
			// Position assignment below then clamps to ViewLength.
			CheckBounds(num, () => new InvalidOperationException("Cannot write outside bounds of the view."));
			RunAtViewPosition(delegate
			{
				BaseStream.Write(buffer, offset, count);
			});
			Position = num;
		}

		public virtual byte[] ToArray()
		{
			byte[] array = new byte[Length];
			long num = Length;
			int num2 = 0;
			// Rewinds the view, so a call leaves Position at the end of whatever it read and
			// ignores the caller's earlier position.
			Position = 0L;
			int num3 = NotRead;
			// The loop ends when the view has been read fully or when a Read returns 0. In the
			// second case the rest of the array stays zero.
			while (num > 0 && num3 != 0)
			{
				// Each chunk is at most BufferSize bytes and is read straight into its place in
				// the result, at num2.
				int count = (num > int.MaxValue) ? BufferSize : Math.Min(Convert.ToInt32(num), BufferSize);
				num3 = Read(array, num2, count);
				num -= num3;
				num2 += num3;
			}
			return array;
		}

		public virtual void WriteTo(Stream destination)
		{
			if (destination == null)
			{
				throw new ArgumentNullException("");
			}
			byte[] array = new byte[BufferSize];
			long num = Length;
			Position = 0L;
			int num2 = NotRead;
			while (num > 0 && num2 != 0)
			{
				int count = (num > int.MaxValue) ? BufferSize : Math.Min(Convert.ToInt32(num), BufferSize);
				num2 = Read(array, 0, count);
				num -= num2;
				// Copies only the bytes actually read, through a single reused buffer.
				destination.Write(array, 0, num2);
			}
		}

		public virtual byte ReadByteAt(long index)
		{
			if (index > LastIndex || index < 0)
			{
				throw new ArgumentOutOfRangeException("indexToRead");
			}
			// Reads one byte through the base stream's own indexed access, without moving this
			// view's Position.
			long baseIndex = StartIndex + index;
			return BaseStream.wdrpb(baseIndex);
		}

		private void RunAtViewPosition(Action action)
		{
			// The base stream's position is saved and put back in the finally block, even when the
			// action throws. This lets several views share one base stream without affecting each
			// other or its own callers.
			long position = BaseStream.Position;
			try
			{
				BaseStream.Position = GetBasePosition();
				action();
			}
			finally
			{
				BaseStream.Position = position;
			}
		}

		private long GetBasePosition()
		{
			return StartIndex + Position;
		}

		private void CheckBounds(long value, Func<Exception> createException)
		{
			if (ViewType != ViewKind.Unbounded && (value < 0 || value > ViewLength))
			{
				throw createException();
			}
		}
	}
	/// <summary>
	/// Every override calls the matching delegate in the mapping. A delegate left null fails when
	/// it is called, except Close, which is checked before use.
	/// </summary>
	internal class MappedStream : zbfqi
	{
		public class StreamMapping
		{
			public Action Flush
			{
				get;
				set;
			}

			public Func<long, SeekOrigin, long> Seek
			{
				get;
				set;
			}

			public Action<long> SetLength
			{
				get;
				set;
			}

			public Func<byte[], int, int, int> Read
			{
				get;
				set;
			}

			public Action<byte[], int, int> Write
			{
				get;
				set;
			}

			public Func<bool> CanRead
			{
				get;
				set;
			}

			public Func<bool> CanWrite
			{
				get;
				set;
			}

			public Func<bool> CanSeek
			{
				get;
				set;
			}

			public Func<long> GetLength
			{
				get;
				set;
			}

			public Func<long> GetPosition
			{
				get;
				set;
			}

			public Action Close
			{
				get;
				set;
			}

			public Action<long> SetPosition
			{
				get;
				set;
			}
		}

		private readonly StreamMapping mapping;

		public override bool CanRead => mapping.CanRead();

		public override bool CanSeek => mapping.CanSeek();

		public override bool CanWrite => mapping.CanWrite();

		public override long Length => mapping.GetLength();

		public override long Position
		{
			get
			{
				return mapping.GetPosition();
			}
			set
			{
				mapping.SetPosition(value);
			}
		}

		public MappedStream(StreamMapping mapping)
		{
			// When customize returns null, the error appears here.
			this.mapping = mapping ?? throw new ArgumentNullException("mapping");
		}

		public override void Flush()
		{
			mapping.Flush();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			return mapping.Seek(offset, origin);
		}

		public override void SetLength(long value)
		{
			mapping.SetLength(value);
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			return mapping.Read(buffer, offset, count);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			mapping.Write(buffer, offset, count);
		}

		public static MappedStream Create(Stream stream, Func<StreamMapping, StreamMapping> customize = null)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			// Without customize, the default mapping is used as it is.
			Func<StreamMapping, StreamMapping> obj = customize ?? ((StreamMapping m) => m);
			// The lambdas capture the stream, so each call reads its current state and acts on it
			// directly, its position included.
			StreamMapping arg = new StreamMapping
			{
				CanRead = () => stream.CanRead,
				CanSeek = () => stream.CanSeek,
				CanWrite = () => stream.CanWrite,
				Close = stream.Close,
				Flush = stream.Flush,
				GetLength = () => stream.Length,
				GetPosition = () => stream.Position,
				Read = stream.Read,
				Seek = stream.Seek,
				SetLength = stream.SetLength,
				SetPosition = delegate(long value)
				{
					stream.Position = value;
				},
				Write = stream.Write
			};
			// Customize may change delegates on this mapping or return a different mapping
			// altogether. Whatever it returns is the mapping that gets used.
			arg = obj(arg);
			return new MappedStream(arg);
		}

		protected override void tmtrr()
		{
			// Close is optional here, so a mapping can leave the underlying stream open by setting
			// it to null.
			if (mapping.Close != null)
			{
				mapping.Close();
			}
		}
	}
}
