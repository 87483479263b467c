/*
 * Enumerates nine profiles, TH82 at 1 through TH114 at 9, plus Unknown and Disabled, serializable
 * by DataContract, protobuf-net and the runtime's binary formatter.
 */
using System;
using ProtoBuf;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    [Serializable]
    public enum AmfProfileTypeS19j
    {
        [EnumMember] Unknown = -1,
        /// <summary>
        /// Disabled is 0, so it is the default value of any uninitialized field of this type.
        /// </summary>
        [EnumMember] Disabled = 0,
        [EnumMember] TH82 = 1,
        [EnumMember] TH86 = 2,
        [EnumMember] TH90 = 3,
        [EnumMember] TH94 = 4,
        [EnumMember] TH98 = 5,
        [EnumMember] TH103 = 6,
        [EnumMember] TH107 = 7,
        [EnumMember] TH111 = 8,
        [EnumMember] TH114 = 9,
    }
}
