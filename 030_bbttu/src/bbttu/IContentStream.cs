/*
 * Stream-like read, write, seek and flush on top of IContentCompletion; Seek takes a SeekPoint
 * origin and returns a long.
 */
namespace bbttu;

interface IContentStream : IContentCompletion
{
    int Read(byte[] buffer, int offset, int count);
    void Write(byte[] buffer, int offset, int count);
    long Seek(SeekPoint positionPoint, long dataOffset);
    void Flush();
}
