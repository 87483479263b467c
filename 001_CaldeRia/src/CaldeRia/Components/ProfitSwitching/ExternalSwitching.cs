/*
 * Ranks the pools configured on running external miners by computed profit and applies the ranking
 * as each miner's pool priority. SwitchEnabledMiners walks the shared miner list and hands each
 * eligible miner to SwitchMinerPool. That method builds a profit-sorted proposal through
 * GenerateProposedList and applies it in one of two ways, chosen by the miner's IsClassic flag.
 * Each proposal is saved under the miner ID and appended to the switch reporter before anything is
 * applied. GetProfitHistory reads those saved records back by ID.
 */
using CaldeRia.Components.Intelligence.Providers;
using CaldeRia.Components.ProfitSwitching.Pools;
using CaldeRia.App.Shared.ProfitSwitching.Profile;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.ResourceAccess.Data.Contracts;
using CaldeRia.ResourceAccess.Data.Log;
using GARVARO.Infrastructure;
using System;
using System.Collections.Generic;
using CaldeRia.App.Shared.Settings;

namespace CaldeRia.Components.ProfitSwitching
{
    internal sealed class ExternalSwitching
    {
        private readonly ProfitHistoryStore _externalCalculationDataRepository = new ProfitHistoryStore();

        private readonly PoolProvider _poolProvider = new PoolProvider();

        private readonly SwitchReporter _profitSwitchingHistory = new SwitchReporter();

        public ExternalSwitching()
        {

        }

        public List<ProfitSwitchRecord> GetProfitHistory(int profileId)
        {
            return _externalCalculationDataRepository.Load(profileId);
        }


        public void SwitchEnabledMiners()
        {
            foreach (var minerBase in AppContext.Current.MinerList)
            {
                // ManagedMiner instances and miners that are not running are skipped, and of the
                // rest only those with EnableProfitSwitching set are switched.
                if(minerBase is ManagedMiner == false && minerBase.IsRunningState)
                {
                    var miner = minerBase as ExternalMiner;

                    if(miner.EnableProfitSwitching)
                    {
                        SwitchMinerPool(miner);
                    }
                }
            }
        }

        public void SwitchMinerPool(ExternalMiner miner)
        {
            Logger.LogMessage($"Perform pool switching on {miner.GetDescription()}");

            var activePool = _poolProvider.GetActive(miner) as SinglePool;

            // If the active pool is missing or is not a SinglePool, no proposal is built and
            // nothing changes.
            if(activePool != null)
            {
                var newPrios = new List<ISinglePool>();

                var activePoolPriorityList = _poolProvider.GetActivePoolList(miner, false, true, !miner.IsClassic);

                var internalPrioList = GenerateProposedList(miner, activePoolPriorityList);

                internalPrioList.PoolList.ForEach(p => newPrios.Add(p.Pool));

                if(miner.IsClassic == false)
                {
                    // A non-classic miner only gets the top proposal moved to the front, and only
                    // when its ID differs from the current first pool. For example, a current
                    // order [A, B] with proposal [B, A] prioritizes B, while proposal [A, B] just
                    // logs that no change is needed.
                    if (activePoolPriorityList.Count > 0 && newPrios.Count > 0 && activePoolPriorityList[0].ID != newPrios[0].ID)
                    {
                        Logger.LogMessage($"Activating pool configuration for {newPrios[0].GetDescription()}");
                        _poolProvider.Prioritize(miner, newPrios[0]);
                    }
                    else if (newPrios.Count > 0)
                    {
                        Logger.LogMessage($"No pool configuration change for {newPrios[0].GetDescription()} necessary");
                    }
                }
                else
                {
                    // With the profit threshold enabled, the current pool is found in the proposal
                    // by matching this miner's runtime ID. A false result from ComparePoolProfit
                    // returns early, so the full list is not applied; without the threshold
                    // SetPriority always runs.
                    if (PersistentConfig<ConfigData>.Data.ProfitSwitchingSettings.UseProfitThreshold && activePoolPriorityList.Count > 0 && newPrios.Count > 0)
                    {
                        var curPool = internalPrioList.PoolList.Find(p => p.Pool.PoolRuntimeIds.ContainsKey(miner.ID) &&
                            activePool.PoolRuntimeIds.ContainsKey(miner.ID) &&
                            p.Pool.PoolRuntimeIds[miner.ID] == activePool.PoolRuntimeIds[miner.ID]
                        );

                        var newPool = internalPrioList.PoolList[0];

                        if (!internalPrioList.ComparePoolProfit(curPool, newPool)) return;
                    }

                    _poolProvider.SetPriority(miner, newPrios);
                }
            }
        }

        private PoolProfitList GenerateProposedList(ExternalMiner miner, List<ISinglePool> pools)
        {
            PoolProfitList poolProfitList = new PoolProfitList();

            foreach (var pool in pools)
            {
                // The same profile arguments are used on every iteration, so every pool is scored
                // with identical algorithm settings.
                var profitProfile = AppContext.Current.ProfitProfileList.GetGenericProfile(miner.ProfitProfileId, miner.ProfitProfileType);

                var p = new Pools.PoolProfit(pool as SinglePool, ProfitProfile.GetEffectiveAlgorithmSettingsList(profitProfile));

                // Pools without profit data or without a pool status are dropped, so the proposal
                // can be shorter than the input or even empty.
                if(p.ProfitCalculation())
                {
                    var st = miner.GetPoolStatus(p.Pool);

                    if (st != null)
                    {
                        // Each kept entry stores the priority from the miner's pool status
                        // alongside its profit.
                        p.Priority = st.GetPriority();
                        poolProfitList.PoolList.Add(p);
                    }
                    else
                    {
                        Logger.LogMessage($"No pool status information available for {p.Pool.GetDescription()}, ignoring as proposal");
                    }
                }
                else if(p.Pool != null)
                {
                    Logger.LogMessage($"No profit information available for {p.Pool.GetDescription()}, ignoring as proposal");
                }
            }

            // Sorting is descending by Profit, so index 0 is the most profitable; profits 3, 7, 5
            // become 7, 5, 3.
            poolProfitList.PoolList.Sort((a, b) => b.Profit.CompareTo(a.Profit));

            // The proposal is stored before the caller applies it, so a record exists even when
            // the threshold check later skips the switch.
            _externalCalculationDataRepository.Save(miner.ID, poolProfitList);

            _profitSwitchingHistory.AppendHistoryEntry("Before-Proposal", poolProfitList.PoolList, true);

            return poolProfitList;
        }
    }
}
