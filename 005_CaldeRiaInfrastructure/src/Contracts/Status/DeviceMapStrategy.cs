/*
 * Device ordering strategies numbered by position from None 0 to AnyPciBusOrder 5, for both
 * data-contract and protobuf serialization.
 */
using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Status
{
    [Serializable]
    [DataContract]
    [ProtoContract]
    public enum DeviceMapStrategy
    {
        [EnumMember]
        [ProtoEnum]
        None,

        [EnumMember]
        [ProtoEnum]
        AmdStandard,

        [EnumMember]
        [ProtoEnum]
        AmdPciBusOrder,

        [EnumMember]
        [ProtoEnum]
        AmdOpenClOrder,

        [EnumMember]
        [ProtoEnum]
        NvidiaPciBusOrder,

        [EnumMember]
        [ProtoEnum]
        AnyPciBusOrder,
        /// <summary>
        /// Aliases carry their target's value (OpenClOrder 3, AmdOrder 1, PciBusOrder 5) and have
        /// no EnumMember, so serialization writes the target's name.
        /// </summary>
        OpenClOrder = AmdOpenClOrder,
        AmdOrder = AmdStandard,
        PciBusOrder = AnyPciBusOrder
    }
}
