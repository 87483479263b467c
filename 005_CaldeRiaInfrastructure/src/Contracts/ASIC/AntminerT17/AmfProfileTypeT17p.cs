/*
 * Defines AmfProfileTypeT17p with Unknown at -1, Disabled at 0, and fourteen TH levels numbered 1
 * to 14.
 */
using System;
using System.Runtime.Serialization;
using ProtoBuf;
using GARVARO.Infrastructure.General;
using GARVARO.Infrastructure.Financial;
using CaldeRia.Infrastructure.Algo;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerS9;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerT17
{
    [DataContract]
    [Serializable]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public enum AmfProfileTypeT17p
    {

        [EnumMember]
        Unknown = -1,

        [EnumMember]
        Disabled = 0,

        [EnumMember]
        TH350 = 1,

        [EnumMember]
        TH440 = 2,

        [EnumMember]
        TH530 = 3,

        [EnumMember]
        TH570 = 4,

        [EnumMember]
        TH610 = 5,

        [EnumMember]
        TH660 = 6,

        [EnumMember]
        TH700 = 7,

        [EnumMember]
        TH730 = 8,

        [EnumMember]
        TH750 = 9,

        /// <summary>
        /// Values 10 to 14 (TH400, TH480, TH550, TH630, TH680) fall by name between the levels of
        /// values 1 to 9 rather than after TH750. Order by value therefore differs from order by
        /// the named number, and a new level still needs value 15 or higher.
        /// </summary>
        [EnumMember]
        TH400 = 10,

        [EnumMember]
        TH480 = 11,

        [EnumMember]
        TH550 = 12,

        [EnumMember]
        TH630 = 13,

        [EnumMember]
        TH680 = 14,
    }
}
