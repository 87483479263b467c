using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.MiningUi.Presentation;
using CaldeRia.Infrastructure.Cloud.WebModels;

namespace CaldeRia.App.Shared.WebModels
{
    /// <summary>
    /// The dashboard of the cloud upload: fleet counts, revenue, profit and power of a dashboard
    /// presentation.
    /// </summary>
    public class DashboardModelProvider : DashboardModel
    {
        public void Populate(DashboardPresentation presentation, UserGroup userGroup)
        {
            RunningCount = presentation.RunningCount;
            TotalCount = presentation.TotalCount;
            GpuCount = presentation.GpuCount;
            PgaCount = presentation.PgaCount;
            AsicCount = presentation.AsicCount;
            CpuCount = presentation.CpuCount;
            ExchangeRate = presentation.GetExchangeRate();
            RevenuePerDay = presentation.GetRevenuePerDay();
            RevenuePerDayValueBtc = presentation.RevenuePerDayBtc;
            RevenuePerMonth = presentation.GetRevenuePerMonth();
            RevenuePerMonthValueBtc = presentation.RevenuePerMonthBtc;
            ProfitPerDay = presentation.GetProfitPerDay();
            ProfitPerDayValueBtc = presentation.ProfitPerDayBtc;
            ProfitPerMonth = presentation.GetProfitPerMonth();
            ProfitPerMonthValueBtc = presentation.ProfitPerMonthBtc;
            PowerUsage = presentation.GetPowerUsage();
            PowerUsageValue = presentation.PowerUsage;
            Asic = presentation.Asic;
            Cpu = presentation.Cpu;
            Gpu = presentation.Gpu;
            DashboardBalance = presentation.GetBalance();
        }
    }
}
