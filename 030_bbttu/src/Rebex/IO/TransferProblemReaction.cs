namespace Rebex.IO
{
    /// <summary>
    /// Specifies a reaction on the transfer problem occurrence.
    /// </summary>
    public enum TransferProblemReaction
    {
        /// <summary>
        /// Transfer operation is cancelled.
        /// </summary>
        Cancel = 1,

        /// <summary>
        /// Transfer operation fails with an exception
        /// (<see cref="T:Rebex.FileTransferException" /> for file/directory transfers,
        /// <see cref="T:Rebex.TerminalEmulation.TerminalException" /> for terminal transfers etc.).
        /// </summary>
        Fail = 2,

        /// <summary>
        /// The current file or directory is skipped and the operation is continued.
        /// </summary>
        Skip = 4,

        /// <summary>
        /// The current item is retried.
        /// </summary>
        Retry = 8,

        /// <summary>
        /// The existing file is overwritten.
        /// </summary>
        Overwrite = 16, // 0x00000010

        /// <summary>
        /// The transferred file is renamed.
        /// </summary>
        Rename = 32, // 0x00000020

        /// <summary>
        /// The currently interrupted file transfer is resumed (uploading only).
        /// </summary>
        Resume = 64, // 0x00000040

        /// <summary>
        /// The existing link source is followed even if
        /// <see cref="T:Rebex.IO.LinkProcessingMode" /> is set to the different value.
        /// </summary>
        FollowLink = 128, // 0x00000080
    }
}
