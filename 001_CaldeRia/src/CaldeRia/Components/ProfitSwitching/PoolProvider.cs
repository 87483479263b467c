using System;
using System.Collections.Generic;
using System.Linq;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.CommandProcessing;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Status;
using GARVARO.Infrastructure;

namespace CaldeRia.Components.Intelligence.Providers
{
    /// <summary>
    /// The pools a running miner reports, as the configured pools of the same URL (an unknown one
    /// as a pool made from its status), and the commands that change which one it mines on.
    /// </summary>
    public class PoolProvider
    {
        /// <summary> The enabled pool of the highest priority (lowest number), or null. </summary>
        public ISinglePool GetActive(MinerBase miner)
        {
            return GetActivePoolList(miner, false, true, true).FirstOrDefault();
        }

        /// <summary>
        /// The miner's pools in its priority order, each carrying the miner's runtime id of it.
        /// </summary>
        public List<ISinglePool> GetActivePoolList(MinerBase miner, bool includeDisabled, bool includeUnconfigured, bool skipDead)
        {
            var pools = new List<ISinglePool>();
            var statusList = miner?.StatusUpdate?.PoolStatusList;
            if (statusList == null)
                return pools;
            var configured = ObjectContainer.Get<ISinglePoolCM>()?.GetAll() ?? new List<SinglePool>();
            foreach (var status in statusList.OrderBy(s => s.Priority))
            {
                if ((!includeDisabled && !status.IsEnabled() && !status.IsDead()) || (skipDead && status.IsDead()))
                    continue;
                var pool = configured.Find(p => string.Equals(p.Url, status.Url, StringComparison.OrdinalIgnoreCase));
                if (pool != null)
                    pool.PoolRuntimeIds.AddOrUpdate(miner.ID, status.RuntimeId, (id, old) => status.RuntimeId);
                else if (includeUnconfigured)
                    pool = new SinglePool(status, miner.ID);
                if (pool != null)
                    pools.Add(pool);
            }
            return pools;
        }

        /// <summary> Has the miner's API switch to the pool (cgminer's switchpool, which makes it first). </summary>
        public void Prioritize(MinerBase miner, ISinglePool pool)
        {
            int runtimeId;
            if (pool != null && pool.PoolRuntimeIds.TryGetValue(miner.ID, out runtimeId))
                ApiRequest(miner, "switchpool|" + runtimeId);
        }

        /// <summary>
        /// Gives the miner the pools in this order in one API request (cgminer's poolpriority), by
        /// their runtime ids for it; a pool without one is left out, and the miner's other pools
        /// follow the given ones.
        /// </summary>
        public void SetPriority(MinerBase miner, List<ISinglePool> pools)
        {
            var runtimeIds = pools.Where(p => p.PoolRuntimeIds.ContainsKey(miner.ID)).Select(p => p.PoolRuntimeIds[miner.ID]).ToList();
            if (runtimeIds.Count > 0)
                ApiRequest(miner, "poolpriority|" + string.Join(",", runtimeIds));
        }

        private static void ApiRequest(MinerBase miner, string request)
        {
            var facade = ObjectContainer.Get<IMinerCmdFacadeFactory>().Create(false, true, false, false, ObjectContainer.Get<ISecurityManager>()?.AuditSystem);
            facade.ApiCommand(facade.ByMiner(miner), request, null);
        }
    }
}
