/*
 * Enumerates nineteen profiles numbered 1 to 19, with Unknown at -1 and Disabled at 0, as a
 * contract type for DataContract and protobuf-net serialization.
 */
using System;
using ProtoBuf;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    [Serializable]
    public enum AmfProfileTypeS19jplus
    {
        /// <summary>
        /// Casting any int outside -1 to 19 to this type succeeds without error and yields an
        /// unnamed value for which Enum.IsDefined returns false.
        /// </summary>
        [EnumMember] Unknown = -1,
        [EnumMember] Disabled = 0,
        [EnumMember] TH74 = 1,
        [EnumMember] TH78 = 2,
        [EnumMember] TH82 = 3,
        [EnumMember] TH86 = 4,
        [EnumMember] TH90 = 5,
        [EnumMember] TH94 = 6,
        [EnumMember] TH99 = 7,
        [EnumMember] TH103 = 8,
        [EnumMember] TH107 = 9,
        [EnumMember] TH111 = 10,
        [EnumMember] TH115 = 11,
        [EnumMember] TH119 = 12,
        [EnumMember] TH154 = 13,
        [EnumMember] TH158 = 14,
        [EnumMember] TH132 = 15,
        [EnumMember] TH136 = 16,
        [EnumMember] TH140 = 17,
        [EnumMember] TH144 = 18,
        [EnumMember] TH148 = 19,
    }
}
