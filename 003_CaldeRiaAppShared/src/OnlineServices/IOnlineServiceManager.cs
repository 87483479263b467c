/*
 * Declares access to online mining service entries: lookup by provider and algorithm or by custom
 * URL, an entry list, per-entry profit figures, algorithm-to-API name maps, and conversion of
 * entries into pools. Run and UpdateSingleOnlineStatsAsync are the update entry points.
 */
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.ProfitSwitching;
using CaldeRia.App.Shared.ProfitSwitching.Profile;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Mining.OnlineServices;
using CaldeRia.Infrastructure.Mining.Pools;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.OnlineServices
{
    public interface IOnlineServiceManager
    {
        string PatternAlgorithm { get; }
        string PatternRegion { get; }
        bool CanShowEntry(IProfitProfile profile, string entryAlgorithm);
        OnlineServiceEntry GetCustomEntry(string customUrl);
        OnlineServiceEntry GetEntry(OnlineServiceType provider, string algorithm);
        List<OnlineServiceEntry> GetEntryListCopy();
        void Run();
        void UpdateSingleOnlineStatsAsync(OnlineServiceType onlineServiceProvider);
        /// <summary>
        /// zeroIfHighVolatility defaults to true, so a caller that wants the figure without that
        /// switch applied must pass false.
        /// </summary>
        double GetEffectiveBtcPerMhsPerDay(OnlineServiceEntry entry, bool zeroIfHighVolatility = true);
        Dictionary<string, string> GetEffectiveAlgorithmApiMap(OnlineServiceType serviceType, bool includeAllAlgorithms = false);
        /// <summary>
        /// requireEnabledForProfitSwitching has no default, while the third argument defaults to
        /// true and so includes user-defined online services unless it is set to false.
        /// </summary>
        List<SinglePool> GetAllEnabledPools(bool requireEnabledForProfitSwitching, SwitchingProfile switchingProfile, bool includeUserDefinedOnlineServices = true);
        PoolService FindByUrl(string url, string coinAlgorithm, OnlineServiceType serviceType);
        List<SinglePool> GetAsPools(bool enabledOnly, SwitchingProfile switchingProfile);
    }
}
