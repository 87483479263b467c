using System;
using System.Diagnostics.CodeAnalysis;

namespace Rebex.IO
{
	/// <summary>
	/// Abstract class that represents a directory, file or symbolic link.
	/// </summary>
	/// <seealso cref="FileItem"/>
	/// <seealso cref="DirectoryItem"/>
	/// <seealso cref="LinkItem"/>
	[Serializable]
	public abstract class FileSystemItem
	{
		/// <summary>
		/// Gets the size, in bytes, of the current file. For a directory, length is always 0.
		/// </summary>
		public abstract long Length { get; }

		/// <summary>
		/// When overridden in a derived class, gets the last write time of a directory or file.
		/// </summary>
		/// <returns>Last write time of a directory or file, or <c>null</c> if that value is not known.</returns>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Prefer method over property.")]
		protected abstract DateTime? GetLastWriteTime();

		/// <summary>
		/// When overridden in a derived class, gets the last access time of a directory or file.
		/// </summary>
		/// <returns>Last access time of a directory or file, or <c>null</c> if that value is not known.</returns>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Prefer method over property.")]
		protected abstract DateTime? GetLastAccessTime();

		/// <summary>
		/// When overridden in a derived class, gets the creation time of a directory or file.
		/// </summary>
		/// <returns>Creation time of a directory or file, or <c>null</c> if that value is not known.</returns>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Prefer method over property.")]
		protected abstract DateTime? GetCreationTime();

		/// <summary>
		/// Gets the last write time of a directory or file.
		/// </summary>
		/// <returns>Last write time of a directory or file; or <c>null</c> if that value is not known.</returns>
		public DateTime? LastWriteTime { get { return GetLastWriteTime(); } }

		/// <summary>
		/// Gets the last access time of a directory or file.
		/// </summary>
		/// <returns>Last access time of a directory or file; or <c>null</c> if that value is not known.</returns>
		public DateTime? LastAccessTime { get { return GetLastAccessTime(); } }

		/// <summary>
		/// Gets the creation time of a directory or file.
		/// </summary>
		/// <returns>Creation time of a directory or file; or <c>null</c> if that value is not known.</returns>
		public DateTime? CreationTime { get { return GetCreationTime(); } }

		/// <summary>
		/// When overridden in a derived class, gets a value indicating whether the <see cref="FileSystemItem"/> represents a file.
		/// </summary>
		/// <value><c>true</c> if the <see cref="FileSystemItem"/> represents a file; otherwise, <c>false</c>.</value>
		public abstract bool IsFile { get; }

		/// <summary>
		/// When overridden in a derived class, gets a value indicating whether the <see cref="FileSystemItem"/> represents a directory.
		/// </summary>
		/// <value><c>true</c> if the <see cref="FileSystemItem"/> represents a directory; otherwise, <c>false</c>.</value>
		public abstract bool IsDirectory { get; }

		/// <summary>
		/// When overridden in a derived class, gets a value indicating whether the <see cref="FileSystemItem"/> represents a symbolic link.
		/// </summary>
		/// <value><c>true</c> if the <see cref="FileSystemItem"/> represents a symbolic link; otherwise, <c>false</c>.</value>
		public abstract bool IsLink { get; }

		/// <summary>
		/// When overridden in a derived class, gets the name of the <see cref="FileSystemItem"/>.
		/// </summary>
		/// <value>The name of the <see cref="FileSystemItem"/>.</value>
		public abstract string Name { get; }

		/// <summary>
		/// When overridden in a derived class, gets the path of the <see cref="FileSystemItem"/>.
		/// </summary>
		/// <value>The path of the <see cref="FileSystemItem"/>.</value>
		public abstract string Path { get; }
	}
}
