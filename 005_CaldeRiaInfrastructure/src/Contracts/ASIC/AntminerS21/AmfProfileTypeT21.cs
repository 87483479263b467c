/*
 * Lists the profile levels for AmfProfileTypeT21: Unknown at -1, Disabled at 0, and twenty-eight
 * TH levels numbered 1 to 28, each value rising with the number in its name.
 */
using System;
using System.Runtime.Serialization;
using ProtoBuf;
using GARVARO.Infrastructure.General;
using GARVARO.Infrastructure.Financial;
using CaldeRia.Infrastructure.Algo;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerS9;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS21
{
    [DataContract]
    [Serializable]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public enum AmfProfileTypeT21
    {
        [EnumMember]
        Unknown = -1,

        [EnumMember]
        Disabled = 0,

        /// <summary>
        /// Members 1 to 22 share both name and value with AmfProfileTypeS21; for example, TH113 is
        /// 1 and TH243 is 22 in both enums.
        /// </summary>
        [EnumMember]
        TH113 = 1,

        [EnumMember]
        TH119 = 2,

        [EnumMember]
        TH125 = 3,

        [EnumMember]
        TH131 = 4,

        [EnumMember]
        TH137 = 5,

        [EnumMember]
        TH144 = 6,

        [EnumMember]
        TH150 = 7,

        [EnumMember]
        TH156 = 8,

        [EnumMember]
        TH162 = 9,

        [EnumMember]
        TH169 = 10,

        [EnumMember]
        TH175 = 11,

        [EnumMember]
        TH181 = 12,

        [EnumMember]
        TH187 = 13,

        [EnumMember]
        TH193 = 14,

        [EnumMember]
        TH200 = 15,

        [EnumMember]
        TH206 = 16,

        [EnumMember]
        TH212 = 17,

        [EnumMember]
        TH218 = 18,

        [EnumMember]
        TH224 = 19,

        [EnumMember]
        TH231 = 20,

        [EnumMember]
        TH237 = 21,

        /// <summary>
        /// The declaration is split over two lines but still gives TH243 the value 22, which
        /// matches AmfProfileTypeS21.
        /// </summary>
        [EnumMember]
        TH243 
        = 22,

        /// <summary>
        /// Values 23 (TH249) to 28 (TH280) have no counterpart in AmfProfileTypeS21. Casting 25,
        /// which is TH262 here, to that enum gives an undefined value.
        /// </summary>
        [EnumMember]
        TH249 = 23,

        [EnumMember]
        TH255 = 24,

        [EnumMember]
        TH262 = 25,

        [EnumMember]
        TH268 = 26,

        [EnumMember]
        TH274 = 27,

        [EnumMember]
        TH280 = 28,
    }
}
