/*
 * Version1 is 0, Version2 is 1 and Version3 is set explicitly to 3, leaving 2 unnamed.
 */
using System;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Entities
{
    [Serializable]
    [ProtoContract]
    public enum ProtocolVersion
    {
        [ProtoEnum]
        Version1,

        [ProtoEnum]
        Version2,

        [ProtoEnum]
        Version3 = 3,

        V2 = Version2,

        V3 = Version3,
        /// <summary>
        /// Base_ProxyOnly is 4; the transport-named aliases below reuse the values 0, 1 and 3.
        /// </summary>
        Base_ProxyOnly = 4,
        NetTcp = Version1,
        Binary = Version2,
        WebSocket = Version3
    }
}
