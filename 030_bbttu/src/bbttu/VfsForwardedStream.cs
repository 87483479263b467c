using Rebex.IO.FileSystem;
using System;
using System.IO;

namespace bbttu
{
	/// <summary>
	/// VFS specific <see cref="Stream"/> implementation for read-write access.
	/// </summary>
	/// <exclude/>
	internal class VfsForwardedStream : zbfqi
	{
		private readonly object syncRoot;
		private readonly NodeContent content;
		private readonly rtduw node;
		private readonly Stream originalStream;
		private bool disposing;
		private bool disposed;
		private bool modified;

		/// <summary>
		/// Initializes a new instance of the <see cref="VfsForwardedStream"/> class.
		/// </summary>
		/// <param name="originalStream">The original stream.</param>
		/// <param name="content">Content to store into the file when disposing this object.</param>
		/// <param name="node">The node to store updated content to.</param>
		public VfsForwardedStream(Stream originalStream, NodeContent content, rtduw node)
		{
			if (content == null)
				throw new ArgumentNullException(nameof(content));
			if (node == null)
				throw new ArgumentNullException(nameof(node));
			if (originalStream == null)
				throw new ArgumentNullException(nameof(originalStream));

			this.originalStream = originalStream;
			this.content = content;
			this.node = node;
			this.disposed = false;
			this.modified = false;
			this.disposing = false;
			
			this.syncRoot = new object();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="VfsForwardedStream"/> class.
		/// </summary>
		/// <param name="originalStream">The original stream.</param>
		/// <param name="node">The node to store updated content to.</param>
		public VfsForwardedStream(Stream originalStream, rtduw node)
			: this(originalStream, NodeContent.CreateReadOnlyContent(originalStream), node)
		{
		}

		public override bool CanRead
		{
			get { return this.originalStream.CanRead; }
		}
		
		public override bool CanSeek
		{
			get { return this.originalStream.CanSeek; }
		}
		
		public override bool CanWrite
		{
			get { return this.originalStream.CanWrite; }
		}
		
		public override long Length
		{
			get { return this.originalStream.Length; }
		}
		
		public override long Position
		{
			get { return this.originalStream.Position;
			}
			set { this.originalStream.Position = value;
			}
		}

		public override void Flush()
		{
			this.originalStream.Flush();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			return this.originalStream.Seek(offset, origin);
		}
		
		public override void SetLength(long value)
		{
			// Marked before the call, so a failing resize still counts as a change and triggers a
			// save on dispose.
			this.SetModified();
			this.originalStream.SetLength(value);
		}
		
		/// <summary>
		/// Reads never set the modified flag, so read-only use saves nothing on dispose.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count) => this.originalStream.Read(buffer, offset, count);
		
		public override void Write(byte[] buffer, int offset, int count)
		{
			this.SetModified();
			this.originalStream.Write(buffer, offset, count);
		}

		public override void WriteByte(byte value)
		{
			this.SetModified();
			base.WriteByte(value);
		}

		public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
		{
			this.SetModified();
			return base.BeginWrite(buffer, offset, count, callback, state);
		}
		
		/// <summary>
		/// Runs at most once: the disposing flag makes nested or concurrent calls return at once,
		/// and disposed blocks later calls.
		/// </summary>
		protected override void tmtrr()
		{
			lock (this.syncRoot)
			{
				if (this.disposed || this.disposing)
					return;
				this.disposing = true;
			}

			try
			{
				if (this.modified)
				{
					// Rewinds to the start before the content is stored to the node.
					this.Position = 0L;
					this.node.xaqlh(this.content);
					this.modified = false;
				}
				
				// The inner stream is closed only when content.kezvi is set; otherwise its owner
				// must still dispose it.
				if (this.content.kezvi)
					this.originalStream.Dispose();

				base.tmtrr();
			}
			finally
			{
				// Runs even when saving throws, so the stream is marked disposed and a failed save
				// is not retried.
				lock (this.syncRoot)
				{
					this.disposed = true;
					this.disposing = false;	
				}
			}
		}

		private void SetModified()
		{
			modified = true;
		}
	}
}
