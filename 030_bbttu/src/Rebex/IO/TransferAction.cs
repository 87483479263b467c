namespace Rebex.IO
{
    /// <summary>
    /// Specifies the action that is being performed by file transfer.
    /// </summary>
    public enum TransferAction
    {
        /// <summary>
        /// Target is being uploaded.
        /// </summary>
        Uploading = 1,

        /// <summary>
        /// Target is being downloaded.
        /// </summary>
        Downloading = 2,

        /// <summary>
        /// Target is being deleted.
        /// </summary>
        Deleting = 3,

        /// <summary>
        /// Target is being listed.
        /// </summary>
        Listing = 4,
    }
}
