/*
 * Defines twelve named profiles numbered 1 to 12, plus Unknown at -1 and Disabled at 0,
 * serializable by DataContract, protobuf-net and binary formatting.
 */
using System;
using ProtoBuf;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    [Serializable]
    public enum AmfProfileTypeS19jpa
    {
        [EnumMember] Unknown = -1,
        [EnumMember] Disabled = 0,
        /// <summary>
        /// Each member carries an explicit number, so reordering these lines changes no stored
        /// value; only editing a number does.
        /// </summary>
        [EnumMember] TH760 = 1,
        [EnumMember] TH800 = 2,
        [EnumMember] TH960 = 3,
        [EnumMember] TH100 = 4,
        [EnumMember] TH104 = 5,
        [EnumMember] TH110 = 6,
        [EnumMember] TH115 = 7,
        [EnumMember] TH120 = 8,
        [EnumMember] TH125 = 9,
        [EnumMember] TH130 = 10,
        [EnumMember] TH135 = 11,
        [EnumMember] TH140 = 12,
    }
}
