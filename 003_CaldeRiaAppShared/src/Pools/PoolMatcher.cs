using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Status;

namespace CaldeRia.App.Shared.Pools
{
    /// <summary>
    /// Finds the pool of a list that a pool status reported by a miner stands for.
    /// </summary>
    public static class PoolMatcher
    {
        /// <summary>
        /// A pool matches on its URL (protocol and '#' tag aside, see PoolBase.UrlEquals) and, with
        /// matchWorker, on the reported user: the pool's worker name as written or as the variables
        /// of preferMiner make it. Of several matches the one already holding preferMiner's runtime
        /// id is taken, else the first; MultipleHits then tells the pool's own description may not
        /// be the one the miner uses. Pool is null when nothing matched.
        /// </summary>
        public static PoolMatchResult MatchPoolStatus(List<SinglePool> list, PoolStatus poolStatus, MinerBase preferMiner, bool matchWorker)
        {
            var hits = list.FindAll(p => p != null && PoolBase.UrlEquals(p.Url, poolStatus.Url)
                && (!matchWorker || p.WorkerName == poolStatus.User || (preferMiner != null && p.GetEffectiveWorkerName(preferMiner) == poolStatus.User)));

            var result = new PoolMatchResult();
            if (hits.Count > 0)
            {
                result.Pool = hits.Find(p => preferMiner != null && p.PoolRuntimeIds != null && p.PoolRuntimeIds.ContainsKey(preferMiner.ID)) ?? hits[0];
                result.MultipleHits = hits.Count > 1;
            }
            return result;
        }
    }
}
