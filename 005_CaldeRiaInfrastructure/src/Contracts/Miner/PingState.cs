/*
 * Three values: None (0, alias NotPingable), PingDown (1, aliases Down and NonResponsive) and
 * PingUp (2, aliases Up and Responsive).
 */
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Miner
{
    [DataContract]
    [ProtoBuf.ProtoContract]
    public enum PingState
    {
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        None = 0,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        PingDown = 1,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        PingUp = 2,
        Down = PingDown,
        Up = PingUp,
        Responsive = PingUp,
        NonResponsive = PingDown,
        NotPingable = None
    }
}
