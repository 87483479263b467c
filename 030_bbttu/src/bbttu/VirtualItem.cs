/*
 * Supplies a FileSystemItem that has no backing store. Its path, name, length and
 * file-or-directory flag are fixed at creation, it never reports a link, and all its timestamps
 * are null. Files may carry any length, including -1 when the length is unknown. Directories
 * always start at 0.
 */
using System;
using System.IO;
using Rebex.IO;

namespace bbttu
{
	// A simple virtual FileSystemItem to describe items that aren't backed by local or remote stores.
	internal class VirtualItem : FileSystemItem
	{
		private string path;
		private string name;
		private long length;
		private bool isFile;

		/// <summary>
		/// The constructor is private, so instances come only from CreateFile and CreateDirectory.
		/// </summary>
		private VirtualItem(bool isFile, string path, string name, long length)
		{
			this.path = path;
			this.name = name;
			this.length = length;
			this.isFile = isFile;
		}

		public static VirtualItem CreateFile(string path, string name, long length)
		{
			return new VirtualItem(true, path, name, length);
		}

		public static VirtualItem CreateDirectory(string path, string name)
		{
			return new VirtualItem(false, path, name, 0);
		}

		/// <summary>
		/// This is the only member that changes state after creation; OperationInfo.CreateForStream
		/// uses it to replace an unknown length.
		/// </summary>
		public void SetLength(long length)
		{
			this.length = length;
		}

		public override string Name
		{
			get { return name; }
		}

		public override string Path
		{
			get { return path; }
		}

		public override long Length
		{
			get { return length; }
		}

		protected override DateTime? GetLastWriteTime()
		{
			return null;
		}

		protected override DateTime? GetLastAccessTime()
		{
			return null;
		}

		protected override DateTime? GetCreationTime()
		{
			return null;
		}

		public override bool IsFile
		{
			get { return isFile; }
		}

		public override bool IsDirectory
		{
			get { return !isFile; }
		}

		public override bool IsLink
		{
			get { return false; }
		}
	}
}
