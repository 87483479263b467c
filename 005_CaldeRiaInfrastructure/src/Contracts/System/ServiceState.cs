/*
 * Service states for data-contract and protobuf, numbered by position from None 0 to
 * ServiceUnavailable 7, so inserting a member shifts every later value.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.System
{
    [DataContract]
    [ProtoContract]
    public enum ServiceState
    {
        [EnumMember]
        [ProtoEnum]
        None,

        [EnumMember]
        [ProtoEnum]
        WaitingSettings,

        [EnumMember]
        [ProtoEnum]
        Running,

        [EnumMember]
        [ProtoEnum]
        Incompatible,

        [EnumMember]
        [ProtoEnum]
        AuthFailed,

        [EnumMember]
        [ProtoEnum]
        Error,
        [EnumMember]
        [ProtoEnum]
        ServicePaused,
        [EnumMember]
        [ProtoEnum]
        ServiceUnavailable,
        /// <summary>
        /// Aliases holding AuthFailed's value 4 and Running's value 2, so they compare equal to
        /// those members.
        /// </summary>
        AuthenticationFailure = AuthFailed,
        Valid = Running
    }
}
