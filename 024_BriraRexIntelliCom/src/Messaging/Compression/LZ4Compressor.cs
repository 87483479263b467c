/*
 * Implements ICompressor with the K4os LZ4 codec. It compresses at the fastest level and
 * decompresses into buffers the caller supplies.
 */
using K4os.Compression.LZ4;

namespace BriraRex.IntelliCom.Messaging.Compression
{
    public class LZ4Compressor : ICompressor
    {
        public static string Compression => StringResources.GetString(854381858);

        public string Name => Compression;

        public byte[] Compress(byte[] data, out int compressedLength)
        {
            // The buffer is sized for LZ4's worst case, so the returned array is usually longer
            // than the data. Callers must read only the first compressedLength bytes.
            var compressedData = new byte[LZ4Codec.MaximumOutputSize(data.Length)];
            compressedLength = LZ4Codec.Encode(data, 0, data.Length, compressedData, 0, compressedData.Length, LZ4Level.L00_FAST);
            return compressedData;
        }

        public int Decompress(byte[] data, byte[] target)
        {
            // All of target is offered as output space, so the caller must allocate it large
            // enough for the whole decompressed payload.
            return Decompress(data, 0, data.Length, target, 0, target.Length);
        }

        public int Decompress(byte[] source, int sourceOffset, int sourceLength, byte[] target, int targetOffset, int targetLength)
        {
            return LZ4Codec.Decode(source, sourceOffset, sourceLength, target, targetOffset, targetLength);
        }
    }
}
