using System;
using System.Diagnostics;
using System.IO;

namespace bbttu
{
	/// <summary>
	/// Wrap a <see cref="Stream"/> instance to extend its behavior.
	/// </summary>
	internal class StreamWrapper : zbfqi
	{
		#region Constructors and destructor

		/// <summary>
		/// Constructs the instance around the <i>innerStream</i> <see cref="Stream"/> object.
		/// </summary>
		/// <param name="innerStream">The source <see cref="Stream"/> object. Must be valid.</param>
		/// <param name="ownInnerStream">A value that determines whether this instance will dispose the source stream when it is disposed itself.</param>
		public StreamWrapper(Stream innerStream, bool ownInnerStream)
		{
			// A null source is rejected here, so every later member can use sourceStream without a
			// null check.
			if (innerStream == null) throw new ArgumentNullException("innerStream");
			sourceStream = innerStream;

			// accessing source's Position is expensive
			streamPosition = sourceStream.CanSeek ? sourceStream.Position : 0;

			// 	the length is still unknown
			knownLength = -1;


			// Only tmtrr reads this flag. When it is false, the caller still owns the source
			// stream and must dispose it.
			ownsSourceStream = ownInnerStream;
		}

		#endregion

		#region Overrides

		public override bool CanRead
		{
			get { return sourceStream.CanRead; }
		}

		public override bool CanSeek
		{
			get { return sourceStream.CanSeek; }
		}

		public override bool CanWrite
		{
			get { return sourceStream.CanWrite; }
		}

		public override long Length
		{
			get { return sourceStream.Length; }
		}

		public override long Position
		{
			get { return streamPosition; }
			set
			{
				sourceStream.Position = value;

				// read it back (can differ)
				streamPosition = sourceStream.Position;
			}
		}

		/// <summary>
		/// Gets the underlying <see cref="Stream"/> instance.
		/// </summary>
		/// <value>Instance of the source <see cref="Stream"/> object.</value>
		internal Stream poouk
		{
			get { return sourceStream; }
		}

		public override int ReadByte()
		{
			// Past the readable range, -1 is returned without touching the source, so knownLength
			// is not overwritten.
			if (!IsReadablePosition(streamPosition)) return -1;
			int b = sourceStream.ReadByte();

			if (b < 0)
			{
				// EOF
				knownLength = streamPosition;
				return b;
			}

			streamPosition++;
			return b;
		}

		public override void Flush()
		{
			sourceStream.Flush();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			if (CanSeek)
			{
				Tuple<long, SeekOrigin, long> p = GetSeekParameters(offset, origin);
				sourceStream.Seek(p.Item1, p.Item2);
				streamPosition = p.Item3;
			}
			else
			{
				// A non-seekable stream can only "seek" from Begin to or past a length already
				// learned at EOF. Only the cached position changes and the source is not touched.
				// Example: with a known length of 100, Seek(120, Begin) returns 120, but Seek(50,
				// Begin) throws.
				if (origin != SeekOrigin.Begin || knownLength == -1 || offset < knownLength)
				{
					throw new NotSupportedException();
				}

				streamPosition = offset;
			}

			return streamPosition;
		}

		public override void SetLength(long value)
		{
			sourceStream.SetLength(value);

			knownLength = value;
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			if (!IsReadablePosition(streamPosition)) return 0;
			int result = sourceStream.Read(buffer, offset, count);

			if (result > 0)
			{
				streamPosition += result;
			}
			else if (count > 0)
			{
				// EOF
				knownLength = streamPosition;
			}

			return result;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			sourceStream.Write(buffer, offset, count);
			streamPosition += count;
			// Growth is tracked only once a length is known. While it is unknown it stays -1.
			if (knownLength > -1 && streamPosition > knownLength) knownLength = streamPosition;
		}

		protected override void tmtrr()
		{
			base.tmtrr();

			if (ownsSourceStream)
				sourceStream.Dispose();
		}

		[Conditional("DEBUG")]
		private void DebugCheckPosition()
		{
			if (!CanSeek) return;
			IsReadablePosition(streamPosition);
		}

		/// <summary>
		/// A position equal to the length counts as readable, so the read reaches the source and
		/// reports EOF itself. With no seeking and no known length, every position passes.
		/// </summary>
		private bool IsReadablePosition(long position)
		{
			if (CanSeek && position <= Length)
				return true;

			if (CanSeek)
				return false;

			if (knownLength != -1)
				return position <= knownLength;

			return true;
		}

		private Tuple<long, SeekOrigin, long> GetSeekParameters(long offset, SeekOrigin origin)
		{
			var p = ComputeSeekTarget(offset, origin);
			if (!IsReadablePosition(p))
			{
				// The target lies past the readable range. The source is parked at its end, but
				// the target is still reported as the position. Example: with Length 100 and a
				// target of 150, the source moves to 100 and Position reads 150. Reads then return
				// 0 until the position is moved back.
				return Tuple.Create(0L, SeekOrigin.End, p);
			}

			return Tuple.Create(p, SeekOrigin.Begin, p);
		}

		private long ComputeSeekTarget(long offset, SeekOrigin origin)
		{
			long currentPosition = streamPosition;
			long target = currentPosition;
			switch (origin)
			{
				case SeekOrigin.Begin:
					target = offset;
					break;

				case SeekOrigin.Current:
					target += offset;
					break;

				case SeekOrigin.End:
					// End is measured from the source's current Length, not from knownLength.
					target = Length + offset;
					break;
			}

			return target;
		}

		#endregion

		#region Privates

		private const int UnknownLength = -1;

		private readonly Stream sourceStream;   // source stream
		private readonly bool ownsSourceStream;    // bool that indicates if the source stream should be disposed
		private long streamPosition;       // current position (not really needed but this way the position query is a cheap operation)
		private long knownLength;    // known length of the stream, or -1 while it is unknown

		#endregion
	}

}
