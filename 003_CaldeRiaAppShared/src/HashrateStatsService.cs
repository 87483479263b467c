/*
 * Downloads a JSON status document, reads the first element of one array in it, and turns that
 * element into a single OnlineServiceEntry carrying a daily BTC-per-MH/s figure, a miner count and
 * a pool hashrate. GetServiceStats goes through a 15-second cache that calls GetServiceStatsImpl
 * only when the cached list is stale. Any download or parse failure is logged and an empty list is
 * returned.
 */
using Newtonsoft.Json.Linq;
using GARVARO.Infrastructure.Web;

using System;
using System.Collections.Generic;

using CaldeRia.Infrastructure;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Mining.OnlineServices;
using CaldeRia.Infrastructure.Mining.Pools;
using CaldeRia.Infrastructure.Shared;
using GARVARO.Infrastructure;

#pragma warning disable CS1591

internal sealed class HashrateStatsService : OnlineServiceBase
{
    // Cache online service entries for 15 seconds
    private LazyCache<List<OnlineServiceEntry>> _cachedEntries = new LazyCache<List<OnlineServiceEntry>>(TimeSpan.FromSeconds(15), null, false);
    public HashrateStatsService() : base(OnlineServiceType.YiiMp, StringLookup.String(-1010777444), null) {}
    
    public override List<OnlineServiceEntry> GetServiceStats() => _cachedEntries.Get(GetServiceStatsImpl, false);

    private List<OnlineServiceEntry> GetServiceStatsImpl()
    {
        var stats = new List<OnlineServiceEntry>();
        
        // An empty download skips parsing and returns an empty list.
        try
        {
            var json = new WebDownloader(StringLookup.String(-1010777411), null).GetString(true);
            if (!string.IsNullOrEmpty(json))
            {
                JObject statusObject = JObject.Parse(json);
             
                if (statusObject != null)
                {
                    var entry = new OnlineServiceEntry(OnlineServiceHelper.GetDisplayName(OnlineServiceType.YiiMp), OnlineServiceType.YiiMp);


                    // Computes field / 2^13 * 86400 / 10^8, where 24 * 3600 is seconds per day; a
                    // field value of 1 gives 86400 / 8192 / 10^8 ≈ 1.05e-7.
                    entry.BtcPerMhsPerDay = (1.0 / Math.Pow(2, 13)) * 24 * 3600 * (double)statusObject[StringLookup.String(-1010777493)][0][StringLookup.String(-1010777476)] / (Math.Pow(10, 8));

                    // A missing or non-numeric field throws, and the entry is discarded because it
                    // is added only after every field is set.
                    entry.Miners = (int)statusObject[StringLookup.String(-1010777493)][0][StringLookup.String(-1010777570)];
                    entry.PoolHashrate = (double)statusObject[StringLookup.String(-1010777493)][0][StringLookup.String(-1010777588)];
                    
                    entry.Algorithm = StringLookup.String(-1010758355);
                    entry.HasPoolInfo = true;

                    stats.Add(entry);
                }
            }
        }
        catch (Exception ex)
        {
            // Exceptions are swallowed, so callers see an empty list rather than an error.
            Logger.LogException(ex, true, null, false, true);
        }

        return stats;
    }

    public override bool IsConfigurable() => false;
}
