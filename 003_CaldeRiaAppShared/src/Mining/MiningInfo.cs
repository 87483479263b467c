using System;
using System.Collections.Generic;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Status;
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
    
        /// <summary>
        /// The worker the miner reports for its main pool (wallet.worker), or, with
        /// fromPoolDefinition or no report, the worker of the pool it is assumed to mine on.
        /// </summary>
        public static string GetMainPoolFullWorker(MinerBase miner, bool fromPoolDefinition)
        {
            if (miner == null)
            {
                return string.Empty;
            }
            if (!fromPoolDefinition && !string.IsNullOrEmpty(miner.LastKnownWorker))
            {
                return miner.LastKnownWorker;
            }
            return miner.PrimaryAssumePool?.WorkerName ?? string.Empty;
        }

        /// <summary>
        /// The part of the full worker after its last '.', the name of the rig itself.
        /// </summary>
        public static string GetMainPoolMinerWorker(MinerBase miner, bool fromPoolDefinition)
        {
            string fullWorker = GetMainPoolFullWorker(miner, fromPoolDefinition);
            int index = fullWorker.LastIndexOf('.');
            return index >= 0 ? fullWorker.Substring(index + 1) : fullWorker;
        }

        /// <summary>
        /// The status the miner reports for the pool it is assumed to mine on, or null.
        /// </summary>
        public static PoolStatus GetMainPoolStatus(MinerBase miner)
        {
            return miner?.GetPoolStatus(miner.PrimaryAssumePool) as PoolStatus;
        }

        /// <summary>
        /// Local time of the miner's last successful API call, or empty when it has had none.
        /// </summary>
        public static string GetLastSuccessfulApi(MinerBase miner)
        {
            if (miner == null || miner.LastApiSuccessUtc == DateTime.MinValue)
            {
                return string.Empty;
            }
            return miner.LastApiSuccessUtc.ToLocalTime().ToString();
        }

        /// <summary>
        /// Seconds since the miner's last successful API call, or -1 when it has had none.
        /// </summary>
        public static int GetLastSuccessfulApiSeconds(MinerBase miner)
        {
            if (miner == null || miner.LastApiSuccessUtc == DateTime.MinValue)
            {
                return -1;
            }
            return (int)(DateTime.UtcNow - miner.LastApiSuccessUtc).TotalSeconds;
        }

        /// <summary>
        /// The ASIC model the miner reports in its stats, e.g. "Antminer S9", or empty.
        /// </summary>
        public static string GetAsicDescription(MinerBase miner)
        {
            return miner?.StatusUpdate?.StatsStatus?.Type ?? string.Empty;
        }
    }
}
