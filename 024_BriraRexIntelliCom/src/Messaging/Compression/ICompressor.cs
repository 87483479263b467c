namespace BriraRex.IntelliCom.Messaging.Compression
{
    /// <summary>
    /// A compression method for message frames; Name is sent in CompressionInfo.
    /// </summary>
    public interface ICompressor
    {
        string Name { get; }

        byte[] Compress(byte[] data, out int compressedLength);

        int Decompress(byte[] data, byte[] target);

        int Decompress(byte[] source, int sourceOffset, int sourceLength, byte[] target, int targetOffset, int targetLength);
    }
}
