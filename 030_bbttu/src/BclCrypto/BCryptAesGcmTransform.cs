using System;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Cryptography;
using bbttu;
using Rebex.Security.Cryptography.Implementation;

namespace BclCrypto
{
    /// <summary>
    /// Represents encryptor / decryptor operating in GCM mode using BCrypt implementation of AES algorithm.<br/>
    ///
    /// Supports buffering of both input and output.
    /// </summary>
    /// <typeparam name="TOperationType">The type of the operation type.</typeparam>
    [SecuritySafeCritical]
    internal class BCryptAesGcmTransform<TOperationType> : ytagh, pkzre, ofzwr where TOperationType : struct, zegqj.ganqf
    {
        private const string TransformationNotCompletedMessage = "Crypto transformation is not completed.";

        private const string UnexpectedAuthTagSizeMessage = "Unexpected size of the AuthTag.";

        /// <summary>
        /// A size of authentication tag.
        /// </summary>
        private readonly int authTagSize;

        /// <summary>
        /// Authenticated data of the crypt operation.
        /// </summary>
        private jaimz<byte> authData;

        /// <summary>
        /// Authentication tag used for integrity insurance.
        /// </summary>
        private jaimz<byte> authTag;

        /// <summary>
        /// A size of final block.
        /// </summary>
        private readonly int finalBlockSize;

        /// <summary>
        /// A buffer for chaining IV.
        /// </summary>
        private byte[] chainingIvBuffer;

        /// <summary>
        /// A flag determining whether an operation is in progress.
        /// </summary>
        private bool operationInProgress;

        /// <summary>
        /// A buffer for MAC context.
        /// </summary>
        private byte[] macContextBuffer;

        /// <summary>
        /// Initializes a new instance of the <see cref="BCryptAesGcmTransform{TOperationType}"/> class.
        /// </summary>
        /// <param name="bCryptAesGcmTransformParams">The b crypt aes GCM transform parameters.</param>
        /// <exception cref="ArgumentNullException">bCryptAesGcmTransformParams</exception>
        public BCryptAesGcmTransform(BCryptAesGcmTransformParams bCryptAesGcmTransformParams)
            : base((BCryptTransformParams)bCryptAesGcmTransformParams)
        {
            if (bCryptAesGcmTransformParams == null)
            {
                throw new ArgumentNullException(@"bCryptAesGcmTransformParams");
            }

            authData = (jaimz<byte>)bCryptAesGcmTransformParams.AssociatedData;
            // 16 is both the AES block size and the largest allowed tag size.
            finalBlockSize = 16;
            authTagSize = bCryptAesGcmTransformParams.PreferredAuthTagSize;
            // A null tag becomes an empty one; an encryptor then gets a zeroed tag buffer from
            // InitializeAuthTag.
            this.authTag = bCryptAesGcmTransformParams.AuthTag != null ? (jaimz<byte>)bCryptAesGcmTransformParams.AuthTag : jaimz<byte>.ytorw;
            // Must run after authTagSize is set, since it sizes the new tag buffer from it.
            InitializeAuthTag();
            this.authData = bCryptAesGcmTransformParams.AssociatedData != null ? (jaimz<byte>)bCryptAesGcmTransformParams.AssociatedData : jaimz<byte>.ytorw;
            // The MAC context buffer holds GCM state between chained calls; it is cleared and
            // returned on dispose.
            macContextBuffer = qlpdc<byte>.qegsd.zpvfs(finalBlockSize);
            chainingIvBuffer = qlpdc<byte>.qegsd.zpvfs(InputBlockSize);
            // A new transform starts with no operation in progress.
            EndOperation();
        }

        /// <summary>
        /// Gets the size of final block of output data.
        /// </summary>
        /// <value>
        /// The size of the final block.
        /// </value>
        public int atlsg
        {
            get
            {
                return finalBlockSize;
            }
        }

        /// <summary>
        /// Gets the GCM authentication tag.
        /// </summary>
        /// <value>
        /// The GCM tag.
        /// </value>
        public jaimz<byte> vuorj
        {
            get
            {
                return authTag;
            }

            private set
            {
                authTag = value;
            }
        }

        /// <summary>
        /// Gets the authenticated data of transformation.
        /// </summary>
        /// <value>
        /// The authenticated data of transformation.
        /// </value>
        public jaimz<byte> inhfa
        {
            get
            {
                return authData;
            }

            private set
            {
                authData = value;
            }
        }

        /// <summary>
        /// Sets the tag for decryption purpose.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="count">The count.</param>
        /// <exception cref="System.ArgumentException">Unexpected size of the AuthTag.</exception>
        public void npjku(byte[] buffer, int offset, int count)
        {
            // Checks the buffer range before the tag is copied out of it.
            cpvbk.arlrq(buffer, offset, count);
            jaimz<byte> tag = qtshy.wtdov<byte>(buffer, offset, count);
            // Only tags of 1 to 16 bytes are accepted; any other size throws and the old tag is
            // kept.
            if (IsValidAuthTag(tag))
            {
                vuorj = tag;
            }
            else
            {
                throw new ArgumentException(UnexpectedAuthTagSizeMessage, @"buffer");
            }
        }

