/*
 * Lists the profile levels for AmfProfileTypeS21: Unknown at -1, Disabled at 0, and TH113 to TH243
 * as 1 to 22, each value rising with the number in its name.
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
    public enum AmfProfileTypeS21
    {
        [EnumMember]
        Unknown = -1,

        [EnumMember]
        Disabled = 0,

        /// <summary>
        /// Values 1 to 22 carry the same names in AmfProfileTypeT21, so within that range an int
        /// cast from one enum lands on the same-named member of the other. AmfProfileTypeT21 also
        /// has 23 to 28, which go beyond this range.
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
        /// TH243 at 22 is the highest defined value. Casting 23 or more to this enum still
        /// compiles, but it yields an unnamed value that Enum.IsDefined rejects.
        /// </summary>
        [EnumMember]
        TH243 = 22,
    }
}
