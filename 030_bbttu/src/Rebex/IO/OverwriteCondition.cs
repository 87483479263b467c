namespace Rebex.IO
{
    /// <summary>
    /// Determines how the distinct parts of a file overwrite condition combine.
    /// See <see cref="!:Rebex.IO.FileSystemProvider.DefaultOverwriteCondition" />,
    /// <see cref="!:Rebex.IO.TransferContext.OverwriteCondition" /> and
    /// <see cref="!:Rebex.IO.TransferContext.ExistingFileFilter" />.
    /// </summary>
    public enum OverwriteCondition
    {
        /// <summary>Only overwrites the target on a missing match, never unconditionally.</summary>
        None = 0,

        /// <summary>Overwrites the target if the size is different.</summary>
        SizeDiffers = 1,

        /// <summary>
        /// Overwrites the target if the modification date of the source file is newer than the
        /// modification date of the existing file.
        /// </summary>
        Older = 2,

        /// <summary>Overwrites the target if the checksum is different.</summary>
        ChecksumDiffers = 4,
    }
}
