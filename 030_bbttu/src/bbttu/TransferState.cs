namespace bbttu;

/// <summary>
/// Describes the current state of the file transfer object.
/// </summary>
enum TransferState
{
    /// <summary>
    /// Failed is 0, so a default value reads as Failed, not NotStarted.
    /// </summary>
    Failed = 0,

    Waiting = 1,

    Transferring = 3,

    Closing = 4,

    Finished = 5,

    SendingFinished = 6,

    NotStarted = 15,
}
