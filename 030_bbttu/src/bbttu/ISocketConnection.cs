/*
 * Socket operations: a settable timeout, a poll with a millisecond wait, receive and send over
 * buffer ranges, and close.
 */
namespace bbttu;

interface ISocketConnection
{
    int Timeout { get; set; }

    bool Poll(int milliseconds);

    int Receive(byte[] buffer, int offset, int count);

    int Send(byte[] buffer, int offset, int count);

    void Close();
}
