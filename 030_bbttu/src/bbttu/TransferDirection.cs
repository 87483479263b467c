namespace bbttu;

/// <summary>
/// This enum lists the behavior types the file transfer can support.
/// </summary>
enum TransferDirection
{
    /// <summary>
    /// No features are supported.
    /// </summary>
    None = 0,

    /// <summary>
    /// This object supports (only) sending.
    /// </summary>
    Send = 1,

    /// <summary>
    /// This object supports (only) receiving.
    /// </summary>
    Receive = 2,
}
