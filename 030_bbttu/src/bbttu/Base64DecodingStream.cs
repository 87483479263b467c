using System;
using System.IO;

namespace bbttu
{
	/// <summary>
	/// A stream which converts encoded Base64 data into regular binary data.
	/// </summary>
	/// <remarks>
	/// <para>This class always uses the full Base64 alphabet, and does not recognize 'URL and Filesystem Safe
	/// Alphabet' (<c>base64url</c>, <c>-</c>,  <c>_</c> characters) specified in <c>RFC 4648</c> document.</para>
	/// <para>Any invalid characters in the encoded data are ignored, just like the
	/// <see cref="Convert.FromBase64CharArray"/> method does.</para>
	/// </remarks>
	internal class Base64DecodingStream : zbfqi
	{
		private readonly Stream innerStream;
		private readonly bool ownsInnerStream;
		private readonly Func<FormatException, Exception> createExceptionHandler;
		/// <summary>
		/// Holds up to 1024 filtered Base64 chars. 1024 is a multiple of 4, so a full buffer
		/// decodes without padding and padding a partial one never runs past the end.
		/// </summary>
		private readonly char[] charBuffer = new char[1024];
		private int charCount;

		/// <summary>
		/// createException may be null; then the FormatException from decoding is rethrown
		/// unchanged.
		/// </summary>
		public Base64DecodingStream(Stream inner, bool ownsInner, Func<FormatException, Exception> createException)
		{
			if (inner == null)
				throw new ArgumentNullException("inner");

			innerStream = inner;
			ownsInnerStream = ownsInner;
			createExceptionHandler = createException;
		}

		public override void Flush()
		{
		}

		public override bool CanRead
		{
			get
			{
				return false;
			}
		}

		public override bool CanSeek
		{
			get
			{
				return false;
			}
		}

		public override bool CanWrite
		{
			get
			{
				return true;
			}
		}

		public override long Length
		{
			get
			{
				throw new NotSupportedException();
			}
		}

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

		public override int Read(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long v)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Buffered chars are decoded before the inner stream is closed or, when not owned, only
		/// flushed.
		/// </summary>
		protected override void tmtrr()
		{
			while (true)
			{
				if (charCount > 0)
					DecodeBuffer();

				if (ownsInnerStream)
					innerStream.Close();
				else
					innerStream.Flush();
				return;
			}
		}

		/// <inheritdoc />
		public override void Write(byte[] buffer, int offset, int count)
		{
			// Each byte is taken as one ASCII char. Whitespace, '=' and chars outside the standard
			// alphabet are dropped, and padding is rebuilt in DecodeBuffer.
			while (count > 0)
			{
				var b = buffer[offset];
				offset++;
				count--;

				if (IsWhiteSpace(b))
					continue; // skip white space chars

				if (b == '=')
					continue; // skip EOF character (padding)

				if (!IsBase64Char(b))
					continue; // skip all not Base64 chars

				// add base64 char to buffer
				charBuffer[charCount] = (char)b;
				charCount++;

				// If we processed entire buffer, flush data and continue.
				//
				if (charCount < charBuffer.Length)
					continue;

				// Decoding happens here only when the buffer is full; otherwise chars wait for
				// more input or for close.
				DecodeBuffer();
			}
		}

		/// <summary>
		/// Decode the entire buffer and write it to inner stream.
		/// </summary>
		private void DecodeBuffer()
		{
			while (charCount > 0)
			{
				// lets pad base64 array virtually
				// this way we can decode it in single call correctly
				int padding = 4 - charCount % 4;
				if (padding < 4)
				{
					if (padding == 3)
					{
						charBuffer[charCount] = 'M';
						charCount += 1;
						padding = 2;
					}

					for (var i = 0; i < padding; i++)
						charBuffer[charCount + i] = '=';

					charCount += padding;
				}

				byte[] decbuff;
				try
				{
					decbuff = Convert.FromBase64CharArray(charBuffer, 0, charCount);
				}
				catch (FormatException ex)
				{
					throw createExceptionHandler != null ? createExceptionHandler(ex) : ex;
				}

				innerStream.Write(decbuff, 0, decbuff.Length);
				// If decoding or the write throws, charCount keeps the buffered chars.
				charCount = 0;
			}
		}

		private static bool IsWhiteSpace(byte x)
		{
			switch (x)
			{
				case 13:
				case 32:
				case 9:
				case 10:
					return true;

				default:
					return false;
			}
		}

		private static bool IsBase64Char(byte x)
		{
			switch (x)
			{
				case (byte)'/':
				case (byte)'+':
					return true;

				default:
					// 0-9
					if (x >= '0' && x <= '9')
						return true;

					// A-Z
					if (x >= 'A' && x <= 'Z')
						return true;

					// a-z
					if (x >= 'a' && x <= 'z')
						return true;

					return false;
			}
		}
	}
}
