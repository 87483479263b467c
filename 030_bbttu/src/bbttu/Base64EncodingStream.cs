using System;
using System.IO;

namespace bbttu
{
	/// <summary>
	/// A stream which converts regular binary data into encoded Base64 data.
	/// </summary>
	/// <remarks>ASCII encoding is used to write the Base64 characters to the inner stream.</remarks>
	internal class Base64EncodingStream : zbfqi
	{
		/// <summary>
		/// Base64 lines are wrapped every 76 characters.
		/// </summary>
		private const int LineLength = 76;

		/// <summary>
		/// Data from inner stream are packed in blocks of 57 bytes,
		/// each of which is encoded to one 76-character Base64 line.
		/// </summary>
		private readonly byte[] blockBuffer;

		private readonly Stream innerStream;

		private int bufferedCount;

		/// <summary>
		/// Initializes a new instance of the <see cref="Base64EncodingStream" /> class.
		/// </summary>
		/// <param name="inner">The inner stream to be wrapped.</param>
		/// <exception cref="ArgumentNullException">Inner stream cannot be <c>null</c>.</exception>
		public Base64EncodingStream(Stream inner)
		{
			if (inner == null)
				throw new ArgumentNullException("inner");

			innerStream = inner;

			// 57 bytes encode to exactly 76 Base64 chars (57 / 3 * 4), so every full block gives
			// one unpadded line.
			blockBuffer = new byte[57];
		}

		/// <summary>
		/// A byte array containing a line terminator.
		/// </summary>
		public static readonly byte[] uubzg = { 0x0D, 0x0A };

		#region Properties

		/// <summary>
		/// Gets a value indicating whether the current stream supports reading.
		/// </summary>
		public override bool CanRead
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the current stream supports seeking.
		/// </summary>
		public override bool CanSeek
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the current stream supports writing.
		/// </summary>
		public override bool CanWrite
		{
			get
			{
				return innerStream.CanWrite;
			}
		}

		/// <summary>
		/// Gets the length in bytes of the stream.
		/// </summary>
		public override long Length
		{
			get
			{
				// This is the inner stream's length, so it counts encoded output and not source
				// bytes.
				return innerStream.Length;
			}
		}

		/// <summary>
		/// Gets or sets the position within the current stream.
		/// </summary>
		public override long Position
		{
			get
			{
				throw new NotSupportedException();
			}

			set
			{
				throw new NotSupportedException();
			}
		}
		/// <summary>
		/// A partial block is encoded as a last, shorter line, with '=' padding when it is not a
		/// multiple of 3. The inner stream is closed either way.
		/// </summary>
		protected override void tmtrr()
		{
			var i = bufferedCount;
			if (i > 0)
			{
				EncodeRemaining();
			}

			innerStream.Close();
		}
		#endregion

		#region IO

		/// <summary>
		/// Clears all buffers for this stream and causes any buffered data
		/// to be written to the underlying device.
		/// </summary>
		public override void Flush()
		{
			// A partial block is not encoded here; its bytes reach the inner stream only when the
			// block fills or on close.
			innerStream.Flush();
		}

		/// <summary>
		/// Reading is not supported.
		/// </summary>
		/// <param name="buffer">Buffer.</param>
		/// <param name="offset">Offset.</param>
		/// <param name="count">Count.</param>
		/// <returns>Throws the exception.</returns>
		public override int Read(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Seeking is not supported.
		/// </summary>
		/// <param name="offset">Offset.</param>
		/// <param name="origin">Origin.</param>
		/// <returns>Throws the exception.</returns>
		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Setting length is not supported.
		/// </summary>
		/// <param name="v">The v.</param>
		public override void SetLength(long v)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Writes bytes. Each 57-byte block of source data is encoded
		/// to 76-characters of Base64 data (plus EOL characters).
		/// </summary>
		/// <param name="buffer">The array to write from.</param>
		/// <param name="offset">Offset in input buffer.</param>
		/// <param name="count">Number of bytes to write.</param>
		public override void Write(byte[] buffer, int offset, int count)
		{
			// Fill the buffer with remaining bytes to form a 57-byte block.
			if (bufferedCount > 0)
			{
				// With 50 bytes buffered and 20 written, 7 complete the block, which is encoded,
				// and the other 13 go on through the rest of the method.
				var num = blockBuffer.Length - bufferedCount;
				if (count < num)
					num = count;

				Array.Copy(buffer, offset, blockBuffer, bufferedCount, num);
				bufferedCount += num;
				offset += num;
				count -= num;

				// A block that is still not full means all input was absorbed, so nothing else is
				// left to do.
				if (bufferedCount == blockBuffer.Length)
					EncodeRemaining();
				else
					return;
			}

			// Encode each whole 57-byte block directly from the source buffer.
			// This saves a copy operation.
			while (count >= blockBuffer.Length)
			{
				EncodeLine(buffer, offset, blockBuffer.Length);
				offset += blockBuffer.Length;
				count -= blockBuffer.Length;
			}

			// Copy what remains.
			if (count > 0)
			{
				// At most 56 bytes remain here, and bufferedCount is already zero because whole
				// blocks were encoded above.
				Array.Copy(buffer, offset, blockBuffer, 0, count);
				bufferedCount = count;
			}
		}
		#endregion

		/// <summary>
		/// Encodes any source bytes remaining in the buffer,
		/// and clears the buffer.
		/// </summary>
		private void EncodeRemaining()
		{
			var remaining = bufferedCount;
			// Cleared before encoding, so if the write throws the same bytes are not encoded again
			// on close.
			bufferedCount = 0;
			EncodeLine(blockBuffer, 0, remaining);
		}

		/// <summary>
		/// Encodes and outputs a line of Base64 characters and any necessary line terminators.
		/// </summary>
		/// <param name="buffer">The byte array to be converted to Base64.</param>
		/// <param name="offset">The offset in the byte array from where the conversion is to begin.</param>
		/// <param name="count">The number of byte elements in the array to be converted.</param>
		private void EncodeLine(byte[] buffer, int offset, int count)
		{
			var line = Convert.ToBase64String(buffer, offset, count);
			var data = Rebex.EncodingTools.ASCII.GetBytes(line);

			innerStream.Write(data, 0, data.Length);
			innerStream.Write(uubzg, 0, uubzg.Length);
		}
	}
}
