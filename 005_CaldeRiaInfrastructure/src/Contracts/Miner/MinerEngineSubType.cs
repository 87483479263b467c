/*
 * Sub-types numbered 0 to 15, with Disabled as 0, so an unset field means Disabled. Every member
 * has both EnumMember and ProtoEnum. Protobuf stores the number and the data contract stores the
 * member name, so existing names and numbers must not change, and new members go after 15.
 */
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Miner
{
    [DataContract]
    [ProtoBuf.ProtoContract]
    public enum MinerEngineSubType
    {
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        Disabled = 0,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        EthDec = 1,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        EthSia = 2,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        EthLbry = 3,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        EthPascal = 4,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        EthBlake2s = 5,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        EthSha3 = 6,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        EthTensority = 7,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        EthEaglesong = 8,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        EthHandshake = 9,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        EthOctopus = 10,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        EthAutolykos2 = 11,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        EthKawpow = 12,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        EthBlake3 = 13,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        EthFiroPow = 14,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        EthDarkCoin = 15
    }
}
