/*
 * Incremental byte-to-char decoder bound to one Encoding. Bytes are added with Append or Write,
 * and TryGetChar yields each character with the number of bytes it used. PendingByteCount, Reset
 * and Flush act on the buffered input.
 */
using System.Text;

namespace bbttu;

interface ICharacterDecoder
{
    bool IsReady { get; }
    bool IsComplete { get; }
    int PendingByteCount { get; }
    int GetByteCount(int charCode);
    int Append(byte[] buffer, int offset, int count);
    void Write(byte[] buffer, int offset, int count);
    bool TryGetChar(out char character, out int byteCount);
    int? LastCharCode { get; }
    void Reset();
    bool Flush();
    Encoding Encoding { get; }
}
