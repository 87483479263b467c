using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.CommandProcessing;
using CaldeRia.App.Shared.ProfitSwitching;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using GARVARO.Infrastructure;

namespace CaldeRia.Components.ProfitSwitching
{
    /// <summary>
    /// Runs the switching of the program: every switching interval (and when asked) the running
    /// external miners with profit switching on are moved to their most profitable pool; the
    /// decisions are kept in the profit history.
    /// </summary>
    public class ProfitSwitchingManager : IProfitSwitchingManager
    {
        private readonly ExternalSwitching externalSwitching = new ExternalSwitching();
        private readonly AutoResetEvent checkNow = new AutoResetEvent(false);
        private readonly ConcurrentDictionary<int, ConcurrentDictionary<string, DateTime>> ignoredPools = new ConcurrentDictionary<int, ConcurrentDictionary<string, DateTime>>();

        public void Run()
        {
            var shutdown = ObjectContainer.Get<IShutdownToken>();
            new Thread(() =>
            {
                while (shutdown == null || !shutdown.IsShuttingDown)
                {
                    try
                    {
                        externalSwitching.SwitchEnabledMiners();
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex, true, "ProfitSwitchingManager");
                    }
                    checkNow.WaitOne(TimeSpan.FromSeconds(Math.Max(1, PersistentConfig<ConfigData>.Data.ProfitSwitchingSettings.SwitchingInterval)));
                }
            }) { IsBackground = true, Name = "Profit switching" }.Start();
        }

        public void TriggerSwitchingCheckAll()
        {
            checkNow.Set();
        }

        public List<ProfitHistory> GetLastDecision(int minerId)
        {
            var records = externalSwitching.GetProfitHistory(minerId);
            var history = new List<ProfitHistory>();
            if (records.Count > 0)
            {
                var pools = ObjectContainer.Get<ISinglePoolCM>();
                var decision = new ProfitHistory { MinerId = minerId, Time = records[0].Time };
                decision.ProfitDecision.PoolProfitList = records.Select(r => new PoolProfitEntry
                {
                    Pool = pools?.GetById(r.PoolId) ?? new SinglePool { Url = r.PoolUrl },
                    Profit = r.Profit,
                    Priority = r.Priority
                }).ToList();
                history.Add(decision);
            }
            return history;
        }

        public List<ProfitHistory> GetLastDecisionExternal(int minerId)
        {
            return GetLastDecision(minerId);
        }

        public void IgnorePoolUrl(ManagedMiner miner, string url, int minutes)
        {
            ignoredPools.GetOrAdd(miner.ID, id => new ConcurrentDictionary<string, DateTime>())[url.ToLower()] = DateTime.UtcNow.AddMinutes(minutes);
        }

        public void ResetPoolFailures(ManagedMiner miner)
        {
            ConcurrentDictionary<string, DateTime> urls;
            ignoredPools.TryRemove(miner.ID, out urls);
        }

        public void ProcessMinersForceRestart(List<ManagedMiner> minerList)
        {
            var facade = CreateFacade();
            facade.Restart(minerList.Cast<MinerBase>().ToList());
        }

        public void ProcessSingleMinerAndStart(ManagedMiner miner, bool isRestart)
        {
            var facade = CreateFacade();
            if (isRestart)
                facade.Restart(facade.ByMiner(miner));
            else
                facade.Start(facade.ByMiner(miner));
        }

        private static IMinerCmdFacade CreateFacade()
        {
            return ObjectContainer.Get<IMinerCmdFacadeFactory>().Create(false, true, false, false, ObjectContainer.Get<ISecurityManager>()?.AuditSystem);
        }
    }
}
