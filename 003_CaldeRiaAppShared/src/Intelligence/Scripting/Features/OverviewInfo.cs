/*
 * Plain data holder for the dashboard summary that OverviewInfoProvider fills for scripts. It has
 * no logic, and every value defaults to 0.
 */
using CaldeRia.ScriptInterface;

namespace CaldeRia.App.Shared.Intelligence.Scripting.Features
{
    public class OverviewInfo : IOverviewInfo
    {
        public OverviewInfo()
        {
        }

        public int ActiveCount { get; set; }
        public int TotalCount { get; set; }
        public double Hashrate { get; set; }
        public double AvgHashrate { get; set; }
        public double RevenuePerDayValueBtc { get; set; }
        public double ProfitPerDayValueBtc { get; set; }
        public double PowerUsageValue { get; set; }
    }
}
