/*
 * Lists twenty-two profiles numbered 1 to 22, their suffixes rising from 80 to 188, plus the
 * Unknown and Disabled markers, as an enum carried by DataContract and protobuf-net serializers.
 */
using System;
using ProtoBuf;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    [Serializable]
    public enum AmfProfileTypeS19kp
    {
        /// <summary>
        /// Enum.Parse maps a name to this enum's own number, so TH100 becomes 5 here but 9 in
        /// AmfProfileTypeS19jp.
        /// </summary>
        [EnumMember] Unknown = -1,
        [EnumMember] Disabled = 0,
        [EnumMember] TH80 = 1,
        [EnumMember] TH85 = 2,
        [EnumMember] TH90 = 3,
        [EnumMember] TH95 = 4,
        [EnumMember] TH100 = 5,
        [EnumMember] TH105 = 6,
        [EnumMember] TH111 = 7,
        [EnumMember] TH116 = 8,
        [EnumMember] TH121 = 9,
        [EnumMember] TH126 = 10,
        [EnumMember] TH131 = 11,
        [EnumMember] TH136 = 12,
        [EnumMember] TH142 = 13,
        [EnumMember] TH147 = 14,
        [EnumMember] TH152 = 15,
        [EnumMember] TH157 = 16,
        [EnumMember] TH162 = 17,
        [EnumMember] TH167 = 18,
        [EnumMember] TH173 = 19,
        [EnumMember] TH178 = 20,
        [EnumMember] TH183 = 21,
        [EnumMember] TH188 = 22,
    }
}
