/*
 * Two-state subscription flag; NotActive is zero and therefore the default.
 */
namespace CaldeRia.Infrastructure.Cloud.SubscriptionModels
{
    public enum SubscriptionStatus
    {
        NotActive,
        Active
    }
}
