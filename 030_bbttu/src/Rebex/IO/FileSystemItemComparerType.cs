namespace Rebex.IO
{
    /// <summary>
    /// Determines what type of comparer is used for comparing two <see cref="!:Rebex.IO.FileSystemItem" /> instances.
    /// </summary>
    public enum FileSystemItemComparerType
    {
        /// <summary>
        /// The default Rebex file system item comparer.
        /// </summary>
        Name,

        /// <summary>
        /// Comparer that compares file system items <c>Length</c> feature.
        /// </summary>
        /// <remarks>
        /// If the comparer is used on directories, all directories are equal.
        /// </remarks>
        Length,

        /// <summary>
        /// Comparer that compares file system items by their creation time.
        /// </summary>
        CreationTime,

        /// <summary>
        /// Comparer that compares file system items by their last write time.
        /// </summary>
        LastWriteTime,

        /// <summary>
        /// Comparer that compares file system items by their last access time.
        /// </summary>
        LastAccessTime,

        /// <summary>
        /// Comparer that compares file system items by their file type.
        /// </summary>
        /// <remarks>
        /// All directories and link directories are handled as directories, thus they are equal, all other
        /// file system items are files and thus equal.
        /// </remarks>
        FileType,
    }
}
