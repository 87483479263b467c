/*
 * Runs one BCrypt symmetric operation over byte arrays; the TOperation struct type chooses which
 * operation. It builds on ytagh, which supplies nbqrx, the array omlsq whose length is passed with
 * it, and skaoc for choosing an output buffer. jddyu first asks the operation for the output size
 * by calling it with a zero output pointer and length, then allocates exactly that array and
 * transforms into it; ajlvf transforms into the caller's buffer. Every qarxj wrapper has abyyz
 * called in a finally block, so it is released even when the native call fails.
 */
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Implementation;

namespace bbttu
{
    [SecuritySafeCritical]
    internal class BCryptSymmetricTransform<TOperation> : ytagh where TOperation : struct, zegqj.zjvif
    {
        public BCryptSymmetricTransform(BCryptTransformParams bCryptTransformParams)
            : base(bCryptTransformParams)
        {
        }

        protected override int ajlvf(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
        {
            return Transform(input, inputOffset, inputCount, output, outputOffset);
        }

        protected override byte[] jddyu(byte[] input, int inputOffset, int inputCount)
        {
            var array = new byte[GetOutputLength(input, inputOffset, inputCount)];
            Transform(input, inputOffset, inputCount, array, 0);
            return array;
        }

        private int GetOutputLength(byte[] input, int inputOffset, int inputCount)
        {
            var byteArrayBoxMemory = new qarxj(input, inputOffset, inputCount);
            try
            {
                // The default struct instance carries no state; the type parameter alone selects
                // which dzdmz implementation runs.
                var value = new TOperation();
                zegqj.fqxbx(value.dzdmz(nbqrx, byteArrayBoxMemory.eyfuw(), byteArrayBoxMemory.kcuuz, mkapi.mnlvd,
                    omlsq, GetIVLength(), System.IntPtr.Zero, 0, out int outputLength, 0U));
                return outputLength;
            }
            finally
            {
                byteArrayBoxMemory.abyyz();
            }
        }

        private int Transform(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
        {
            // When ShouldSkipEmptyTransform applies, the native call is skipped and zero bytes are
            // reported written.
            if (AlgorithmsAvailability.ShouldSkipEmptyTransform(input, output))
                return 0;

            // skaoc may hand back the caller's array or a different one. When it differs, the
            // bytesWritten bytes produced there are copied into output at outputOffset afterwards.
            var outputBuffer = skaoc(input, inputOffset, inputCount, output, outputOffset);
            var array = outputBuffer.lnuqj;
            var offset = outputBuffer.mlcbp;
            var byteArrayBoxMemory = new qarxj(input, inputOffset, inputCount);
            var byteArrayBoxMemory2 = new qarxj(array, offset);
            try
            {
                var value = new TOperation();
                zegqj.fqxbx(value.dzdmz(nbqrx, byteArrayBoxMemory.eyfuw(), byteArrayBoxMemory.kcuuz, mkapi.mnlvd,
                    omlsq, GetIVLength(), byteArrayBoxMemory2.eyfuw(), byteArrayBoxMemory2.kcuuz, out var bytesWritten, 0U));
                if (array != output)
                    System.Buffer.BlockCopy(array, offset, output, outputOffset, bytesWritten);

                return bytesWritten;
            }
            finally
            {
                byteArrayBoxMemory.abyyz();
                byteArrayBoxMemory2.abyyz();
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private int GetIVLength()
        {
            // A null omlsq is passed with length 0.
            if (omlsq != null)
                return omlsq.Length;

            return 0;
        }
    }
}
