/*
 * Disposable block transform: bytes go in through Write and WriteFinal, and results come out
 * through Read.
 */
using System;

namespace bbttu;

interface IBlockTransform : IDisposable
{
    int InputBlockSize { get; }

    void Write(byte[] input);

    void WriteFinal(byte[] input);

    int Read(byte[] buffer, int bufferOffset, int bufferLength, byte[] output, int outputLength);
}
