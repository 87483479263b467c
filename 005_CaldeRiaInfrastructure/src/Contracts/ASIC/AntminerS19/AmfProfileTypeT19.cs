/*
 * Defines the profile levels for AmfProfileTypeT19: Unknown at -1, Disabled at 0, then TH70
 * through TH120 as 1 to 8, each value rising with the number in its name.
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
    public enum AmfProfileTypeT19
    {
        [EnumMember]
        Unknown = -1,

        /// <summary>
        /// Disabled holds 0, so it is default(AmfProfileTypeT19) and the value of a field that is
        /// never set, not Unknown.
        /// </summary>
        [EnumMember]
        Disabled = 0,

        [EnumMember]
        TH70 = 1,

        [EnumMember]
        TH77 = 2,

        [EnumMember]
        TH85 = 3,

        [EnumMember]
        TH90 = 4,

        [EnumMember]
        TH98 = 5,

        [EnumMember]
        TH105 = 6,

        [EnumMember]
        TH112 = 7,

        [EnumMember]
        TH120 = 8,      
    }
}
