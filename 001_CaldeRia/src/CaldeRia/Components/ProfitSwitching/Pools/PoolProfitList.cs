using System.Collections.Generic;
using CaldeRia.App.Shared.Settings;
using GARVARO.Infrastructure;

namespace CaldeRia.Components.ProfitSwitching.Pools
{
    /// <summary>
    /// The pools proposed for a miner, ranked by profit.
    /// </summary>
    public class PoolProfitList
    {
        public List<PoolProfit> PoolList { get; } = new List<PoolProfit>();

        /// <summary>
        /// True when the new pool should replace the current one: there is no current pool, or the
        /// new one earns more than the current one by the profit threshold percent.
        /// </summary>
        public bool ComparePoolProfit(PoolProfit curPool, PoolProfit newPool)
        {
            if (curPool == null)
                return true;
            if (newPool == null || ReferenceEquals(curPool, newPool))
                return false;
            double threshold = PersistentConfig<ConfigData>.Data.ProfitSwitchingSettings.ProfitThresholdPercent;
            return newPool.Profit > curPool.Profit * (1 + threshold / 100);
        }
    }
}
