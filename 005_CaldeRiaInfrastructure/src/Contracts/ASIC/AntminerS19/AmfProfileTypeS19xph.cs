/*
 * Lists the profile levels for AmfProfileTypeS19xph as an enum marked for protobuf-net and
 * DataContract serialization. Unknown is -1, Disabled is 0, and the TH levels are 1 to 11, with
 * each value rising along with the number in its name.
 */
using System;
using System.Runtime.Serialization;
using ProtoBuf;
using GARVARO.Infrastructure.General;
using GARVARO.Infrastructure.Financial;
using CaldeRia.Infrastructure.Algo;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerS9;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    /// <summary>
    /// Protobuf-net writes these members by integer value and DataContractSerializer writes them by
    /// name, so changing either a value or a name breaks data that was already stored.
    /// </summary>
    [DataContract]
    [Serializable]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public enum AmfProfileTypeS19xph
    {
        [EnumMember]
        Unknown = -1,

        [EnumMember]
        Disabled = 0,

        [EnumMember]
        TH200 = 1,

        [EnumMember]
        TH208 = 2,

        [EnumMember]
        TH216 = 3,

        [EnumMember]
        TH225 = 4,

        [EnumMember]
        TH233 = 5,

        [EnumMember]
        TH241 = 6,

        [EnumMember]
        TH249 = 7,

        [EnumMember]
        TH256 = 8,

        [EnumMember]
        TH266 = 9,

        [EnumMember]
        TH278 = 10,

        [EnumMember]
        TH282 = 11,      
    }
}
