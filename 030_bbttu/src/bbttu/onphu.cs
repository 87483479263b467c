/*
 * Builds a ualbq from a key with ualbq.ggjmt.ryxyl. faxzx passes a 16-byte slice at offset to
 * gsxfy and reports 16.
 */
using System;
using System.Runtime.CompilerServices;

namespace bbttu
{
    internal class onphu : ualbq, pkzre, bzzgy, IDisposable
    {
        public onphu(byte[] key)
            : base(key, ualbq.ggjmt.ryxyl)
        {
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public int faxzx(byte[] buffer, int offset)
        {
            this.gsxfy(qtshy.srmpd<byte>(buffer, offset, 16));
            return 16;
        }
    }
}
