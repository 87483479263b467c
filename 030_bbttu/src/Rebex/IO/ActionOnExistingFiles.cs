namespace Rebex.IO
{
    /// <summary>
    /// Determines what <see cref="T:Rebex.IO.FileSystemProvider" />/<see cref="T:Rebex.IO.TransferContext" /> should do
    /// when it tries to process an existing file.
    /// </summary>
    public enum ActionOnExistingFiles
    {
        /// <summary>
        /// Throws <see cref="!:IO.IOException" /> if the current file exists.
        /// </summary>
        ThrowException,

        /// <summary>
        /// Silently skips the current file and proceed with next one.
        /// </summary>
        SkipAll,

        /// <summary>
        /// Silently overwrites the existing file.
        /// </summary>
        OverwriteAll,

        /// <summary>
        /// Silently overwrites the existing file if the modification date of the source file
        /// is newer than the modification date of the existing file.
        /// </summary>
        OverwriteOlder,

        /// <summary>
        /// Silently overwrites the existing file if its size differs from the size of the source file.
        /// </summary>
        OverwriteDifferentSize,

        /// <summary>
        /// Tries to resume upload/download if possible. If it is not possible, the existing file is
        /// overwritten unconditionally.
        /// </summary>
        ResumeIfPossible,

        /// <summary>
        /// Generates unique file name and thus doesn’t overwrites any existing file. E.g. foo.txt is changed to foo1.txt.
        /// </summary>
        Rename,

        /// <summary>Silently overwrites the existing file if its checksum (CRC32) differs.</summary>
        OverwriteDifferentChecksum,
    }
}
