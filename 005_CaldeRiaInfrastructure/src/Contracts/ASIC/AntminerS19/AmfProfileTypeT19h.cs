/*
 * Enumerates twenty TH profile levels for AmfProfileTypeT19h after Unknown (-1) and Disabled (0).
 * They are numbered 1 to 20 in rising order of the number in their names and are marked for
 * protobuf-net and DataContract serialization.
 */
using System;
using System.Runtime.Serialization;
using ProtoBuf;
using GARVARO.Infrastructure.General;
using GARVARO.Infrastructure.Financial;
using CaldeRia.Infrastructure.Algo;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerS9;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    [DataContract]
    [Serializable]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public enum AmfProfileTypeT19h
    {
        [EnumMember]
        Unknown = -1,

        [EnumMember]
        Disabled = 0,

        [EnumMember]
        TH95 = 1,

        /// <summary>
        /// TH100 is 2 here but 1 in AmfProfileType. Casting through int between these enums keeps
        /// the number, not the name, so AmfProfileType.TH100 (1) becomes TH95 here.
        /// </summary>
        [EnumMember]
        TH100 = 2,

        [EnumMember]
        TH106 = 3,

        [EnumMember]
        TH111 = 4,

        [EnumMember]
        TH116 = 5,

        [EnumMember]
        TH121 = 6,

        [EnumMember]
        TH126 = 7,

        [EnumMember]
        TH131 = 8,

        [EnumMember]
        TH137 = 9,

        [EnumMember]
        TH142 = 10,

        [EnumMember]
        TH147 = 11,

        [EnumMember]
        TH152 = 12,

        [EnumMember]
        TH157 = 13,

        [EnumMember]
        TH163 = 14,

        [EnumMember]
        TH168 = 15,

        [EnumMember]
        TH173 = 16,

        [EnumMember]
        TH178 = 17,

        [EnumMember]
        TH183 = 18,

        [EnumMember]
        TH188 = 19,

        [EnumMember]
        TH194 = 20,
    }
}
