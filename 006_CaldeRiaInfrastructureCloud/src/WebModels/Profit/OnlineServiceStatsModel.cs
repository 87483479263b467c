/*
 * Holds daily revenue and profit for one online service entry, identified by description, provider
 * type and algorithm. It also carries BtcPerMhsPerDay, an actual-performance figure and a profile
 * hash rate.
 */
namespace CaldeRia.Infrastructure.Cloud.WebModels.Profit
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class OnlineServiceStatsModel
    {
        #region Properties

        // ReSharper disable UnusedAutoPropertyAccessor.Global

        public string Description { get; set; }

        public string ProviderType { get; set; }

        public string Algorithm { get; set; }

        public double BtcPerMhsPerDay { get; set; }

        public double ActualPerformance { get; set; }

        public double RevenuePerDayBtc { get; set; }

        public double ProfitPerDayBtc { get; set; }

        /// <summary>
        /// As in CoinStatsModel, the daily figures come as a Btc double, a string and a Value
        /// double, each set independently.
        /// </summary>
        public string RevenuePerDay { get; set; }

        public string ProfitPerDay { get; set; }

        public double RevenuePerDayValue { get; set; }

        public double ProfitPerDayValue { get; set; }

        public double ProfileHashrate { get; set; }

        // ReSharper restore UnusedAutoPropertyAccessor.Global

        #endregion Properties
    }
}
