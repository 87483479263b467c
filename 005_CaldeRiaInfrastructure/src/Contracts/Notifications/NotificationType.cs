/*
 * Notification kinds for data-contract and protobuf serialization, numbered by position: Info 0,
 * Warning 1, NoShares 2.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Notifications
{
    [DataContract]
    [ProtoContract]
    public enum NotificationType
    {
        [EnumMember]
        [ProtoEnum]
        Info,

        [EnumMember]
        [ProtoEnum]
        Warning,
        [EnumMember]
        [ProtoEnum]
        NoShares,
        /// <summary>
        /// Alias with Info's value 0, so it is the same value at runtime.
        /// </summary>
        Information = Info,
    }
}
