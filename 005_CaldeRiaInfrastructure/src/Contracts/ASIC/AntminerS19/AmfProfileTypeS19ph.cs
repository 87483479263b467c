/*
 * Lists twenty-three profiles, TH132 at 1 up to TH250 at 23 with suffixes rising at every step,
 * together with Unknown at -1 and Disabled at 0, as a DataContract and protobuf-net enum.
 */
using System;
using ProtoBuf;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    [Serializable]
    public enum AmfProfileTypeS19ph
    {
        [EnumMember] Unknown = -1,
        [EnumMember] Disabled = 0,
        /// <summary>
        /// A new profile appended as 24 leaves existing numbers intact. Reusing a number would make
        /// previously stored protobuf-net data decode to a different profile.
        /// </summary>
        [EnumMember] TH132 = 1,
        [EnumMember] TH136 = 2,
        [EnumMember] TH143 = 3,
        [EnumMember] TH149 = 4,
        [EnumMember] TH154 = 5,
        [EnumMember] TH160 = 6,
        [EnumMember] TH166 = 7,
        [EnumMember] TH171 = 8,
        [EnumMember] TH177 = 9,
        [EnumMember] TH183 = 10,
        [EnumMember] TH188 = 11,
        [EnumMember] TH193 = 12,
        [EnumMember] TH199 = 13,
        [EnumMember] TH205 = 14,
        [EnumMember] TH210 = 15,
        [EnumMember] TH215 = 16,
        [EnumMember] TH220 = 17,
        [EnumMember] TH225 = 18,
        [EnumMember] TH230 = 19,
        [EnumMember] TH235 = 20,
        [EnumMember] TH240 = 21,
        [EnumMember] TH245 = 22,
        [EnumMember] TH250 = 23,
    }
}
