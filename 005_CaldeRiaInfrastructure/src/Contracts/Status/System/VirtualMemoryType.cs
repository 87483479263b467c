/*
 * Virtual memory modes None 0, Auto 1, SystemDefined 2 and UserDefined 3, marked for binary,
 * data-contract and protobuf serialization; unset fields read as None.
 */
using System;
using ProtoBuf;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Status.System
{
    [Serializable]
    [DataContract]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public enum VirtualMemoryType
    {
        [EnumMember]
        None,

        [EnumMember]
        Auto,

        [EnumMember]
        SystemDefined,

        [EnumMember]
        UserDefined,
    }
}
