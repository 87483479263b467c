/*
 * Defines AmfProfileType, in the namespace that the other profile enums import. Unknown is -1,
 * Disabled is 0, and nineteen TH levels follow as 1 to 19, in rising order of the number in their
 * names.
 */
using System;
using System.Runtime.Serialization;
using ProtoBuf;
using GARVARO.Infrastructure.General;
using GARVARO.Infrastructure.Financial;
using CaldeRia.Infrastructure.Algo;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS9
{
    [DataContract]
    [Serializable]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public enum AmfProfileType
    {
        [EnumMember]
        Unknown =-1,

        [EnumMember]
        Disabled = 0,

        [EnumMember]
        TH100 = 1,

        [EnumMember]
        TH105 = 2,

        [EnumMember]
        TH118 = 3,

        [EnumMember]
        TH129 = 4,

        [EnumMember]
        TH135 = 5,

        [EnumMember]
        TH140 = 6,

        [EnumMember]
        TH145 = 7,

        /// <summary>
        /// The numbers in the names step by 5, 13, 11, 6, 5, 5, 2 and 3 up to TH150, then by 5 up
        /// to TH200. Because of this, a member's value cannot be turned into its named number by
        /// arithmetic.
        /// </summary>
        [EnumMember]
        TH147 = 8,
        
        [EnumMember]
        TH150 = 9,

        [EnumMember]
        TH155 = 10,

        [EnumMember]
        TH160 = 11,

        [EnumMember]
        TH165 = 12,

        [EnumMember]
        TH170 = 13,

        [EnumMember]
        TH175 = 14,

        [EnumMember]
        TH180 = 15,

        [EnumMember]
        TH185 = 16,

        [EnumMember]
        TH190 = 17,

        [EnumMember]
        TH195 = 18,

        [EnumMember]
        TH200 = 19,
    }
}
