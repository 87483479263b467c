/*
 * Two profile engines, Sgminer as 0 and Claymore as 1, marked for protobuf-net and DataContract;
 * protobuf-net writes them as integers, so reordering them changes stored data.
 */
namespace CaldeRia.Infrastructure.Contracts.Devices
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Runtime.Serialization;
    using global::System.Text;
    using global::System.Threading.Tasks;
    using ProtoBuf;

    [ProtoContract, DataContract]
    public enum ProfileEngine
    {
        [ProtoEnum, EnumMember]
        Sgminer,
        [ProtoEnum, EnumMember]
        Claymore
    }
}