        /// <summary>
        /// Sets IV for given transformation. Should be used before starting particular transformation. Value is not preserved between usages.
        /// </summary>
        /// <param name="rgbIV">The IV.</param>
        /// <exception cref="ArgumentNullException">rgbIV</exception>
        public void znvqj(byte[] rgbIV)
        {
            if (rgbIV == null)
            {
                throw new ArgumentNullException(@"rgbIV");
            }

            // The IV is kept by reference and sent as the nonce on every later native call.
            this.omlsq = rgbIV;
        }

        /// <summary>
        /// Sets the authenticated data.
        /// </summary>
        /// <param name="data">The data.</param>
        public void baolj(byte[] data)
        {
            inhfa = data;
        }

        /// <summary>
        /// Transforms the final block and releases the operation state.
        /// </summary>
        /// <param name="inputBuffer">The input buffer.</param>
        /// <param name="inputOffset">The input offset.</param>
        /// <param name="inputCount">The input count.</param>
        /// <param name="outputBuffer">The output buffer.</param>
        /// <param name="outputOffset">The output offset.</param>
        /// <returns>
        /// Count of copied bytes.
        /// </returns>
        /// <exception cref="ArgumentNullException">outputBuffer</exception>
        public int ybynr(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            if (outputBuffer == null)
            {
                throw new ArgumentNullException(@"outputBuffer");
            }

            // The operation is marked finished even if the final transform throws, so the next use
            // starts clean.
            try
            {
                return TransformAndCopy(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset, true);
            }
            finally
            {
                EndOperation();
            }
        }

