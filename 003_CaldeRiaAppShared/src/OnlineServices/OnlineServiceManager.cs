using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.ProfitSwitching;
using CaldeRia.App.Shared.ProfitSwitching.Profile;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.Infrastructure.Mining.OnlineServices;
using CaldeRia.Infrastructure.Mining.Pools;
using GARVARO.Infrastructure;
using System;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.OnlineServices
{
    /// <summary>
    /// The program's online profitability services, and the algorithm names their answers are
    /// read by. The members nothing calls are not supported.
    /// </summary>
    public class OnlineServiceManager : IOnlineServiceManager
    {
        /// <summary>
        /// The online services the program has, for the online service source to hand on.
        /// </summary>
        public static List<IOnlineServiceAdapter> CreateServices(ICoinStore coinStore)
        {
            return new List<IOnlineServiceAdapter> { new CurrentStatsService(), new HashrateStatsService(), new BothMinerStatsService(coinStore) };
        }

        /// <summary>
        /// The program's algorithms, the enabled ones unless all are asked for, each under its own
        /// name in any case, so an answer's algorithm name gives the program's spelling.
        /// </summary>
        public Dictionary<string, string> GetEffectiveAlgorithmApiMap(OnlineServiceType serviceType, bool includeAllAlgorithms = false)
        {
            var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (AlgorithmInfo algorithm in ObjectContainer.Get<IAlgorithmManager>().GetCombinedList(!includeAllAlgorithms))
            {
                map[algorithm.Algorithm] = algorithm.Algorithm;
            }
            return map;
        }

        public string PatternAlgorithm => throw new NotSupportedException();

        public string PatternRegion => throw new NotSupportedException();

        public bool CanShowEntry(IProfitProfile profile, string entryAlgorithm) => throw new NotSupportedException();

        public OnlineServiceEntry GetCustomEntry(string customUrl) => throw new NotSupportedException();

        public OnlineServiceEntry GetEntry(OnlineServiceType provider, string algorithm) => throw new NotSupportedException();

        public List<OnlineServiceEntry> GetEntryListCopy() => throw new NotSupportedException();

        public void Run() => throw new NotSupportedException();

        public void UpdateSingleOnlineStatsAsync(OnlineServiceType onlineServiceProvider) => throw new NotSupportedException();

        public double GetEffectiveBtcPerMhsPerDay(OnlineServiceEntry entry, bool zeroIfHighVolatility = true) => throw new NotSupportedException();

        /// <summary>
        /// The program's pools; with requireEnabledForProfitSwitching those the switching profile
        /// lets profit switching use: its custom pool (a group's pools by priority) in place of the
        /// pools of its enabled online services. Pools of user defined services count unless left out.
        /// </summary>
        public List<SinglePool> GetAllEnabledPools(bool requireEnabledForProfitSwitching, SwitchingProfile switchingProfile, bool includeUserDefinedOnlineServices = true)
        {
            ISinglePoolCM singlePools = ObjectContainer.Get<ISinglePoolCM>();
            List<SinglePool> pools = singlePools.GetAll().FindAll(p => includeUserDefinedOnlineServices || p.OnlineServiceType != OnlineServiceType.Custom);
            if (!requireEnabledForProfitSwitching)
            {
                return pools;
            }
            var enabled = new List<SinglePool>();
            if (switchingProfile.UseCustom)
            {
                PoolBase custom = switchingProfile.CustomPoolType == PoolType.Group ? ObjectContainer.Get<IGroupPoolCM>().GetById(switchingProfile.CustomPoolId) : (PoolBase)singlePools.GetById(switchingProfile.CustomPoolId);
                enabled.AddRange(custom?.GetAllPoolsByPriority() ?? new List<SinglePool>());
            }
            enabled.AddRange(pools.FindAll(p => !enabled.Contains(p) && (p.OnlineServiceType == OnlineServiceType.Custom
                || (!switchingProfile.UseCustom && p.OnlineServiceType != OnlineServiceType.None && switchingProfile.EnabledPools.HasFlag(p.OnlineServiceType)))));
            return enabled;
        }

        public PoolService FindByUrl(string url, string coinAlgorithm, OnlineServiceType serviceType) => throw new NotSupportedException();

        public List<SinglePool> GetAsPools(bool enabledOnly, SwitchingProfile switchingProfile) => throw new NotSupportedException();
    }
}
