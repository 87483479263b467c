using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Mining.Currency;

namespace CaldeRia.App.Shared.MiningUi.Presentation
{
    /// <summary>
    /// Totals of the running miners of one algorithm or one coin, for the dashboard's top lists.
    /// </summary>
    public class DashboardGroupStats
    {
        public string CoinAlgorithm { get; set; }

        public CoinBase Coin { get; set; }

        public int RunningMiners { get; set; }

        /// <summary>
        /// Hashes per second.
        /// </summary>
        public double HashRate5s { get; set; }

        public double HashRateAvg { get; set; }

        public double RevenuePerDayBtc { get; set; }

        /// <summary>
        /// The highest device temperature among the miners.
        /// </summary>
        public int Temperature { get; set; }

        public string GetAlgorithm()
        {
            return Coin != null ? Coin.Algorithm : CoinAlgorithm;
        }

        public string GetCoinName()
        {
            return Coin?.ShortName ?? string.Empty;
        }

        public string GetRunningMiners()
        {
            return RunningMiners.ToString();
        }

        public string GetHashRate5s()
        {
            return NumberFormatHelper.FormatHashRate(HashRate5s);
        }

        public string GetHashRateAvg()
        {
            return NumberFormatHelper.FormatHashRate(HashRateAvg);
        }

        public string GetRevenuePerDay()
        {
            return new CoinCalculator(false).FormatAsDisplayCurrency(RevenuePerDayBtc);
        }

        public string GetTemperature()
        {
            return Temperature > 0 ? Temperature + " °C" : string.Empty;
        }
    }
}
