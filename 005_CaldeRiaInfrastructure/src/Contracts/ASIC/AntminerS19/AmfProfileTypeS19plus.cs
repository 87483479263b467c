/*
 * Enumerates seven named profiles, TH78 at 1 through TH110 at 7, with Unknown at -1 and Disabled
 * at 0, for DataContract and protobuf-net contracts.
 */
using System;
using ProtoBuf;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    [Serializable]
    public enum AmfProfileTypeS19plus
    {
        [EnumMember] Unknown = -1,
        [EnumMember] Disabled = 0,
        [EnumMember] TH78 = 1,
        [EnumMember] TH85 = 2,
        [EnumMember] TH91 = 3,
        [EnumMember] TH95 = 4,
        [EnumMember] TH99 = 5,
        [EnumMember] TH105 = 6,
        [EnumMember] TH110 = 7,
    }
}
