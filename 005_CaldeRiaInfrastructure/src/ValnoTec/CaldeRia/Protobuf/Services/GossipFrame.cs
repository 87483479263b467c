/*
 * Holds a byte segment with offset and chunk size, plus a UTC expiry one tick after construction.
 */
using System;

namespace ValnoTec.CaldeRia.Protobuf.Services
{
    internal sealed class GossipFrame
    {
        #region properties declaration
        public byte[] Segment;
        public int Offset;
        public int ChunkSize;
        public DateTime ValidTo = DateTime.UtcNow.AddTicks(1);
        #endregion
    }
}
