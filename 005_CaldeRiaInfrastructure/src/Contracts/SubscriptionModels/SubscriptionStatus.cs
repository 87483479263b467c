/*
 * Subscription status, where NotActive is 0 and thus the protobuf default.
 */
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.SubscriptionModels
{
    [ProtoContract]
    public enum SubscriptionStatus
    {
        [ProtoEnum]
        NotActive,

        [ProtoEnum]
        Active,
    }
}
