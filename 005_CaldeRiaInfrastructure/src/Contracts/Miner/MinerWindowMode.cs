/*
 * Window modes numbered 0 to 4, with ConsoleFormat as the default. Each member has EnumMember and
 * ProtoEnum, so both its name and its number are stored forms.
 */
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Miner
{
    [DataContract]
    [ProtoBuf.ProtoContract]
    public enum MinerWindowMode
    {
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        ConsoleFormat = 0,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        ConsolePlainText = 1,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        NoWindow = 2,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        EmptyWindowRedirect = 3,
        [EnumMember]
        [ProtoBuf.ProtoEnum]
        NoWindowRedirect = 4,
    }
}
