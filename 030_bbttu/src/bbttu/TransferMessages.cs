/*
 * Fixed message texts for a transfer that has finished, was cancelled or was closed by the remote
 * side.
 */
#pragma warning disable 1591
namespace bbttu;

static class TransferMessages
{
    public const string AlreadyFinished = "File transfer is already finished.";
    public const string Cancelled = "The file transfer was cancelled.";
    /// <summary>
    /// SenderClosed and ReceiverClosed differ only in which remote side closed the connection.
    /// </summary>
    public const string SenderClosed = "Remote sender closed the connection.";
    public const string ReceiverClosed = "Remote receiver closed the connection.";
}
