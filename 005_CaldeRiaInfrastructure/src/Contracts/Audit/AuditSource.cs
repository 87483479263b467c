/*
 * Enumerates audit source values: Unknown at -1, System at 0, then implicit values from Rule at 1
 * to Service at 10, plus one alias. New members belong after Service.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Audit
{
    [ProtoContract]
    [DataContract]
    public enum AuditSource
    {
        [EnumMember]
        [ProtoEnum]
        Unknown = -1,

        [EnumMember]
        [ProtoEnum]
        System = 0,

        [EnumMember]
        [ProtoEnum]
        Rule,

        [EnumMember]
        [ProtoEnum]
        Application,

        [EnumMember]
        [ProtoEnum]
        Api,

        [EnumMember]
        [ProtoEnum]
        Web,

        [EnumMember]
        [ProtoEnum]
        CloudServices,
        [EnumMember]
        [ProtoEnum]
        Value,
        [EnumMember]
        [ProtoEnum]
        SetVersion,
        [EnumMember]
        [ProtoEnum]
        StartRun,
        [EnumMember]
        [ProtoEnum]
        EndRun,
        [EnumMember]
        [ProtoEnum]
        Service,
        /// <summary>
        /// Cloud equals CloudServices (5) and has no value of its own.
        /// </summary>
        Cloud = CloudServices
    }
}