        /// <summary>
        /// Copies the authentication tag to the buffer, at most authTagSize bytes.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <param name="offset">The offset.</param>
        /// <returns>
        /// Count of bytes that was copied to output buffer.
        /// </returns>
        /// <exception cref="ArgumentNullException">buffer</exception>
        public int faxzx(byte[] buffer, int offset)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException(@"buffer");
            }

            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException(@"offset");
            }

            // Copies no more than the tag size and never past the end of the buffer; with an
            // offset beyond the end the count is negative.
            int count = Math.Min(buffer.Length - offset, authTagSize);
            vuorj.prgdw(qtshy.wtdov<byte>(buffer, offset, count));
            return count;
        }

        protected override int ajlvf(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            return TransformAndCopy(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset, false);
        }

        /// <summary>
        /// Transforms the final block of data.
        /// </summary>
        /// <param name="inputBuffer">The inputBuffer.</param>
        /// <param name="inputOffset">The inputOffset.</param>
        /// <param name="inputCount">The inputCount.</param>
        /// <returns>Result.</returns>
        protected override byte[] jddyu(byte[] inputBuffer, int inputOffset, int inputCount)
        {
            // GCM does not pad, so the output is the same length as the input.
            byte[] output = new byte[inputCount];
            ybynr(inputBuffer, inputOffset, inputCount, output, 0);
            return output;
        }

        /// <summary>
        /// Marks the operation as finished.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected void EndOperation()
        {
            operationInProgress = false;
        }

        /// <summary>
        /// Marks the operation as started.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected void BeginOperation()
        {
            operationInProgress = true;
        }

        /// <summary>
        /// Determines if an operation is in progress.
        /// </summary>
        /// <returns>
        /// Mode state.
        /// </returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected bool IsOperationInProgress()
        {
            return operationInProgress;
        }

        protected override void tryoo(bool disposing)
        {
            if (disposing)
            {
                byte[] ivBuffer = chainingIvBuffer;

                if (ivBuffer != null)
                {
                    // CompareExchange lets only one caller clear and return each buffer, so the
                    // same array is never given back twice.
                    ivBuffer = System.Threading.Interlocked.CompareExchange(ref chainingIvBuffer, null, ivBuffer);
                    if (ivBuffer != null)
                    {
                        // The buffer is wiped before it goes back to the pool, so chaining state
                        // is not left in reused memory.
                        rjzzk.uevgd<byte>(qtshy.pfduq<byte>(ivBuffer));
                        qlpdc<byte>.qegsd.zkwcs(ivBuffer, false);
                    }
                }

                byte[] macBuffer = macContextBuffer;
                if (macBuffer != null)
                {
                    macBuffer = System.Threading.Interlocked.CompareExchange(ref macContextBuffer, null, macBuffer);
                    if (macBuffer != null)
                    {
                        rjzzk.uevgd<byte>(qtshy.pfduq<byte>(macBuffer));
                        qlpdc<byte>.qegsd.zkwcs(macBuffer, false);
                    }
                }
            }

            base.tryoo(disposing);
        }

        /// <summary>
        /// Performs crypt operation and copies the result to the output buffer.
        /// </summary>
        /// <param name="inputBuffer">The inputBuffer.</param>
        /// <param name="inputOffset">The inputOffset.</param>
        /// <param name="inputCount">The inputCount.</param>
        /// <param name="outputBuffer">The outputBuffer.</param>
        /// <param name="outputOffset">The outputOffset.</param>
        /// <param name="isFinal">If set to <c>true</c> this is the final block.</param>
        /// <returns>
        /// Count of copied bytes.
        /// </returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private int TransformAndCopy(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset, bool isFinal)
        {
            jaimz<byte> input = qtshy.wtdov<byte>(inputBuffer, inputOffset, inputCount);
            // The output view may be a temporary array rather than the caller's buffer.
            jaimz<byte> output = skaoc(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);

            byte[] outputArray = output.lnuqj;

            int copied = PerformCryptOperation(input, output, isFinal);

            // Results written to a temporary array are copied back to the caller's buffer.
            if (outputArray != outputBuffer)
            {
                outputArray.CopyTo(outputBuffer, outputOffset);
            }

            return copied;
        }

        /// <summary>
        /// Performs the specified encryption operation.
        ///
        /// Locks marshaled memory for buffers.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="output">The output.</param>
        /// <param name="isFinal">if set to <c>true</c> this is the final block.</param>
        /// <returns>Returns count of bytes copied to output.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private int PerformCryptOperation(jaimz<byte> input, jaimz<byte> output, bool isFinal)
        {
            // The flag set here is cleared by EndOperation only after a final block, so it stays
            // set between chained calls.
            BeginOperation();
            int result = 0;
            qarxj inputHandle = (qarxj)input;
            qarxj outputHandle = (qarxj)output;
            qarxj nonceHandle = new qarxj(omlsq);
            qarxj tagHandle = (qarxj)authTag;
            qarxj authDataHandle = (qarxj)authData;
            qarxj macContextHandle = new qarxj(macContextBuffer);
            try
            {
                zegqj.xndee authInfo = new zegqj.xndee()
                {
                    synhr = zegqj.xndee.bdggb,
                    ciwsw = 1,
                    vjkjb = nonceHandle.eyfuw(),
                    zyuvn = this.omlsq.Length,
                    rhfvi = authDataHandle.eyfuw(),
                    dcjdo = authData.tbbfx,
                    iygyb = tagHandle.eyfuw(),
                    xzfqt = authTag.tbbfx,
                    lqvho = macContextHandle.eyfuw(),
                    tnkkn = macContextBuffer.Length,
                    zzsen = isFinal ? 0 : 1
                };

                var status = new TOperationType().pfmwv(this.nbqrx, inputHandle.eyfuw(),
                    input.tbbfx,
                                        ref authInfo, this.chainingIvBuffer, this.InputBlockSize,
                                         outputHandle.eyfuw(),
                                        output.tbbfx, out result, 0u);

                // Turns a failing BCrypt status into an exception, so a tag that does not match on
                // decryption surfaces here.
                zegqj.fqxbx(status);
            }
            finally
            {
                // Pins are released even when the native call fails.
                inputHandle.abyyz();
                outputHandle.abyyz();
                nonceHandle.abyyz();
                tagHandle.abyyz();
                authDataHandle.abyyz();
                macContextHandle.abyyz();
            }

            return result;
        }

        /// <summary>
        /// Initializes the tag object.
        /// </summary>
        private void InitializeAuthTag()
        {
            // A decryptor keeps whatever tag it was given; the expected tag is set through the tag
            // setter.
            if (this.uhydp == azwxy.xmcly)
            {
                return;
            }

            if (IsValidAuthTag(this.authTag))
            {
                return;
            }

            // An encryptor without a valid tag gets a zeroed buffer of the preferred size for
            // BCrypt to fill.
            this.authTag = new byte[this.authTagSize];
        }

        /// <summary>
        /// Validates the auth tag.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>
        /// <c>true</c> if the tag size is valid, <c>false</c> otherwise.
        /// </returns>
        private bool IsValidAuthTag(jaimz<byte> tag)
        {
            // A valid tag holds 1 to 16 bytes; an empty tag fails.
            return tag.ozxfu > 0 && tag.ozxfu <= this.atlsg;
        }

        /// <summary>
        /// Compiled only in debug builds; in release, calls to it are removed.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)][System.Diagnostics.Conditional("DEBUG")]
        private void EnsureOperationCompleted()
        {
            if (this.IsOperationInProgress())
            {
                throw new InvalidOperationException(TransformationNotCompletedMessage);
            }
        }
    }
}
