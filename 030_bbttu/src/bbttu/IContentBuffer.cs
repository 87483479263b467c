/*
 * Content as a byte array, a copy to a Stream, or single bytes at long offsets below Length.
 */
using System.IO;

namespace bbttu;

interface IContentBuffer
{
    byte[] GetData();

    void CopyTo(Stream writer);
    
    byte GetByte(long dataOffset);

    long Length { get; }
}
