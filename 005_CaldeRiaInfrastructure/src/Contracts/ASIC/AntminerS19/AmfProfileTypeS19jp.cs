/*
 * Lists twenty-four profiles numbered 1 to 24, with suffixes rising from 65 to 199, bracketed
 * below by Unknown at -1 and Disabled at 0, for DataContract and protobuf-net messages.
 */
using System;
using ProtoBuf;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    [Serializable]
    public enum AmfProfileTypeS19jp
    {
        /// <summary>
        /// Unknown is the only negative member. Like any negative int32, protobuf-net writes -1 as
        /// a ten-byte varint, unlike the single byte used for 0 through 24.
        /// </summary>
        [EnumMember] Unknown = -1,
        [EnumMember] Disabled = 0,
        [EnumMember] TH65 = 1,
        [EnumMember] TH70 = 2,
        [EnumMember] TH76 = 3,
        [EnumMember] TH80 = 4,
        [EnumMember] TH83 = 5,
        [EnumMember] TH87 = 6,
        [EnumMember] TH92 = 7,
        [EnumMember] TH96 = 8,
        [EnumMember] TH100 = 9,
        [EnumMember] TH104 = 10,
        [EnumMember] TH110 = 11,
        [EnumMember] TH115 = 12,
        [EnumMember] TH120 = 13,
        [EnumMember] TH125 = 14,
        [EnumMember] TH130 = 15,
        [EnumMember] TH135 = 16,
        [EnumMember] TH140 = 17,
        [EnumMember] TH141 = 18,
        [EnumMember] TH151 = 19,
        [EnumMember] TH160 = 20,
        [EnumMember] TH170 = 21,
        [EnumMember] TH180 = 22,
        [EnumMember] TH189 = 23,
        [EnumMember] TH199 = 24,
    }
}
