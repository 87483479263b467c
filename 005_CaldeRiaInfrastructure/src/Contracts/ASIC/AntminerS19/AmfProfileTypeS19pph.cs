/*
 * Defines seventeen profiles numbered 1 to 17, with suffixes rising from 126 to 213, plus Unknown
 * and Disabled markers, serializable through DataContract, protobuf-net and binary formatting.
 */
using System;
using ProtoBuf;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    [Serializable]
    public enum AmfProfileTypeS19pph
    {
        /// <summary>
        /// ToString on an undefined value such as 18 returns the digits rather than a name.
        /// </summary>
        [EnumMember] Unknown = -1,
        [EnumMember] Disabled = 0,
        [EnumMember] TH126 = 1,
        [EnumMember] TH132 = 2,
        [EnumMember] TH137 = 3,
        [EnumMember] TH143 = 4,
        [EnumMember] TH147 = 5,
        [EnumMember] TH153 = 6,
        [EnumMember] TH158 = 7,
        [EnumMember] TH164 = 8,
        [EnumMember] TH170 = 9,
        [EnumMember] TH175 = 10,
        [EnumMember] TH181 = 11,
        [EnumMember] TH186 = 12,
        [EnumMember] TH192 = 13,
        [EnumMember] TH197 = 14,
        [EnumMember] TH203 = 15,
        [EnumMember] TH208 = 16,
        [EnumMember] TH213 = 17,
    }
}
