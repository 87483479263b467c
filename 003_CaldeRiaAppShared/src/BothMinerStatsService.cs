using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Mining;
using CaldeRia.Infrastructure.Mining.OnlineServices;
using CaldeRia.Infrastructure.Mining.Pools;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Web;

/// <summary>
/// Entries are built only for algorithms the coin store recognises; anything else in the service
/// response is dropped.
/// </summary>
internal sealed class BothMinerStatsService : OnlineServiceBase
{
    private LazyCache<List<OnlineServiceEntry>> LazyServiceStats;

    private ICoinStore CoinStore;
    private Dictionary<MiningRegion, string> RegionReplacements;
    public BothMinerStatsService(
        ICoinStore coinStore) : base(OnlineServiceType.BothMiner, null, null)
    {
        // Stats stay cached for fifteen minutes, so the service is fetched at most once per
        // window.
        this.LazyServiceStats = new LazyCache<List<OnlineServiceEntry>>(TimeSpan.FromMinutes(15));
        this.CoinStore = coinStore;
        this.RegionReplacements = new Dictionary<MiningRegion, string>()
        {
            {MiningRegion.Europe, "europe."},
            {MiningRegion.America, "us."},
            {MiningRegion.Japan, "japan."},
        };
    }

    public override List<OnlineServiceEntry> GetServiceStats()
    {
        return LazyServiceStats.Get(LoadOnlineServiceEntries, false);
    }

    /// <summary>
    /// Never throws: any download or parse failure is logged and yields an empty or partial list.
    /// </summary>
    public List<OnlineServiceEntry> LoadOnlineServiceEntries()
    {
        var res = new List<OnlineServiceEntry>();

        try
        {
            string str = new WebDownloader("https://api.bothminer.com/info?api_key=YOUR_API_KEY", null).GetString(true);
            if (!string.IsNullOrEmpty(str))
            {
                dynamic dynObj = Newtonsoft.Json.Linq.JObject.Parse(str);
                if (dynObj?.mners != null)
                {
                    foreach (dynamic mner in dynObj.mners)
                    {
                        var algoName = (string)mner.algo;
                        // The service spells this algorithm with a hyphen, so it is mapped to the
                        // name the coin store is looked up by.
                        if (algoName == "X16RV-2")
                        {
                            algoName = "X16RV2";
                        }

                        var coinAny = CoinStore.GetAnyCoinByName(algoName);
                            
                        if (coinAny != null)
                        {
                            var newEntry = new OnlineServiceEntry("BothMiner", OnlineServiceType.BothMiner);

                            // Revenue is scaled by 1,000,000 and by 86,400 seconds, so a value of
                            // 1e-12 becomes 0.0864 BTC per MH/s per day.
                            newEntry.BtcPerMhsPerDay = (double)(mner.revenue.value * 1000000 * 3600 * 24);
                            newEntry.Algorithm = coinAny.Algorithm; ;
                            newEntry.Miners = (int)mner.beta;
                            newEntry.PoolHashrate = (double)mner.hashrate.value;
                            newEntry.HasPoolInfo = true;

                            res.Add(newEntry);
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex, false, "", false, true);
        }

        return res;
    }
    
    public override List<MiningRegion> GetRegions()
    {
        return new List<MiningRegion>()
        {
            MiningRegion.All,
            MiningRegion.Asia,
            MiningRegion.America,
            MiningRegion.Europe,
        };
    }

    public override MiningRegion GetDefaultRegion()
    {
        return MiningRegion.All;
    }

   
    public override void UpdateGeneratePoolProperties(GeneratePoolProperties props, MiningRegion region, PoolService service)
    {
        // The Contains check keeps the prefix from being added twice when the template already
        // carries it.
        if (props.WorkerTemplate != null && !props.WorkerTemplate.Contains("ALL_"))
        {
            props.WorkerTemplate = "ALL_" + props.WorkerTemplate;
        }

        string val;
        // The default region is All, which has no entry, so unmapped regions such as Asia leave
        // RegionReplacement unchanged.
        if (RegionReplacements.TryGetValue(region, out val) || RegionReplacements.TryGetValue(GetDefaultRegion(), out val))
        {
            props.RegionReplacement = val;
        }
    }

    /// <summary>
    /// Null names are returned as they are; names already containing the prefix are left alone.
    /// </summary>
    public override string UpdateWorkerName(string workerName)
    {
        if (workerName != null && !workerName.Contains("ALL_"))
        {
            workerName = "ALL_" + workerName;
        }
        return workerName;
    }
}
