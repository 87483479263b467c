/*
 * Supplies pool statistics and pool-generation settings for regional pool servers. Statistics come
 * from a fetcher under the WhatToMine service type and pass through a cache. Users can pick Asia
 * or Europe, with Europe as the default. UpdateGeneratePoolProperties turns the chosen region into
 * a server code and fills in a default password when none is set.
 */
using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Engines.Bitcoin;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Mining.OnlineServices;
using CaldeRia.Infrastructure.Mining.Pools;
using CaldeRia.Infrastructure.Shared;
using GARVARO.Infrastructure;

#pragma warning disable CS1591

internal sealed class RegionalPoolService : OnlineServiceBase
{
    private OnlineServiceFetcher2 _MPoolService;
    
    /// <summary>
    /// Maps each region to the code written into RegionReplacement; NorthAmerica has a code here
    /// but is not offered by GetRegions.
    /// </summary>
    private  Dictionary<MiningRegion, string> _regions = new Dictionary<MiningRegion, string>()
    {
        {
            MiningRegion.Asia,
            "asia1"
        },
        {
            MiningRegion.Europe,
            "eu1"
        },
        {
            MiningRegion.NorthAmerica,
            "us1"
        }
    };

    private LazyCache<List<OnlineServiceEntry>> _cachedEntries;
    
    public override List<OnlineServiceEntry> GetServiceStats()
    {
        return _cachedEntries.Get(GetServiceStatsImpl, false);
    }

    private List<OnlineServiceEntry> GetServiceStatsImpl()
    {
        return _MPoolService.ServiceStats(StringLookup.String(-1010776859), OnlineServiceType.WhatToMine, new MetricPrefixSets(), null);
    }

    public override List<MiningRegion> GetRegions()
    {
        return new List<MiningRegion>() { MiningRegion.Asia, MiningRegion.Europe };
    }

    public override MiningRegion GetDefaultRegion()
    {
        return MiningRegion.Europe;
    }
    
    public override void UpdateGeneratePoolProperties(GeneratePoolProperties properties, MiningRegion region, PoolService poolService)
    {
        // An unmapped region falls back to the default region's code, so Europe yields "eu1".
        if (_regions.TryGetValue(region, out var regionCode)
            || _regions.TryGetValue(GetDefaultRegion(), out regionCode))
        {
            properties.RegionReplacement = regionCode;
        }
        
        // A caller-supplied password is kept; only a null or empty one is replaced.
        if (string.IsNullOrEmpty(properties.Password))
        {
            properties.Password = StringLookup.String(-1010776912);
        }
    }
}
