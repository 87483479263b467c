/*
 * Lists the profile levels for AmfProfileTypeT17: Unknown at -1, Disabled at 0, and ten TH levels
 * numbered 1 to 10.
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
    public enum AmfProfileTypeT17
    {

        [EnumMember]
        Unknown = -1,

        [EnumMember]
        Disabled = 0,

        [EnumMember]
        TH360 = 1,

        [EnumMember]
        TH380 = 2,

        [EnumMember]
        TH420 = 3,

        [EnumMember]
        TH450 = 4,

        [EnumMember]
        TH480 = 5,

        [EnumMember]
        TH510 = 6,

        [EnumMember]
        TH520 = 7,

        [EnumMember]
        TH540 = 8,

        /// <summary>
        /// TH400 (9) and TH500 (10) follow TH540 (8), so sorting by value does not sort by the
        /// number in the name. By name, TH400 falls between TH380 (2) and TH420 (3).
        /// </summary>
        [EnumMember]
        TH400 = 9,
      
        [EnumMember]
        TH500 = 10,
    }
}
