/*
 * Classifies audit entries by area. Unknown is -1 and System is 0, values 1 to 7 are explicit up
 * to Balance, the members after it take implicit values, and one alias closes the list.
 * default(AuditCategory) is System, not Unknown.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Audit
{
    [ProtoContract]
    [DataContract]
    public enum AuditCategory
    {
        [EnumMember]
        [ProtoEnum]
        Unknown = -1,

        [EnumMember]
        [ProtoEnum]
        System = 0,

        [EnumMember]
        [ProtoEnum]
        Miner = 1,

        [EnumMember]
        [ProtoEnum]
        Pool = 2,

        [EnumMember]
        [ProtoEnum]
        Device = 3,

        [EnumMember]
        [ProtoEnum]
        Tags = 4,

        [EnumMember]
        [ProtoEnum]
        Host = 5,

        [EnumMember]
        [ProtoEnum]
        Clocking = 6,

        [EnumMember]
        [ProtoEnum]
        Balance = 7,
        /// <summary>
        /// Settings follows Balance = 7 with no value of its own, so it is 8, and the following
        /// members run up to CloudInfo at 14.
        /// </summary>
        [EnumMember]
        [ProtoEnum]
        Settings,
        [EnumMember]
        [ProtoEnum]
        License,
        [EnumMember]
        [ProtoEnum]
        Tower,
        [EnumMember]
        [ProtoEnum]
        Assistant,
        [EnumMember]
        [ProtoEnum]
        AutoTuner,
        [EnumMember]
        [ProtoEnum]
        Machine,
        [EnumMember]
        [ProtoEnum]
        CloudInfo,
        /// <summary>
        /// Pools is a second name for Pool (2), not a new category, so it compares equal to Pool.
        /// </summary>
        Pools = Pool
    }
}
