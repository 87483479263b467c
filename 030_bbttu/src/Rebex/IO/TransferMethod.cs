namespace Rebex.IO
{
    /// <summary>
    /// Determines whether the source is copied or moved.
    /// </summary>
    public enum TransferMethod
    {
        /// <summary>
        /// The source is copied.
        /// </summary>
        Copy,

        /// <summary>
        /// The source is moved.
        /// </summary>
        Move,
    }
}
