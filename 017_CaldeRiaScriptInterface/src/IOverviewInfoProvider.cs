/*
 * Declares a snapshot of fleet totals, all settable: active and total counts, hashrate and average
 * hashrate, power usage, and daily revenue and profit in BTC.
 */
namespace CaldeRia.ScriptInterface
{
    public interface IOverviewInfo
    {
        int ActiveCount { get; set; }

        double AvgHashrate { get; set; }

        double Hashrate { get; set; }

        double PowerUsageValue { get; set; }

        double ProfitPerDayValueBtc { get; set; }

        double RevenuePerDayValueBtc { get; set; }

        int TotalCount { get; set; }
    }

    public interface IOverviewInfoProvider
    {
        IOverviewInfo Get();
    }
}
