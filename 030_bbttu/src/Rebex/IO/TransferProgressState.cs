namespace Rebex.IO
{
    /// <summary>
    /// Specifies the transfer progress states that are reported by
    /// <see cref="P:Rebex.IO.TransferContext.GetUploadContext" />,
    /// <see cref="P:Rebex.IO.TransferContext.GetDownloadContext" /> and
    /// <see cref="P:Rebex.IO.TransferContext.GetCopyContext" />.
    /// </summary>
    public enum TransferProgressState
    {
        /// <summary>
        /// Directory is being processed by the transfer. A directory is being created
        /// and existing target directory is being synchronized with a new one.
        /// </summary>
        DirectoryProcessing = 1,

        /// <summary>The next file is being transferred.</summary>
        FileTransferring = 2,

        /// <summary>The file has been transferred without an error.</summary>
        FileTransferred = 3,

        /// <summary>A part of the current transferred file has been processed.</summary>
        DataBlockProcessed = 4,

        /// <summary>All files have been successfully transferred.</summary>
        TransferCompleted = 5,
    }
}
