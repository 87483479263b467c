/*
 * Enumerates the AmfProfileTypeT9p profile levels: Unknown at -1, Disabled at 0, and sixteen TH
 * levels from TH83 to TH152 numbered 1 to 16, each value rising with the number in its name.
 */
using System;
using System.Runtime.Serialization;
using ProtoBuf;
using GARVARO.Infrastructure.General;
using GARVARO.Infrastructure.Financial;
using CaldeRia.Infrastructure.Algo;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerS9;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerT9p
{
    [DataContract]
    [Serializable]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public enum AmfProfileTypeT9p
    {
        [EnumMember]
        Unknown = -1,

        /// <summary>
        /// Disabled holds 0, so it is default(AmfProfileTypeT9p) and a field that is never assigned
        /// reads as Disabled, not Unknown.
        /// </summary>
        [EnumMember]
        Disabled = 0,

        [EnumMember]
        TH83 = 1,

        [EnumMember]
        TH87 = 2,

        [EnumMember]
        TH92 = 3,

        [EnumMember]
        TH97 = 4,

        [EnumMember]
        TH101 = 5,

        [EnumMember]
        TH107 = 6,

        [EnumMember]
        TH110 = 7,

        [EnumMember]
        TH115 = 8,

        [EnumMember]
        TH120 = 9,

        [EnumMember]
        TH125 = 10,

        [EnumMember]
        TH130 = 11,

        [EnumMember]
        TH134 = 12,

        [EnumMember]
        TH138 = 13,

        [EnumMember]
        TH143 = 14,

        [EnumMember]
        TH147 = 15,

        [EnumMember]
        TH152 = 16,
    }
}
