using System;
using System.IO;

using Rebex.IO;

namespace bbttu
{
	/// <summary>
	/// Provides at most 31-bit addressing random access disk file.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This class is the basic accessor for local file system files.
	/// </para>
	/// </remarks>
	internal abstract class RandomAccessFile : leqgv, egdpm
	{
		//
		// abstract methods to be implemented by the accessor
		//

		/// <summary>
		/// When overridden in a derived class, writes a sequence of bytes to the current stream
		/// and advances the current position within this stream by the number of bytes written. 
		/// </summary>
		/// <remarks>
		/// <para>
		/// This method copies <em>count</em> bytes from <em>buffer</em> to the current stream. If an exception occurs, the current stream position is advanced by the number of bytes that were successfully written prior to the exception.
		/// </para>
		/// </remarks>
		/// <param name="buffer">An array containing the data.</param>
		/// <param name="offset">The zero-based byte offset in <em>buffer</em> at which to begin copying bytes to the stream.</param>
		/// <param name="count">The number of bytes to be written to the current stream.</param>
		/// <exception cref="ArgumentNullException"><em>buffer</em> is <b>null</b>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><em>offset</em> or <em>count</em> is negative.</exception>
		/// <exception cref="ArgumentException"><em>offset</em> and <em>count</em> describe an invalid range in <em>buffer</em>.</exception>
		/// <exception cref="System.IO.IOException">An I/O error occurs.</exception>
		/// <exception cref="NotSupportedException">The stream does not support writing.</exception>
		/// <exception cref="ObjectDisposedException">Methods were called after the stream was closed.</exception>
		public abstract int nrxzw(byte[] buffer, int offset, int count);

		/// <summary>
		/// Reads a sequence of bytes from the current stream and writes them into a destination
		/// array.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This method copies up to <em>count</em> bytes from the current stream at the current position to a destination array, <em>buffer</em>, beginning at <em>offset</em>.
		/// </para>
		/// <para>
		/// The current position of the current stream is incremented by the number of bytes read.
		/// </para>
		/// </remarks>
		/// <param name="buffer">An array to contain the read bytes.</param>
		/// <param name="offset">The zero-based byte offset in <em>buffer</em> at which to begin storing the reach bytes.</param>
		/// <param name="count">The maximum number of bytes to be read from the current stream.</param>
		/// <exception cref="ArgumentNullException"><em>buffer</em> is <b>null</b>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><em>offset</em> or <em>count</em> is negative.</exception>
		/// <exception cref="ArgumentException"><em>offset</em> and <em>count</em> describe an invalid range in <em>buffer</em>.</exception>
		/// <exception cref="System.IO.IOException">An I/O error occured.</exception>
		/// <exception cref="NotSupportedException">The stream does not support reading.</exception>
		/// <exception cref="ObjectDisposedException">Methods were called after the stream was closed.</exception>
		public abstract void zilbz(byte[] buffer, int offset, int count);

		/// <summary>
		/// When overridden in a derived class, sets the position within the current stream.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This method sets the position within the current stream according to the parameters.
		/// </para>
		/// <para>
		/// If an exception occurs, the current stream position remains unchanged.
		/// </para>
		/// <para>
		/// The property <b>CanSeek</b> can be used to determine whether your stream supports seeking.
		/// </para>
		/// <para>
		/// Seeking to a position beyond the end of the stream (which includes not being able to move the position of a zero-length stream) is not an error, although it may not be supported by every stream.	If the capacity of the stream is increased, the read, write, or copy operation that causes the capacity increase will fail.
		/// </para>
		/// </remarks>
		/// <param name="offset">A byte offset relative to the <em>origin</em> parameter.</param>
		/// <param name="origin">A value indicating the reference point used to obtain the new position.</param>
		/// <returns>Returns the new position within the current stream.</returns>
		/// <exception cref="System.IO.IOException">An I/O error occurs.</exception>
		/// <exception cref="NotSupportedException">The stream does not support seeking, such as if the stream is constructed from a pipe or console output.</exception>
		/// <exception cref="ObjectDisposedException">Methods were called after the stream was closed.</exception>
		public abstract long oexer(msldc origin, long offset);

