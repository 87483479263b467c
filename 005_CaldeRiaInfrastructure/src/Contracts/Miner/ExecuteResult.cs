/*
 * Success is 0, so a default or unset ExecuteResult reads as Success; the three failure kinds are
 * 1 to 3.
 */
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Miner
{
    [DataContract]
    [ProtoBuf.ProtoContract]
    public enum ExecuteResult
    {
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        Success = 0,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        GeneralFailure = 1,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        ConnectionFailed = 2,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        RemoteDisconnected = 3
    }
}
