/*
 * Defines twenty TH profile levels for AmfProfileTypeS21h after Unknown (-1) and Disabled (0),
 * numbered 1 to 20. The names climb from TH148 to TH383 as the values rise, in steps of 12 or 13.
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
    public enum AmfProfileTypeS21h
    {
        [EnumMember]
        Unknown = -1,

        /// <summary>
        /// Disabled holds 0, so default(AmfProfileTypeS21h) is Disabled rather than Unknown.
        /// </summary>
        [EnumMember]
        Disabled = 0,

        [EnumMember]
        TH148 = 1,

        [EnumMember]
        TH160 = 2,

        [EnumMember]
        TH173 = 3,

        [EnumMember]
        TH185 = 4,

        [EnumMember]
        TH197 = 5,

        [EnumMember]
        TH210 = 6,

        [EnumMember]
        TH222 = 7,

        [EnumMember]
        TH235 = 8,

        [EnumMember]
        TH247 = 9,

        [EnumMember]
        TH259 = 10,

        [EnumMember]
        TH272 = 11,

        [EnumMember]
        TH284 = 12,

        [EnumMember]
        TH297 = 13,

        [EnumMember]
        TH309 = 14,

        [EnumMember]
        TH321 = 15,

        [EnumMember]
        TH334 = 16,

        [EnumMember]
        TH346 = 17,

        [EnumMember]
        TH359 = 18,

        [EnumMember]
        TH371 = 19,

        /// <summary>
        /// TH383 at 20 is the top value. A new level needs value 21 or higher so that stored values
        /// keep their meaning.
        /// </summary>
        [EnumMember]
        TH383 = 20,
    }
}
