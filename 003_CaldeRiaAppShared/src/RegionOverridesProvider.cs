using System;
using System.Collections.Generic;
using System.Linq;
using CaldeRia.App.Shared.OnlineServices;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Mining;
using CaldeRia.Infrastructure.Mining.OnlineServices;
using CaldeRia.Infrastructure.Mining.Pools;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Web;

/// <summary>
/// Profitability comes from the shared fetcher, while this class adapts pool settings for its
/// region hosts.
/// </summary>
internal sealed class RegionOverridesProvider : OnlineServiceBase
{
    private OnlineServiceFetcher2 ServiceFetcher;
    private ConfigData ConfigData;
    private Dictionary<MiningRegion, string> RegionReplacements;
    private LazyCache<List<OnlineServiceEntry>> LazyServiceStats;

    public RegionOverridesProvider(
        OnlineServiceFetcher2 serviceFetcher,
        ConfigData configData)
    {
        this.LazyServiceStats = new LazyCache<List<OnlineServiceEntry>>(TimeSpan.FromMinutes(15));
        this.ServiceFetcher = serviceFetcher;
        this.ConfigData = configData;
        this.RegionReplacements = new Dictionary<MiningRegion, string>()
        {
            {MiningRegion.Europe, "eu."},
            {MiningRegion.America, "us."},
            {MiningRegion.Asia, "asia."},
        };
    }

    public override List<OnlineServiceEntry> GetServiceStats()
    {
        return LazyServiceStats.Get(GetServiceStatsInt, false);
    }

    private List<OnlineServiceEntry> GetServiceStatsInt()
    {
        return ServiceFetcher.GetServiceStatsLocal("fire", OnlineServiceType.Profitability, null, null);
    }

    public override List<MiningRegion> GetRegions()
    {
        return new List<MiningRegion>()
        {
            MiningRegion.All,
            MiningRegion.Europe,
            MiningRegion.America,
            MiningRegion.Asia
        };
    }
    
    public override MiningRegion GetDefaultRegion()
    {
        return MiningRegion.All;
    }


    public override void UpdateGeneratePoolProperties(GeneratePoolProperties props, MiningRegion region, PoolService service)
    {
        string val;
        // All is not in the map, so both lookups fail for it and any earlier RegionReplacement is
        // kept.
        if (RegionReplacements.TryGetValue(region, out val) || RegionReplacements.TryGetValue(GetDefaultRegion(), out val))
        {
            props.RegionReplacement = val;
        }

        // With no region host, the region placeholder and its trailing dot are removed so the URL
        // keeps a valid host name.
        if (String.IsNullOrEmpty(props.RegionReplacement))
        {
            // UrlTemplate must not be null when this runs, or Replace throws.
            props.UrlTemplate = props.UrlTemplate.Replace(
                ObjectContainer.Get<IOnlineServiceManager>().PatternRegion + ".",
                string.Empty); //remove '.'
        }

        // This overwrites any password already set in the generated pool settings.
        if (ConfigData.ProfitSwitchingSettings.SelectBtcPayout)
        {
            props.Password = "c=BTC";
        }
    }
}
