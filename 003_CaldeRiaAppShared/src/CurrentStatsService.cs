using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Mining.OnlineServices;
using GARVARO.Infrastructure;
using System;
using System.Collections.Generic;

/// <summary>
/// Online service entry for MiningBlackRock, with its pool list cached for 15 seconds.
/// </summary>
internal sealed class CurrentStatsService : OnlineServiceBase
{
    private OnlineServiceFetcher fetcher = new OnlineServiceFetcher();

    private ConfigData configData = ObjectContainer.Get<ConfigData>();

    private LazyCache<List<OnlineServiceEntry>> statsCache = new LazyCache<List<OnlineServiceEntry>>(TimeSpan.FromSeconds(15), null, false);

    public CurrentStatsService() : base(OnlineServiceType.MiningBlackRock, StringLookup.cfb(-1010776555), null)
    {
    }

    public override List<OnlineServiceEntry> GetServiceStats()
    {
        // Within the 15 second cache window, repeated calls return the same list without fetching
        // again.
        return statsCache.Get(() => FetchStats(), false);
    }

    private List<OnlineServiceEntry> FetchStats()
    {
        // The UseCurrentStats setting chooses which of two addresses the pool entries are read
        // from.
        if (configData.CoinSettings.UseCurrentStats) {
            return fetcher.FetchPoolEntries(StringLookup.cfb(-1010776523), OnlineServiceHelper.GetDisplayName(OnlineServiceType.MiningBlackRock), OnlineServiceType.MiningBlackRock);
        }
        else {
            return fetcher.FetchPoolEntries(StringLookup.cfb(-1010776594), OnlineServiceHelper.GetDisplayName(OnlineServiceType.MiningBlackRock), OnlineServiceType.MiningBlackRock);
        }
    }
}
