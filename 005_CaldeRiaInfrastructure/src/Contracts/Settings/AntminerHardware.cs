/*
 * ASIC hardware choices for data-contract and protobuf serialization, numbered in declaration
 * order from Auto 0 to Custom 10, so Auto is what an unset field reads as.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Settings
{
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public enum AntminerHardware
    {
        [EnumMember]
        Auto,

        [EnumMember]
        S7,

        [EnumMember]
        S9,

        [EnumMember]
        S1,

        [EnumMember]
        S15,

        [EnumMember]
        R1LTC,

        [EnumMember]
        Dragonmint,

        [EnumMember]
        Innosilicon,

        [EnumMember]
        InnoA9,

        [EnumMember]
        AmfS9,

        [EnumMember]
        Custom,

        /// <summary>
        /// Alias of AmfS9 with value 9; it has no EnumMember, so AmfS9 is the contract name written
        /// for that value.
        /// </summary>
        AsicAmf = AmfS9,
    }
}
