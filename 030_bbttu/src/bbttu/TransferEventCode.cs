/*
 * Sparse numeric codes for transfer events, from Create 2 to ConnectionFailed 267. The number
 * itself identifies each event, and any other int cast to this enum has no name.
 */
namespace bbttu;

enum TransferEventCode
{
    Create = 2,

    Resume = 3,

    Send = 5,

    Receive = 6,

    StatusChanged = 18,

    BlockTransferred = 25,

    Finished = 29,

    FileTransferred = 30,

    StatusUpdated = 32,

    ProgressReceived = 39,

    Cancel = 80,

    FileSending = 87,

    DataSent = 110,

    DataReceived = 112,

    Paused = 123,

    Acknowledged = 145,

    ClosedByRemote = 183,

    CancelAcknowledged = 206,

    ConnectionFailed = 267,
}
