/*
 * Defines ten named profiles numbered 1 to 10, TH82 through TH115, alongside Unknown at -1 and
 * Disabled at 0, for transport by DataContract or protobuf-net serialization.
 */
using System;
using ProtoBuf;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    [Serializable]
    public enum AmfProfileTypeS19i
    {
        [EnumMember] Unknown = -1,
        [EnumMember] Disabled = 0,
        [EnumMember] TH82 = 1,
        [EnumMember] TH85 = 2,
        [EnumMember] TH89 = 3,
        [EnumMember] TH92 = 4,
        [EnumMember] TH96 = 5,
        [EnumMember] TH99 = 6,
        [EnumMember] TH104 = 7,
        [EnumMember] TH107 = 8,
        [EnumMember] TH112 = 9,
        [EnumMember] TH115 = 10,
    }
}
