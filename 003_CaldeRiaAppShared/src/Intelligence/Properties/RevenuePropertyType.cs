/*
 * Revenue and profit kinds, at miner level and at profile level.
 */
namespace CaldeRia.App.Shared.Intelligence.Properties
{
    public enum RevenuePropertyType
    {
        MinerRevenue,
        MinerProfit,
        ProfileProfit,
        ProfileProfitSpecific
    }
}
