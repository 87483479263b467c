namespace Rebex.IO
{
    /// <summary>
    /// Specifies the deletion progress states that are reported by
    /// <see cref="!:Rebex.IO.FileSystemProvider.DeleteProgress" /> event.
    /// </summary>
    public enum DeleteProgressState
    {
        /// <summary>
        /// A file is about to be deleted.
        /// </summary>
        FileDeleting = 1,

        /// <summary>
        /// A file has been deleted.
        /// </summary>
        FileDeleted = 2,

        /// <summary>
        /// A directory deletion is about to start.
        /// </summary>
        DirectoryProcessing = 3,

        /// <summary>
        /// A directory has been deleted.
        /// </summary>
        DirectoryDeleted = 4,

        /// <summary>
        /// All files and their containing directories have been deleted.
        /// </summary>
        DeleteCompleted = 5,
    }
}
