/*
 * Holds per-coin statistics: names and algorithm, daily revenue and profit, hash rates, block
 * count and time, difficulty, reward and prices. There is no logic here, so every figure is
 * whatever the code filling the model assigns.
 */
namespace CaldeRia.Infrastructure.Cloud.WebModels.Profit
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class CoinStatsModel
    {
        #region Properties

        // ReSharper disable UnusedAutoPropertyAccessor.Global

        public string ShortName { get; set; }

        public string DisplayName { get; set; }

        public string Algorithm { get; set; }

        public double RevenuePerDayBtc { get; set; }

        public double ProfitPerDayBtc { get; set; }

        /// <summary>
        /// Daily revenue and profit each appear in three forms: a Btc double, a string and a Value
        /// double. Nothing in this class keeps the three forms in step, so whoever fills the model
        /// must set each one.
        /// </summary>
        public string RevenuePerDay { get; set; }

        public string ProfitPerDay { get; set; }

        public double RevenuePerDayValue { get; set; }

        public double ProfitPerDayValue { get; set; }

        public double ProfileHashrate { get; set; }

        public int Blocks { get; set; }

        public double MinBlockTimeSec { get; set; }

        public double Difficulty { get; set; }

        public double Reward { get; set; }

        public double NetworkHashRate { get; set; }

        public double PriceRelativeBtc { get; set; }

        public double PriceUSD { get; set; }

        public double Price { get; set; }

        public double ExpFactor { get; set; }

        // ReSharper restore UnusedAutoPropertyAccessor.Global

        #endregion Properties
    }
}
