using System;
using BriraRex.IntelliCom.Exceptions;
using BriraRex.IntelliCom.Messaging.Compression;
using BriraRex.IntelliCom.Serialize;
using GARVARO.Infrastructure.Converter;

namespace BriraRex.IntelliCom.Messaging
{
    /// <summary>
    /// Turns a message into one frame and back. A frame is two little-endian Int32 lengths
    /// (content, then header), the content and the header. The content is the protobuf message
    /// (header and data), never empty. The header is empty, or, when the content is compressed,
    /// the protobuf CompressionInfo naming the method and the uncompressed size.
    /// </summary>
    public class MessageSerializer
    {
        public const int PrefixLength = 8;

        private readonly ICompressor compressor;

        public MessageSerializer()
            : this(new LZ4Compressor())
        {
        }

        /// <param name="compressor">null sends every message uncompressed</param>
        public MessageSerializer(ICompressor compressor)
        {
            this.compressor = compressor;
        }

        /// <summary>
        /// Content larger than this is compressed, when that makes it smaller.
        /// </summary>
        public int CompressionThreshold { get; set; } = 1024;

        public byte[] SerializeMessage(Message message)
        {
            byte[] content = ProtoBufferSerializer.Serialize(message);
            int contentLen = content.Length;
            byte[] header = new byte[0];

            if (compressor != null && contentLen > CompressionThreshold)
            {
                int compressedLen;
                byte[] compressed = compressor.Compress(content, out compressedLen);
                if (compressedLen > 0 && compressedLen < contentLen)
                {
                    header = ProtoBufferSerializer.Serialize(new CompressionInfo(compressor.Name) { Size = contentLen });
                    content = compressed;
                    contentLen = compressedLen;
                }
            }

            byte[] frame = new byte[PrefixLength + contentLen + header.Length];
            LittleEndianBitConverter.CopyBytes(contentLen, frame, 0);
            LittleEndianBitConverter.CopyBytes(header.Length, frame, 4);
            Array.Copy(content, 0, frame, PrefixLength, contentLen);
            Array.Copy(header, 0, frame, PrefixLength + contentLen, header.Length);
            return frame;
        }

        /// <summary>
        /// Reads the message of a frame that starts at offset 0 of the buffer.
        /// </summary>
        public Message DeserializeMessage(byte[] frame, int contentLen, int headerLen)
        {
            byte[] content = frame;
            int offset = PrefixLength;
            int length = contentLen;

            if (headerLen > 0)
            {
                var info = ProtoBufferSerializer.Deserialize<CompressionInfo>(frame, PrefixLength + contentLen, headerLen);
                if (compressor == null || info == null || info.Name != compressor.Name)
                {
                    throw new ProtocolException("Unknown compression: " + info?.Name);
                }
                content = new byte[info.Size];
                if (compressor.Decompress(frame, PrefixLength, contentLen, content, 0, info.Size) != info.Size)
                {
                    throw new ProtocolException("Invalid compressed content");
                }
                offset = 0;
                length = info.Size;
            }

            var message = ProtoBufferSerializer.Deserialize<Message>(content, offset, length);
            if (message?.Header == null)
            {
                throw new ProtocolException("Message without header");
            }
            return message;
        }
    }
}
