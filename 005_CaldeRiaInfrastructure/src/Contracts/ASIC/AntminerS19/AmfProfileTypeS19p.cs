/*
 * Enumerates twenty-five named profiles, TH57 at 1 through TH184 at 25 in rising suffix order,
 * bracketed by Unknown at -1 and Disabled at 0, for DataContract and protobuf-net serialization.
 */
using System;
using ProtoBuf;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    /// <summary>
    /// The attributes let both DataContractSerializer and protobuf-net carry this type. The first
    /// writes member names and the second writes the integers, so both names and numbers must stay
    /// fixed once data exists.
    /// </summary>
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    [Serializable]
    public enum AmfProfileTypeS19p
    {
        [EnumMember] Unknown = -1,
        [EnumMember] Disabled = 0,
        [EnumMember] TH57 = 1,
        [EnumMember] TH62 = 2,
        [EnumMember] TH67 = 3,
        [EnumMember] TH73 = 4,
        [EnumMember] TH78 = 5,
        [EnumMember] TH83 = 6,
        [EnumMember] TH89 = 7,
        [EnumMember] TH94 = 8,
        [EnumMember] TH99 = 9,
        [EnumMember] TH105 = 10,
        [EnumMember] TH110 = 11,
        [EnumMember] TH115 = 12,
        [EnumMember] TH121 = 13,
        [EnumMember] TH126 = 14,
        [EnumMember] TH131 = 15,
        [EnumMember] TH136 = 16,
        [EnumMember] TH142 = 17,
        [EnumMember] TH147 = 18,
        [EnumMember] TH152 = 19,
        [EnumMember] TH158 = 20,
        [EnumMember] TH163 = 21,
        [EnumMember] TH168 = 22,
        [EnumMember] TH174 = 23,
        [EnumMember] TH179 = 24,
        [EnumMember] TH184 = 25,
    }
}
