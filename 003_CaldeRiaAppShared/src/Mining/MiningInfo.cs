using System.Collections.Generic;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Mining
{
    /// <summary>
    /// Short text of what a miner mines, for rule messages.
    /// </summary>
    public static class MiningInfo
    {
        /// <summary>
        /// Coin, algorithm and pool, the ones given, joined by commas, e.g. "ethash, pool.example:3333".
        /// </summary>
        public static string GetMiningInfoText(MinerBase miner, string coin, string algorithm, int poolId)
        {
            List<string> parts = new List<string>();
            if (!string.IsNullOrEmpty(coin))
            {
                parts.Add(coin);
            }
            if (!string.IsNullOrEmpty(algorithm))
            {
                parts.Add(algorithm);
            }
            SinglePool pool = poolId > 0 ? ObjectContainer.Get<ISinglePoolCM>().GetById(poolId) : null;
            if (pool != null)
            {
                parts.Add(pool.GetDescription(false, false));
            }
            return string.Join(", ", parts);
        }
    }
}
