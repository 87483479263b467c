/*
 * Defines the profile choices for one variant: Unknown at -1, Disabled at 0, and twenty-five named
 * profiles from TH89 at 1 to TH218 at 25, with each step raising the numeric suffix.
 */
using System;
using ProtoBuf;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    /// <summary>
    /// DataContractSerializer writes each EnumMember by its name, while protobuf-net writes the
    /// integer. Renaming a member therefore breaks stored or sent DataContract payloads, and
    /// renumbering one breaks protobuf ones.
    /// </summary>
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    [Serializable]
    public enum AmfProfileTypeS19h
    {
        [EnumMember] Unknown = -1,
        [EnumMember] Disabled = 0,
        [EnumMember] TH89 = 1,
        [EnumMember] TH94 = 2,
        [EnumMember] TH99 = 3,
        [EnumMember] TH104 = 4,
        [EnumMember] TH110 = 5,
        [EnumMember] TH115 = 6,
        [EnumMember] TH120 = 7,
        [EnumMember] TH125 = 8,
        [EnumMember] TH131 = 9,
        [EnumMember] TH136 = 10,
        [EnumMember] TH142 = 11,
        [EnumMember] TH146 = 12,
        [EnumMember] TH152 = 13,
        [EnumMember] TH157 = 14,
        [EnumMember] TH162 = 15,
        [EnumMember] TH167 = 16,
        [EnumMember] TH172 = 17,
        [EnumMember] TH177 = 18,
        [EnumMember] TH183 = 19,
        [EnumMember] TH187 = 20,
        [EnumMember] TH192 = 21,
        [EnumMember] TH198 = 22,
        [EnumMember] TH206 = 23,
        [EnumMember] TH211 = 24,
        [EnumMember] TH218 = 25,
    }
}
