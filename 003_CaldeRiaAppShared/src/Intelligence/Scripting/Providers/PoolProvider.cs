using System;
using System.Collections.Generic;
using System.Linq;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.CommandProcessing;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.ScriptInterface;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Intelligence.Scripting.Providers
{
    /// <summary>
    /// The pools a miner reports, as the configured pools of the same URL (an unknown one as a pool
    /// made from its status), and the pool commands of the miner command facade.
    /// </summary>
    public class PoolProvider : IPoolProvider
    {
        IMinerCmdFacade cmdFacade = ObjectContainer.Get<IMinerCmdFacadeFactory>().Create(true, true, false, false, null);

        public void ChangeGroup(IMinerBase miner, IGroupPool pool)
        {
            cmdFacade.PoolSwitchToGroup(cmdFacade.ByMiner((MinerBase)miner), pool.ID);
        }

        public void ChangeSingle(IMinerBase miner, ISinglePool pool)
        {
            cmdFacade.PoolSwitchToSingle(cmdFacade.ByMiner((MinerBase)miner), pool.ID);
        }

        /// <summary> The same URL and the same worker base. </summary>
        public bool Compare(ISinglePool pool1, ISinglePool pool2)
        {
            var single1 = pool1 as SinglePool;
            var single2 = pool2 as SinglePool;
            return single1 != null && single2 != null && string.Equals(single1.Url, single2.Url, StringComparison.OrdinalIgnoreCase) && single1.ComparePoolWorkerBase(single2);
        }

        /// <summary> The enabled pool of the highest priority (lowest number), or null. </summary>
        public ISinglePool GetActive(IMinerBase miner)
        {
            return GetPoolList((MinerBase)miner, false).FirstOrDefault();
        }

        public ISinglePool GetByName(string name)
        {
            return ObjectContainer.Get<ISinglePoolCM>().GetAll().Find(p => p.Description == name);
        }

        /// <summary> Has the miner switch to the pool through its API (cgminer's switchpool, which makes it first). </summary>
        public void Prioritize(IMinerBase miner, ISinglePool pool)
        {
            int runtimeId;
            if (pool != null && pool.PoolRuntimeIds.TryGetValue(miner.ID, out runtimeId))
            {
                cmdFacade.PoolPrioritize(cmdFacade.ByMiner((MinerBase)miner), new List<int> { runtimeId });
            }
        }

        public double GetPoolRevenuePerDay(ISinglePool pool, double referenceHashrate = 1000000)
        {
            CoinBase coin = (pool as SinglePool)?.Coin;
            CoinStats stats = coin == null ? null : ObjectContainer.Get<ICoinStore>().GetStats(coin);
            return stats == null ? 0 : ObjectContainer.Get<ICoinCalculator>().StaticRevenuePerDayInBtc(referenceHashrate, stats);
        }

        public string GetPoolAlgorithm(ISinglePool pool)
        {
            var single = pool as SinglePool;
            return single == null ? null : single.UseCustomAlgorithm ? single.CustomAlgorithm : single.Coin?.Algorithm;
        }

        /// <summary> All the pools the miner reports, disabled and dead ones too, in its priority order. </summary>
        public List<ISinglePool> GetStaticPoolList(IMinerBase miner)
        {
            return GetPoolList((MinerBase)miner, true);
        }

        /// <summary>
        /// The miner's runtime ids of the pools in this order, the first one on top.
        /// </summary>
        public void SetPriority(IMinerBase miner, List<ISinglePool> poolList)
        {
            var runtimeIds = new List<int>();
            foreach (ISinglePool pool in poolList)
            {
                int runtimeId;
                if (pool.PoolRuntimeIds.TryGetValue(miner.ID, out runtimeId))
                {
                    runtimeIds.Add(runtimeId);
                }
            }

            if (runtimeIds.Count > 0)
            {
                cmdFacade.PoolPrioritize(cmdFacade.ByMiner((MinerBase)miner), runtimeIds);
            }
        }

        private static List<ISinglePool> GetPoolList(MinerBase miner, bool includeAll)
        {
            var pools = new List<ISinglePool>();
            var statusList = miner?.StatusUpdate?.PoolStatusList;
            if (statusList == null)
            {
                return pools;
            }

            var configured = ObjectContainer.Get<ISinglePoolCM>().GetAll();
            foreach (var status in statusList.OrderBy(s => s.Priority))
            {
                if (!includeAll && (!status.IsEnabled() || status.IsDead()))
                {
                    continue;
                }

                SinglePool pool = configured.Find(p => string.Equals(p.Url, status.Url, StringComparison.OrdinalIgnoreCase));
                if (pool != null)
                {
                    pool.PoolRuntimeIds.AddOrUpdate(miner.ID, status.RuntimeId, (id, old) => status.RuntimeId);
                }

                pools.Add(pool ?? new SinglePool(status, miner.ID));
            }

            return pools;
        }
    }
}
