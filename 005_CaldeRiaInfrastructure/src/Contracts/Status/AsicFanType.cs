/*
 * Fan placement values None 0, Back 1 and Front 2 for binary, data-contract and protobuf
 * serializers; an unset field reads as None.
 */
using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Status
{
    [Serializable]
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public enum AsicFanType
    {
        [EnumMember]
        None,

        [EnumMember]
        Back,

        [EnumMember]
        Front,
    }
}
