/*
 * Enumerates fourteen named profiles, numbered 1 to 14 in the order of their numeric suffix, plus
 * the Unknown and Disabled markers, all marked for DataContract, protobuf-net and binary
 * serialization.
 */
using System;
using ProtoBuf;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    [Serializable]
    public enum AmfProfileTypeS19ap
    {
        /// <summary>
        /// A member name shared with another enum here holds a different number in each: TH110 is 3
        /// here but 10 in AmfProfileTypeS19a.
        /// </summary>
        [EnumMember] Unknown = -1,
        [EnumMember] Disabled = 0,
        [EnumMember] TH100 = 1,
        [EnumMember] TH105 = 2,
        [EnumMember] TH110 = 3,
        [EnumMember] TH115 = 4,
        [EnumMember] TH120 = 5,
        [EnumMember] TH125 = 6,
        [EnumMember] TH130 = 7,
        [EnumMember] TH134 = 8,
        [EnumMember] TH138 = 9,
        [EnumMember] TH143 = 10,
        [EnumMember] TH148 = 11,
        [EnumMember] TH153 = 12,
        [EnumMember] TH158 = 13,
        [EnumMember] TH162 = 14,
    }
}
