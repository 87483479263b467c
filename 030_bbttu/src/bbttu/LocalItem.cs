using System;
using System.IO;
using Rebex.IO;

namespace bbttu
{
	/// <summary>
	/// A file or directory of the local disk, read when asked.
	/// </summary>
	internal class LocalItem : FileSystemItem
	{
		private readonly string fullPath;

		public LocalItem(string path)
		{
			if (path == null)
				throw new ArgumentNullException("path");
			fullPath = System.IO.Path.GetFullPath(path);
		}

		/// <summary>The absolute path.</summary>
		public string FullPath
		{
			get { return fullPath; }
		}

		public override string Name
		{
			get { return System.IO.Path.GetFileName(fullPath.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar)); }
		}

		public override string Path
		{
			get { return fullPath; }
		}

		public override bool IsFile
		{
			get { return File.Exists(fullPath); }
		}

		public override bool IsDirectory
		{
			get { return Directory.Exists(fullPath); }
		}

		public override bool IsLink
		{
			get
			{
				FileSystemInfo info = Info();
				return info != null && (info.Attributes & FileAttributes.ReparsePoint) != 0;
			}
		}

		public override long Length
		{
			get { return IsFile ? new FileInfo(fullPath).Length : 0; }
		}

		protected override DateTime? GetLastWriteTime()
		{
			FileSystemInfo info = Info();
			return info == null ? (DateTime?)null : info.LastWriteTime;
		}

		protected override DateTime? GetLastAccessTime()
		{
			FileSystemInfo info = Info();
			return info == null ? (DateTime?)null : info.LastAccessTime;
		}

		protected override DateTime? GetCreationTime()
		{
			FileSystemInfo info = Info();
			return info == null ? (DateTime?)null : info.CreationTime;
		}

		private FileSystemInfo Info()
		{
			if (File.Exists(fullPath))
				return new FileInfo(fullPath);
			if (Directory.Exists(fullPath))
				return new DirectoryInfo(fullPath);
			return null;
		}
	}
}
