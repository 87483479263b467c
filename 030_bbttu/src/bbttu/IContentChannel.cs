/*
 * Byte channel with a declared ContentAccess. Write takes a wjiet encoding, Read returns an int
 * count, and ReadByte reads one byte.
 */
namespace bbttu;

interface IContentChannel
{
    ContentAccess Access { get; }
    void Write(byte[] sourceBuffer,  int sourceOffset,  int bytesToWrite, wjiet encoding);
    int Read(byte[] targetBuffer, int targetOffset, int bytesToRead);
    int ReadByte();
}
