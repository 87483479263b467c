namespace Rebex.IO
{
    /// <summary>
    /// Determines how the <see cref="T:Rebex.IO.FileSystemProvider" />/<see cref="T:Rebex.IO.TransferContext" /> should handle symbolic links and other reparse points (e.g., directory junctions).
    /// </summary>
    public enum LinkProcessingMode
    {
        /// <summary>
        /// Follow the links as if they were standard files (default).
        /// </summary>
        FollowLinks,

        /// <summary>
        /// Skip the files and folders with reparse points.
        /// </summary>
        SkipLinks,

        /// <summary>
        /// Throw an exception when the link is hit.
        /// </summary>
        ThrowExceptionOnLinks,
    }
}
