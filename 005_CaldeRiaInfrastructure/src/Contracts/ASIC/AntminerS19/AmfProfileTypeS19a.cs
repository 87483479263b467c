/*
 * Lists the selectable profiles for one device variant as an int-backed enum that both
 * DataContract serializers and protobuf-net can carry. Unknown and Disabled come before ten named
 * profiles numbered 1 to 10.
 */
using System;
using ProtoBuf;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    [Serializable]
    public enum AmfProfileTypeS19a
    {
        [EnumMember] Unknown = -1,
        [EnumMember] Disabled = 0,
        [EnumMember] TH80 = 1,
        [EnumMember] TH83 = 2,
        [EnumMember] TH86 = 3,
        [EnumMember] TH90 = 4,
        [EnumMember] TH93 = 5,
        [EnumMember] TH96 = 6,
        [EnumMember] TH100 = 7,
        [EnumMember] TH103 = 8,
        [EnumMember] TH106 = 9,
        [EnumMember] TH110 = 10,
    }
}
