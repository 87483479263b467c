/*
 * Builds a new dashboard summary on every call by creating a new DashboardPresentation and copying
 * its counts, top hashrate, daily revenue and profit in BTC, and power usage into an OverviewInfo.
 */
using CaldeRia.App.Shared.MiningUi.Presentation;
using CaldeRia.ScriptInterface;

namespace CaldeRia.App.Shared.Intelligence.Scripting.Features
{
    public class OverviewInfoProvider : IOverviewInfoProvider
    {
        public OverviewInfoProvider()
        {
        }

        public IOverviewInfo Get()
        {
            DashboardPresentation ovpd = new DashboardPresentation(null);
            var info = new OverviewInfo();
            info.ActiveCount = ovpd.RunningCount;
            info.TotalCount = ovpd.TotalCount;

            // Hashrate values come from the first TopAlgs entry only. When TopAlgs is null or
            // empty, both stay 0.
            if (ovpd.TopAlgs?.Count > 0)
            {
                info.Hashrate = ovpd.TopAlgs[0].HashRate5s;
                info.AvgHashrate = ovpd.TopAlgs[0].HashRateAvg;
            }

            info.RevenuePerDayValueBtc = ovpd.RevenuePerDayBtc;
            info.ProfitPerDayValueBtc = ovpd.ProfitPerDayBtc;
            info.PowerUsageValue = ovpd.PowerUsage;

            return info;
        }
    }
}
