/*
 * Protobuf cloud request outcomes; GeneralError is 0, so an unset or default result reads as an
 * error, and Success comes last with value 6.
 */
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.SubscriptionModels
{
    [ProtoContract]
    public enum CloudResult
    {
        [ProtoEnum]
        GeneralError,

        [ProtoEnum]
        RequestError,

        [ProtoEnum]
        InvalidUsername,

        [ProtoEnum]
        InvalidPassword,

        [ProtoEnum]
        InvalidSubscription,

        [ProtoEnum]
        SubscriptionExpired,

        [ProtoEnum]
        Success
    }
}
