/*
 * Discovery group modes Default 0, Specify 1 and AutoAdd 2, marked for binary and protobuf
 * serialization.
 */
using System;

using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Settings
{
    [Serializable]
    [ProtoContract]
    public enum DiscoveryMinerGroupType
    {
        [ProtoEnum]
        Default,

        [ProtoEnum]
        Specify,

        [ProtoEnum]
        AutoAdd,
    }
}
