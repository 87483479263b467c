namespace Rebex.IO.FileSystem
{
    /// <summary>
    /// Represents a file system type as read/write, read-only or executable file system.
    /// </summary>
    public enum FileSystemType
    {
        /// <summary>
        /// Read-Only file system.
        /// </summary>
        ReadOnly = 1,

        /// <summary>
        /// Read-Write file system.
        /// </summary>
        ReadWrite = 2,
    }
}
