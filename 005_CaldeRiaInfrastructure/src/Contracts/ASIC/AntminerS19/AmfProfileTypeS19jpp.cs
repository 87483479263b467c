/*
 * Defines eighteen named profiles, from TH80 at 1 up to TH159 at 18 in rising suffix order, with
 * Unknown at -1 and Disabled at 0, for DataContract and protobuf-net contracts.
 */
using System;
using ProtoBuf;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    [Serializable]
    public enum AmfProfileTypeS19jpp
    {
        [EnumMember] Unknown = -1,
        [EnumMember] Disabled = 0,
        /// <summary>
        /// A member's position in this list equals its stored number, so TH94 serializes as 5
        /// through protobuf-net and as its name through DataContractSerializer.
        /// </summary>
        [EnumMember] TH80 = 1,
        [EnumMember] TH85 = 2,
        [EnumMember] TH87 = 3,
        [EnumMember] TH89 = 4,
        [EnumMember] TH94 = 5,
        [EnumMember] TH103 = 6,
        [EnumMember] TH108 = 7,
        [EnumMember] TH112 = 8,
        [EnumMember] TH116 = 9,
        [EnumMember] TH122 = 10,
        [EnumMember] TH126 = 11,
        [EnumMember] TH131 = 12,
        [EnumMember] TH135 = 13,
        [EnumMember] TH140 = 14,
        [EnumMember] TH145 = 15,
        [EnumMember] TH149 = 16,
        [EnumMember] TH154 = 17,
        [EnumMember] TH159 = 18,
    }
}
