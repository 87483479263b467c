using System;

using Rebex.IO;

namespace bbttu
{
	/// <summary>
	/// Represents a file system item inside of the <see cref="LocalItem.GetItemsForFileSet"/>
	/// function.
	/// </summary>
	internal class FileSetItem : FileSystemItem
	{
		/// <summary>
		/// The name and path are copied once at construction, so later changes to item are not
		/// reflected.
		/// </summary>
		public FileSetItem(LocalItem item)
			: this(item, item.Name, item.FullPath)
		{
		}

		public FileSetItem(FileSystemItem inner, string name, string path)
		{
			innerItem = inner;
			itemName = name;
			itemPath = path;
		}

		/// <summary>
		/// Creates item from just path.
		/// </summary>
		/// <param name="path">Path for which item should be created.</param>
		/// <returns>Item created form the specified path.</returns>
		public static FileSetItem bowhf(string path)
		{
			// The wrapped item is a kiopb built from the path alone, so pgwcw is true for the
			// result.
			return new FileSetItem(kiopb.knnuq(path, path), path, path);
		}

		/// <summary>
		/// Gets whether accessor is dummy.
		/// </summary>
		/// <value><b>True</b> if the accessor this wrapper contains is fixed, otherwise <b>false</b>.</value>
		public bool pgwcw
		{
			get { return innerItem is kiopb; }
		}

		/// <summary>
		/// This hides the base member rather than overriding it. A call made through a
		/// FileSystemItem reference does not reach innerItem.
		/// </summary>
		public new FileSystemItem Item
		{
			get { return innerItem; }
		}

		/// <summary>
		/// Gets or sets the target of the alias.
		/// </summary>
		/// <value>The target of the alias.</value>
		public FileSystemItem akhqv
		{
			get { return aliasTarget; }
			set { aliasTarget = value; }
		}

		public override string Name
		{
			get { return itemName; }
		}

		public override string Path
		{
			get { return itemPath; }
		}

		public override bool IsLink
		{
			// The item counts as a link when the wrapped item is one, or as soon as an alias
			// target has been assigned.
			get { return innerItem.IsLink || akhqv != null; }
		}

		public override long Length
		{
			get { return innerItem.Length; }
		}

		public override bool IsFile
		{
			get { return innerItem.IsFile; }
		}

		public override bool IsDirectory
		{
			get { return innerItem.IsDirectory; }
		}

		protected override DateTime? GetLastWriteTime()
		{
			return innerItem.LastWriteTime;
		}

		protected override DateTime? GetLastAccessTime()
		{
			return innerItem.LastAccessTime;
		}

		protected override DateTime? GetCreationTime()
		{
			return innerItem.CreationTime;
		}

		public override string ToString()
		{
			return itemPath;
		}

		private FileSystemItem innerItem;
		private string itemName;
		private string itemPath;
		private FileSystemItem aliasTarget;
	}
}
