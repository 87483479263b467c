/*
 * Gathers the whole dashboard view: miner counts by device type, exchange rate, revenue, profit
 * and power totals, per-coin and per-algorithm stat groups, balances, per-type device models and
 * metadata. The constructor creates both lists and the balance, so callers can add rows and read
 * balances without null checks. Asic, Cpu, Gpu and MetaData still start null. HideFinancial clears
 * the top-level revenue and profit figures and then each row of both lists.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Cloud.Impl;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class DashboardModel
    {
        public DashboardModel()
        {
            CoinList = new List<DashboardCoinStatsGroupModel>();
            AlgorithmList = new List<DashboardStatsGroupModel>();
            DashboardBalance = new DashboardBalanceModel();
        }

        public int RunningCount { get; set; }
        public int TotalCount { get; set; }

        public int GpuCount { get; set; }
        public int PgaCount { get; set; }
        public int AsicCount { get; set; }
        public int CpuCount { get; set; }

        public string ExchangeRate { get; set; }

        public string RevenuePerDay { get; set; }
        public double RevenuePerDayValueBtc { get; set; }
        public string RevenuePerMonth { get; set; }
        public double RevenuePerMonthValueBtc { get; set; }

        public string ProfitPerDay { get; set; }
        public double ProfitPerDayValueBtc { get; set; }
        public string ProfitPerMonth { get; set; }
        public double ProfitPerMonthValueBtc { get; set; }

        public string PowerUsage { get; set; }
        public double PowerUsageValue { get; set; }

        /// <summary>
        /// The Temperature of the environment
        /// </summary>
        public int OutsideTemperature { get; set; }

        public List<DashboardCoinStatsGroupModel> CoinList { get; set; }
        public List<DashboardStatsGroupModel> AlgorithmList { get; set; }
        public DashboardBalanceModel DashboardBalance { get; set; }

        public MinerDeviceModel Asic { get; set; }
        public MinerDeviceModel Cpu { get; set; }
        public MinerDeviceModel Gpu { get; set; }

        public MetadataModel MetaData { get; set; }

        /// <summary>
        /// Balances in DashboardBalance and power figures are left untouched, so only revenue and
        /// profit become unavailable.
        /// </summary>
        public void HideFinancial()
        {
            this.RevenuePerDay = WM_Helper_Data.NotAvailableString;
            this.RevenuePerDayValueBtc = 0;
            this.RevenuePerMonth = WM_Helper_Data.NotAvailableString;
            this.RevenuePerMonthValueBtc = 0;

            this.ProfitPerDay = WM_Helper_Data.NotAvailableString;
            this.ProfitPerDayValueBtc = 0;
            this.ProfitPerMonth = WM_Helper_Data.NotAvailableString;
            this.ProfitPerMonthValueBtc = 0;

            // Only Revenue and RevenuePerDayValue are cleared on each row, so hash rates, counts
            // and temperatures stay visible. A list set to null after construction makes this
            // foreach throw.
            foreach (DashboardCoinStatsGroupModel cs in this.CoinList)
            {
                cs.Revenue = WM_Helper_Data.NotAvailableString;
                cs.RevenuePerDayValue = 0;
            }

            foreach (DashboardStatsGroupModel cs in this.AlgorithmList)
            {
                cs.Revenue = WM_Helper_Data.NotAvailableString;
                cs.RevenuePerDayValue = 0;
            }
        }
    }
}
