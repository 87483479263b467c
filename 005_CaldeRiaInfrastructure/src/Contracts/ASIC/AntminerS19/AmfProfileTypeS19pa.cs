/*
 * Defines seven named profiles, TH110 at 1 through TH161 at 7, besides Unknown and Disabled, as a
 * serializable contract enum.
 */
using System;
using ProtoBuf;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    [Serializable]
    public enum AmfProfileTypeS19pa
    {
        [EnumMember] Unknown = -1,
        [EnumMember] Disabled = 0,
        [EnumMember] TH110 = 1,
        [EnumMember] TH121 = 2,
        [EnumMember] TH132 = 3,
        [EnumMember] TH141 = 4,
        [EnumMember] TH145 = 5,
        [EnumMember] TH153 = 6,
        [EnumMember] TH161 = 7,
    }
}