		/// <summary>
		/// When overridden in a derived class, sets the length of the current stream.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This method sets the length of the current stream to the specified value.
		/// </para>
		/// <para>
		/// If an exception occurs, then the length of the current stream remains unchanged.
		/// </para>
		/// <para>
		/// If your implementation supports seeking and using the <b>SetLength</b> method to set the length of the stream to a value greater than the current length,your implementation must zero-pad the additional bytes.
		/// </para>
		/// <para>
		/// Streams on NTFS disks can always support sparse allocation and in such case the additional bytes are <i>not</i> zero-padded because they are considered as sparse bytes.
		/// </para>
		/// <para>
		/// If the specified value if less than the current length, your implementation must support truncating the stream back to the specified length.
		/// </para>
		/// <para>
		/// The property <b>CanSeek</b> can be used to determine whether your stream supports seeking. The property <b>CanWrite</b> can be used to determine whether your stream supports writing.
		/// </para>
		/// </remarks>
		/// <param name="value">The length of the stream.</param>
		/// <exception cref="System.IO.IOException">An I/O error occurs.</exception>
		/// <exception cref="NotSupportedException">The stream does not support both writing and seeking.</exception>
		/// <exception cref="ObjectDisposedException">Methods were called after the stream was closed.</exception>
		public abstract void bkblf(fdtbe value);

		/// <summary>
		/// Clears all buffers for this stream and causes any buffered data to be written to the underlying accessor.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This method clears all buffers for the current stream and writes any buffered data to the accessor associated with the stream. A call to this method updates the accessor (and/or any backing store) to the current state of the stream.
		/// </para>
		/// <para>
		/// If the <paramref name="flushToDisk"/> is set to true, the method will also commit any changes done to the stream to the disk.
		/// </para>
		/// </remarks>
		/// <param name="flushToDisk">A value that determines whether this instance force any locally-changed data to be commited to disk.</param>
		/// <exception cref="System.IO.IOException">An I/O error occurs.</exception>
		/// <exception cref="ObjectDisposedException">Methods were called after the stream was closed.</exception>
		public abstract void cedmx(bool flushToDisk);

		/// <summary>
		/// Peforms the actual object disposal.
		/// </summary>
		/// <exception cref="ObjectDisposedException">The object is already disposed.</exception>
		public abstract void ptkpy();

		#region Constructors and destructor

		/// <summary>
		/// Initializes a new instance of <see cref="RandomAccessFile"/> with specified access mode.
		/// </summary>
		/// <param name="accessMode">File access mode.</param>
		protected RandomAccessFile(ubgrp accessMode)
		{
			// This is the only assignment of the access mode. Every later access check reads this
			// value, so the mode cannot widen or narrow over the object's life.
			fileAccessMode = accessMode;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Checks if "read" file access mode is enabled and throws an exception if not.
		/// </summary>
		/// <exception cref="System.IO.IOException">"Read" mode is not enabled.</exception>
		public void wmudq()
		{
			// The instance check forwards to the static one, so callers that hold only a mode
			// value get the same rule and the same exception.
			jjofq(fileAccessMode);
		}

		/// <summary>
		/// Checks if "write" file access mode is enabled and throws an exception if not.
		/// </summary>
		/// <exception cref="System.IO.IOException">"Write" mode is not enabled.</exception>
		public void uhhkv()
		{
			// This uses the mode given at construction. A derived class cannot change that mode
			// afterwards.
			jcess(fileAccessMode);
		}

		/// <summary>
		/// Checks if "read" file access mode is enabled and throws an exception if not.
		/// </summary>
		/// <param name="accessMode">Current file access mode.</param>
		/// <exception cref="System.IO.IOException">"Read" mode is not enabled.</exception>
		public static void jjofq(ubgrp accessMode)
		{
			// Only the xsknr bit is tested. Any other bits in the mode have no effect on this
			// check.
			if ((accessMode & ubgrp.xsknr) == 0) throw new jsurb(zfngl.wrwmi, "File not open for reading.");
		}

		/// <summary>
		/// Checks if "write" file access mode is enabled and throws an exception if not.
		/// </summary>
		/// <param name="accessMode">Current file access mode.</param>
		/// <exception cref="System.IO.IOException">"Write" mode is not enabled.</exception>
		public static void jcess(ubgrp accessMode)
		{
			// Only the azxrd bit is tested. It is the same bit duuvn reads, so duuvn is the
			// non-throwing form of this check.
			if ((accessMode & ubgrp.azxrd) == 0) throw new jsurb(zfngl.omurq, "File not open for writing.");
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets a value that determines if the underlying stream was open for writing operations.
		/// </summary>
		/// <value><b>True</b> if the underlying file can write data to the file, or <b>false</b> is otherwise.</value>
		public bool duuvn
		{
			get { return (fileAccessMode & ubgrp.azxrd) != 0; }
		}

		#endregion

		public void xhzvi()
		{
			// This always asks the derived class to commit to disk. Call cedmx(false) directly
			// when only the buffers need to be flushed.
			cedmx(true);
		}


		/// <summary>
		/// This is a bit combination of ubgrp flags, tested with the xsknr and azxrd masks.
		/// </summary>
		private ubgrp fileAccessMode;
	}
}
