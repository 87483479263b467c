/*
 * Lists fifteen profiles, TH97 at 1 through TH200 at 15 in rising suffix order, plus Unknown at -1
 * and Disabled at 0, as a contract enum for DataContract and protobuf-net.
 */
using System;
using ProtoBuf;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    [Serializable]
    public enum AmfProfileTypeS19xp
    {
        [EnumMember] Unknown = -1,
        [EnumMember] Disabled = 0,
        [EnumMember] TH97 = 1,
        [EnumMember] TH104 = 2,
        [EnumMember] TH111 = 3,
        [EnumMember] TH119 = 4,
        [EnumMember] TH127 = 5,
        [EnumMember] TH134 = 6,
        [EnumMember] TH142 = 7,
        [EnumMember] TH149 = 8,
        [EnumMember] TH156 = 9,
        [EnumMember] TH164 = 10,
        [EnumMember] TH171 = 11,
        [EnumMember] TH177 = 12,
        [EnumMember] TH185 = 13,
        [EnumMember] TH192 = 14,
        /// <summary>
        /// Comparing members with &lt; or &gt; follows their numbers, so here it also follows
        /// suffix order: for example, TH142 (7) &lt; TH177 (12).
        /// </summary>
        [EnumMember] TH200 = 15,
    }
}
