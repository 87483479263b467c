namespace Rebex.IO
{
    /// <summary>
    /// Determines how the <see cref="!:Rebex.IO.FileSystemProvider.MoveDirectory" /> and <see cref="!:Rebex.IO.FileSystemProvider.Move" /> methods move and rename files and directories from/to a local or remote file system.
    /// </summary>
    public enum MoveMode
    {
        /// <summary>
        /// Moves and renames all items, including directories.
        /// </summary>
        All,

        /// <summary>
        /// Moves only files.
        /// </summary>
        FilesOnly,
    }
}
