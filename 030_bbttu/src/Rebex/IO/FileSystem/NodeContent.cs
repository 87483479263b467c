namespace Rebex.IO.FileSystem
{
	using System;
	using System.IO;

	/// <summary>
	/// Encapsulates information about stream that services the content of the nodes.
	/// </summary>
	public sealed class NodeContent : IDisposable, bbttu.qlvkr
	{
		#region Constants (1) 

		private const string AlreadyAssociatedMessage = "NodeContent is already associated with different file system node: {0}. Consider use of the NodeContent.CreateDelayedWriteContent method to create unique instance of the NodeContent for the node.";

		#endregion Constants 

		#region Enums (1) 

		/// <summary>
		/// The values are distinct bits, but the code only compares them with == and never combines
		/// them as flags.
		/// </summary>
		private enum ContentMode
		{
			ReadOnly = 1,
			DelayedWrite = 2,
			ImmediateWrite = 4,
		}

		#endregion Enums 

		#region Fields (8) 

		private readonly bbttu.ExtendedProperties contentTracker;
		private readonly Stream baseStream;
		private readonly ContentMode contentMode;
		private Stream stream;
		private bool disposed;
		private bool wasStreamClosedForcefully;
		private bool isStreamOwner;
		private bbttu.rtduw node;

		#endregion Fields 

		#region Constructors (1) 

		private NodeContent(Stream stream, ContentMode createMode, bool isStreamOwner = true)
		{
			if (stream == null) throw new ArgumentNullException("stream");

			// Read-only content wraps the stream in StreamWrapper over gcoxv and passes the ownership flag
			// along; the other modes use the stream as given. baseStream always keeps the
			// unwrapped stream, which kicwu returns.
			this.stream = createMode == ContentMode.ReadOnly ? new bbttu.StreamWrapper(new bbttu.gcoxv(stream, isStreamOwner), true) : stream;
			baseStream = stream;
			contentMode = createMode;
			disposed = false;
			// Each content gets its own tracker, and bktmh and ubxbk both return this same
			// instance.
			contentTracker = new bbttu.ExtendedProperties();
			this.isStreamOwner = isStreamOwner;
		}
		#endregion Constructors 

		#region Public Properties (8) 

		internal bbttu.rtduw hxadu
		{
			get
			{
				this.ThrowIfDisposed();

				return node;
			}
			set
			{
				this.ThrowIfDisposed();

				// A node can be set only once. Setting the same node again also throws here, which
				// is why yctro checks for the same node first.
				if (this.node != null)
				{
					throw new InvalidOperationException(
						bbttu.lvfcm.rrtbw(AlreadyAssociatedMessage, this.node.wfeft.ToString()));
				}

				// The node is stored before wrapping because yxfxk receives this.node. Only
				// delayed-write content replaces its stream; the other modes just record the node.
				this.node = value;
				if (this.IsDelayedWriteContent)
				{
					this.stream = bbttu.VfsForwardedStreamEx.AsVfsForwardedStream(stream, this.node, this);
				}
			}
		}
		internal Stream kicwu
		{
			get
			{
				this.ThrowIfDisposed();
				return this.baseStream;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the content is read only.
		/// </summary>
		/// <value><see langword="true"/> if the content is read-only; otherwise, <see langword="false"/>.</value>
		/// <remarks>If the content is read-only, it means that server-side method SaveContent wasn't invoked
		/// for a <see cref="T:FileNode"/> this content was associated with (after a call of GetContent method).</remarks>
		public bool IsReadOnly
		{
			get
			{
				this.ThrowIfDisposed(); return contentMode == ContentMode.ReadOnly;
			}
		}

		internal bbttu.ExtendedProperties bktmh
		{
			get
			{
				this.ThrowIfDisposed();

				return contentTracker;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the content is delayed write content.
		/// </summary>
		/// <value><see langword="true"/> if the content is delayed write content; otherwise, <see langword="false"/>.</value>
		/// <remarks>If the content is delayed write, the server-side file system provider will automatically 
		/// invoke SaveContent method for a <see cref="FileNode"/> this content is associated with to
		/// persist the changes made on client.</remarks>
		public bool IsDelayedWriteContent
		{
			get
			{
				this.ThrowIfDisposed();
				return contentMode == ContentMode.DelayedWrite;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the content is immediate write content.
		/// </summary>
		/// <value><see langword="true"/> if the content is immediate write content; otherwise, <see langword="false"/>.</value>
		public bool IsImmediateWriteContent
		{
			get
			{
				this.ThrowIfDisposed();
				return contentMode == ContentMode.ImmediateWrite;
			}
		}

		/// <summary>
		/// <para>Gets a value indicating whether the underlying stream used to service the node content
		/// was closed.</para>
		/// <para>
		///		This property indicates what is the state of internal content stream and  NOT associated 
		/// BaseFileStream object. For example, when you process SaveContent method that just closed the stream
		/// for node content and call Dispose afterwards, the value of the property would be
		/// <see langword="true"/>. Otherwise, is it <see langword="false"/>.
		/// </para>
		/// </summary>
		/// <value><see langword="true"/> if the underlying stream that 
		/// services  the node's content was closed; otherwise, <see langword="false"/>.</value>
		public bool WasStreamClosedForcefully
		{
			get
			{
				this.ThrowIfDisposed();
				return wasStreamClosedForcefully;
			}
		}

		/// <summary>
		/// Gets the length of the content.
		/// </summary>
		/// <value>The length of the content.</value>
		public long Length
		{
			get
			{
				this.ThrowIfDisposed();
				// Measured on GetStream, which may be a wrapper rather than the base stream.
				return GetStream().Length;
			}
		}
		internal void pvzek(bool p0)
		{
			this.ThrowIfDisposed();
			this.wasStreamClosedForcefully = p0;
		}

		#endregion Public Properties 
		#region Public Methods (1) 

		/// <summary>
		/// Releases all resources used by the <see cref="Rebex.IO.FileSystem.NodeContent"/> object.
		/// </summary>
		public void Dispose()
		{
			if (this.disposed) return;

			this.DisposeStream(true);

			// Set after the stream is disposed, so if disposal throws, a later call tries again.
			// From here on, nearly every member throws ObjectDisposedException.
			this.disposed = true;
		}
		#endregion Public Methods 

		bbttu.ohyrl bbttu.qlvkr.ubxbk
		{
			get
			{
				this.ThrowIfDisposed();

				return this.bktmh;
			}
		}
		#region Internal Properties (1) 

		internal bool kezvi
		{
			get
			{
				this.ThrowIfDisposed();

				return this.isStreamOwner;
			}
		}

		#endregion Internal Properties 

		#region Internal Methods (1) 

		internal static NodeContent qbtqu(Stream p0, bool p1)
		{
			return new NodeContent(p0, ContentMode.ReadOnly, p1);
		}
		#endregion Internal Methods 

		#region Private Methods (2) 

		private void DisposeStream(bool disposing)
		{
            // Delayed-write content disposes its stream even when it does not own it; the other
            // modes dispose it only when they own it. For read-only content the disposed stream is
            // the wrapper, which was given the ownership flag.
            if (disposing && this.stream != null && (this.isStreamOwner || this.contentMode == ContentMode.DelayedWrite))
			{
				this.stream.Dispose();
			}
		}
		private void ThrowIfDisposed()
		{
			if (disposed) throw new ObjectDisposedException(GetType().FullName);
		}

		#endregion Private Methods 

		#region Public Static Methods (5)

		/// <summary>
		/// Creates NodeContent object with ReadOnly content.
		/// </summary>
		/// <param name="stream">The stream that contains content of the node. Content stream should be readable.</param>
		/// <returns>Newly created NodeContent.</returns>
		/// <remarks>When you create NodeContent using this method, all present and future
		/// BaseFileStream or BaseFileSystemInfo objects associated with the NodeContent are
		/// read-only. In other words, the content of the node is not allowed to be changed.
		/// When the client tries to update the content it may end-up with exception, depending
		/// on the client implementation.</remarks>
		public static NodeContent CreateReadOnlyContent(Stream stream)
		{
			// Public factories leave isStreamOwner true, so disposing the content disposes the
			// given stream.
			return new NodeContent(stream, ContentMode.ReadOnly);
		}

		/// <summary>
		/// Creates NodeContent object with DelayedWrite content.
		/// </summary>
		/// <param name="stream">The stream that contains content of the node. Content stream should be readable.</param>
		/// <returns>Newly created NodeContent.</returns>
		/// <remarks>When user holds a number of <see cref="BaseFileStream" /> objects
		/// it is not possible to let him/her save the content of the node until <see cref="BaseFileStream.Close()" /> 
		/// method is called over these. That's why the NodeContent objects serves as a layer between a real file system
		/// and one or more BaseFileStream objects. After BaseFileStream.Close() method is
		/// called, the implementation of the provider will automatically call IFileSystemProvider.SaveContent method
		/// in order to save the stream content.</remarks>
		public static NodeContent CreateDelayedWriteContent(Stream stream)
		{
			return new NodeContent(stream, ContentMode.DelayedWrite);
		}

		internal static NodeContent hcceb()
		{
			// Always starts on a new ukwng, which this instance owns.
			return new NodeContent(new bbttu.ukwng(), ContentMode.ImmediateWrite);
		}
		internal static NodeContent qqwlj(Stream p0, bbttu.rtduw p1, bool p2 = true)
		{
			if (p1 == null) throw new ArgumentNullException("node");

			// The object initializer runs the hxadu setter, so the returned content is already
			// associated and its stream already wrapped.
			return new NodeContent(p0, ContentMode.DelayedWrite, p2) { hxadu = p1 };
		}
		/// <summary>
		/// Creates NodeContent object with ImmediateWrite content.
		/// </summary>
		/// <param name="stream">The stream that contains content of the node. Content stream should be readable.</param>
		/// <returns>Newly created NodeContent.</returns>
		/// <remarks>When user holds a <see cref="BaseFileStream"/> object
		/// he/she may call IFileNode.SaveContent method in order to save the content of the node
		/// just after changing its content. That's why the NodeContent objects automatically
		/// invokes IFileSystemProvider.SaveContent method after to each call of
		/// NodeStream.Flush() or BaseFileStream.Close() method.</remarks>
		public static NodeContent CreateImmediateWriteContent(Stream stream)
		{
			return new NodeContent(stream, ContentMode.ImmediateWrite);
		}
		#endregion Public Static Methods 

		/// <summary>
		/// Read-only content returns itself. Otherwise a new read-only content over the current
		/// stream takes over ownership. kezvi is read before isStreamOwner is cleared, so the new
		/// instance inherits the old flag.
		/// </summary>
		internal NodeContent plksr()
		{
			this.ThrowIfDisposed();

			if (IsReadOnly) return this;

			var nodeContent = qbtqu(GetStream(), kezvi);
			isStreamOwner = false;
			return nodeContent;
		}

		/// <summary>
		/// Returns false for anything but delayed-write content. The same node is accepted without
		/// calling the setter, which would throw. A different node goes through the setter, which
		/// throws if another node is already set.
		/// </summary>
		internal bool yctro(bbttu.rtduw p0)
		{
			if (!IsDelayedWriteContent) return false;
			if (ReferenceEquals(p0, node)) return true;

			hxadu = p0;
			return true;
		}

		/// <summary>
		/// Gets underlying stream that contains the stream of the node.
		/// </summary>
		/// <returns>Underlying stream that contains the stream of the node.</returns>
		/// <remarks>The position of the returned stream is set to zero.</remarks>
		public Stream GetStream()
		{
			this.ThrowIfDisposed();
			// Returns the current stream, which in read-only mode or after delayed-write
			// association is a wrapper, not the stream that was passed in.
			return stream;
		}
    }
}
