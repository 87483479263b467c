/*
 * Builds the dashboard's web response from a DashboardDisplay: running and total counts, per-kind
 * device counts, exchange rate and revenue strings. It also builds two lists of stats rows, one
 * per coin group and one per algorithm group. The private setters leave Populate as the only
 * writer, and it copies every value in a single pass.
 */
using CaldeRia.Infrastructure.Settings;
using System.Collections.Generic;

namespace CaldeRia.Entities.WebModels
{
    public class DashboardModel : WebResponseBase
    {
        public DashboardModel()
        {
        }

        public int RunningCount { get; private set; }
        public int TotalCount { get; private set; }
        public int GpuCount { get; private set; }
        public int PgaCount { get; private set; }
        public int AsicCount { get; private set; }
        public string ExchangeRate { get; private set; }
        public string RevenuePerDay { get; private set; }
        public string RevenuePerMonth { get; private set; }
        public List<DashboardStatsGroupModel> CoinList { get; private set; }
        public List<DashboardStatsGroupModel> AlgorithmList { get; private set; }

        /// <summary>
        /// Replaces both lists with new ones on each call, so calling it twice does not duplicate
        /// rows. The coin and algorithm loops differ only in which name getter fills Name.
        /// </summary>
        public void Populate(DashboardDisplay dp)
        {
            this.RunningCount = dp.GetRunningCount();
            this.TotalCount = dp.GetTotalCount();
            this.GpuCount = dp.GetGpuCount();
            this.PgaCount = dp.GetPgaCount();
            this.AsicCount = dp.GetAsicCount();
            this.ExchangeRate = dp.GetExchangeRate();
            this.RevenuePerDay = dp.GetRevenuePerDay();
            this.RevenuePerMonth = dp.GetRevenuePerMonth();
                        
            this.CoinList = new List<DashboardStatsGroupModel>();
            // One row variable is reused across both loops, but a new object is created per group
            // so rows are never shared between entries.
            DashboardStatsGroupModel item1;
            foreach (var item2 in dp.GetCoinGroupList())
            {
                item1 = new DashboardStatsGroupModel();
                item1.ActiveCount = item2.GetActiveCount();
                item1.Name = item2.GetCoinName();
                item1.Revenue = item2.GetRevenue();
                item1.HashRate5s = item2.GetHashRate5s();
                item1.HashRateAvg = item2.GetHashRateAvg();

                this.CoinList.Add(item1);
            }

            this.AlgorithmList = new List<DashboardStatsGroupModel>();
            foreach (var item2 in dp.GetAlgorithmGroupList())
            {
                item1 = new DashboardStatsGroupModel();
                item1.ActiveCount = item2.GetActiveCount();
                item1.Name = item2.GetAlgorithmName();
                item1.Revenue = item2.GetRevenue();
                item1.HashRate5s = item2.GetHashRate5s();
                item1.HashRateAvg = item2.GetHashRateAvg();

                this.AlgorithmList.Add(item1);
            }
        }
    }
}
