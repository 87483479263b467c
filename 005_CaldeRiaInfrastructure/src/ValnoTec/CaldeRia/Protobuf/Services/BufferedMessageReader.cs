/*
 * Extracts message content from length-prefixed frames, read either from a GossipStream or from a
 * segment already in memory, using the base class's GetPrefixSegment, ReadInt and
 * GetExtendedLength. In both paths the first four bytes give the content length and the content
 * follows them. The stream path also asks GetExtendedLength for the full frame size and reads
 * exactly that many bytes.
 */
using System;
using System.IO;

namespace ValnoTec.CaldeRia.Protobuf.Services
{
    internal sealed class BufferedMessageReader : LengthStreamPrefix
    {
        public BufferedMessageReader(byte[] buffer, long offset) : base(buffer, offset) { }

        public byte[] ReadMessage(GossipStream stream, SizeReferenceHandler handler)
        {
            byte[] lengthSegment = new byte[4];
            DelegateStreamReading(stream, lengthSegment, 0, new int?(lengthSegment.Length));

            // The four header bytes alone go through GetPrefixSegment before the length is read
            // from them.
            int contentLength = ReadInt(GetPrefixSegment(lengthSegment, false), 0);
            if (contentLength < 0)
            {
                throw new InvalidDataException("Invalid message length.");
            }
            // Comparing messageLength - 4 with contentLength avoids the overflow that
            // contentLength + 4 could cause. If GetExtendedLength gave 16 for a length of 10,
            // twelve more bytes would be read and the last two never returned.
            int messageLength = GetExtendedLength(contentLength);
            if (messageLength < 4 || messageLength - 4 < contentLength)
            {
                throw new InvalidDataException("Invalid message length.");
            }
            int readLength = messageLength - 4;

            byte[] chunkSegment = new byte[messageLength];
            DelegateStreamReading(stream, chunkSegment, 4, new int?(readLength));
            // The raw header goes back in front so that GetPrefixSegment sees the whole frame.
            Buffer.BlockCopy(lengthSegment, 0, chunkSegment, 0, 4);
            byte[] prefixedBuffer = GetPrefixSegment(chunkSegment, false);
            if (prefixedBuffer == null || prefixedBuffer.Length < 4 || prefixedBuffer.Length - 4 < contentLength)
            {
                throw new InvalidDataException("Invalid message length.");
            }

            byte[] contentSegment = new byte[contentLength];
            Buffer.BlockCopy(prefixedBuffer, 4, contentSegment, 0, contentLength);

            return contentSegment;
        }

        /// <summary>
        /// Works like the stream path on an in-memory segment, with no extended frame length; the
        /// content must fit after the four-byte header.
        /// </summary>
        public byte[] ReadMessage(byte[] bufferedSegment)
        {
            byte[] prefixedBuffer = GetPrefixSegment(bufferedSegment, false);

            int contentLength = ReadInt(prefixedBuffer, 0);
            if (contentLength < 0 || prefixedBuffer.Length - 4 < contentLength)
            {
                throw new InvalidDataException("Invalid message length.");
            }
            byte[] contentContent = new byte[contentLength];
            Buffer.BlockCopy(prefixedBuffer, 4, contentContent, 0, contentLength);

            return contentContent;
        }

        private static void DelegateStreamReading(GossipStream stream, byte[] buffer, int offset, int? count)
        {
            // A null count means filling the buffer from offset to its end.
            int size = count ?? buffer.Length - offset;
            int readLength;
            // Reads until the requested count has arrived; a stream that ends first throws rather
            // than leaving zeros in the tail of the buffer.
            while (size > 0)
            {
                readLength = stream.Read(buffer, offset, size);
                if (readLength <= 0)
                {
                    throw new EndOfStreamException("Stream ended before the whole message was read.");
                }
                offset += readLength;
                size -= readLength;
            }
        }
    }
}
