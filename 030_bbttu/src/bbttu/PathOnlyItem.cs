using System;
using Rebex.IO;

namespace bbttu
{
	/// <summary>
	/// An item known only by its name and path: no file, directory or link behind it, no length and
	/// no times.
	/// </summary>
	internal class kiopb : FileSystemItem
	{
		private readonly string itemName;
		private readonly string itemPath;

		private kiopb(string name, string path)
		{
			itemName = name;
			itemPath = path;
		}

		public static kiopb knnuq(string name, string path)
		{
			return new kiopb(name, path);
		}

		public override string Name
		{
			get { return itemName; }
		}

		public override string Path
		{
			get { return itemPath; }
		}

		public override long Length
		{
			get { return 0; }
		}

		public override bool IsFile
		{
			get { return false; }
		}

		public override bool IsDirectory
		{
			get { return false; }
		}

		public override bool IsLink
		{
			get { return false; }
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
	}
}
