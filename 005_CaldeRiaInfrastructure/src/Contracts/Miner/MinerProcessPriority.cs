/*
 * Values are sparse (0x20 to 0x8000), and their numeric order does not match the member order, so
 * compare members rather than numbers. default(MinerProcessPriority) is 0, which names no member,
 * so Normal must be set explicitly.
 */
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Miner
{
    [DataContract]
    [ProtoBuf.ProtoContract]
    public enum MinerProcessPriority
    {
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        Normal = 0x20,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        Idle = 0x40,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        High = 0x80,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        BelowNormal = 0x4000,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        AboveNormal = 0x8000,
    }
}
