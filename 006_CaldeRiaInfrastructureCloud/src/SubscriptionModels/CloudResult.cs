/*
 * Outcome codes for cloud requests; an unset result reads as GeneralError, the zero value.
 */
namespace CaldeRia.Infrastructure.Cloud.SubscriptionModels
{
    public enum CloudResult
    {
        GeneralError,
        RequestError,
        InvalidUsername,
        InvalidPassword,
        InvalidSubscription,
        SubscriptionExpired,
        Success
    }

}
