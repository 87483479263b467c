/*
 * Lists the support plan kinds, numbered 0 through 4 in order.
 */
namespace CaldeRia.Infrastructure.Cloud.License
{
    public enum SupportType
    {
        None = 0,
        ProductPurchase,
        CloudServices,
        SupportSubscription,
        ProductSubscription
    }
}
