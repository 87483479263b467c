using System;
using System.Collections.Generic;
using System.IO;

internal sealed class LengthPrefixedReader : BinaryBufferBase
{
    private readonly long _maxLength;

    public LengthPrefixedReader(byte[] buffer, long max)
        : base(buffer, max)
    {
        _maxLength = max;
    }

    public byte[] ReadFrame(AbstractStream stream, ICryptoSource cryptoSource)
    {
        var sizeT = new byte[4];

        ReadTwoStage(stream, sizeT, 0, sizeT.Length);
        var uncompressedLength = BinaryBufferBase.ReadInt32(DecompressPayload(sizeT, false), 0);
        if (uncompressedLength < 0 || uncompressedLength > _maxLength)
            throw new InvalidDataException("Frame length is out of range.");
        var length = BinaryBufferBase.GetMaximumOutputSize(uncompressedLength);
        var buffer = new byte[length];

        ReadTwoStage(stream, buffer, 4, length - 4);
        Buffer.BlockCopy(sizeT, 0, buffer, 0, 4);
        var message = DecompressPayload(buffer, false);

        var ret = new byte[uncompressedLength];
        Buffer.BlockCopy(message, 4, ret, 0, uncompressedLength);

        return ret;
    }

    public byte[] ExtractPayload(byte[] payload)
    {
        var decoded = DecompressPayload(payload, false);
        var length = BinaryBufferBase.ReadInt32(decoded, 0);

        var ret = new byte[length];

        Buffer.BlockCopy(decoded, 4, ret, 0, length);

        return ret;
    }

    private static void ReadTwoStage(AbstractStream stream, byte[] buffer, int offset, int? count)
    {
        var remaining = count.HasValue ? count.GetValueOrDefault() : buffer.Length - offset;
        int read;
        while ((read = stream.Read(buffer, offset, remaining)) > 0)
        {
            offset += read;
            remaining -= read;
        }
        if (remaining > 0)
            throw new EndOfStreamException();
    }
}
