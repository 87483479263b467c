/*
 * Pool commands as Flags int bits 0 to 10, so one value can carry several; for example, AddPool |
 * Save is 1 | 1024 = 1025. None (0) means no command. Every member has EnumMember, so each single
 * bit has a data-contract name.
 */
using System;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Commands
{
    [DataContract]
    [ProtoBuf.ProtoContract(ImplicitFields = ProtoBuf.ImplicitFields.AllFields)]
    [Flags]
    public enum PoolCommandType
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        AddPool = 1 << 0,
        [EnumMember]
        AddPoolGroup = 1 << 1,
        [EnumMember]
        RemovePool = 1 << 2,
        [EnumMember]
        EnablePool = 1 << 3,
        [EnumMember]
        DisablePool = 1 << 4,
        [EnumMember]
        PoolPriority = 1 << 5,
        [EnumMember]
        PoolQuota = 1 << 6,
        [EnumMember]
        PrioritizePool = 1 << 7,
        [EnumMember]
        SwitchToSingle = 1 << 8,
        [EnumMember]
        SwitchToGroup = 1 << 9,
        [EnumMember]
        Save = 1 << 10
    }
}
