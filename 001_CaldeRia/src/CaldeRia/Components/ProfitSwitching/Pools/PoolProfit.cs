using System.Collections.Generic;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Mining.Currency;
using GARVARO.Infrastructure;

namespace CaldeRia.Components.ProfitSwitching.Pools
{
    /// <summary>
    /// A pool ranked for a miner: what the pool's coin earns per day in BTC at the hashrate the
    /// profit profile gives its algorithm, from the coin's stats.
    /// </summary>
    public class PoolProfit
    {
        private readonly List<AlgorithmSettings> algorithmSettingsList;

        public PoolProfit(SinglePool pool, List<AlgorithmSettings> algorithmSettingsList)
        {
            Pool = pool;
            this.algorithmSettingsList = algorithmSettingsList;
        }

        public SinglePool Pool { get; }

        public double Profit { get; private set; }

        public int Priority { get; set; }

        /// <summary>
        /// False when there is no pool, the pool has no coin with stats, or the profile has no
        /// hashrate for the coin's algorithm.
        /// </summary>
        public bool ProfitCalculation()
        {
            var coin = Pool?.Coin;
            if (coin == null)
                return false;
            // The store's coin: the pool's may be a copy of a user coin made after it, with no figures.
            var stats = ObjectContainer.Get<ICoinStore>().GetStats(coin, true);
            var settings = algorithmSettingsList.Find(a => a.Algorithm == coin.Algorithm);
            if (stats == null || settings == null || settings.HashrateValue <= 0)
                return false;
            double hashRate = settings.HashrateValue * NumberFormatHelper.UseMetricPrefix(settings.Metric);
            Profit = Pool.ProfitFactor * ObjectContainer.Get<ICoinCalculator>().StaticRevenuePerDayInBtc(hashRate, stats);
            return Profit > 0;
        }
    }
}
