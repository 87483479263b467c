using System;
using System.Collections.Generic;
using GARVARO.Infrastructure;
using Newtonsoft.Json.Linq;
using CaldeRia.Components.OnlineServices;
using CaldeRia.Infrastructure.Intelligence;
using ACBM = CaldeRia.Components.AppContext;

/// <summary>
/// Fetches profitability figures for CcMiner algorithms, keeping only algorithms found in the local
/// map.
/// </summary>
internal sealed class OnlineProfitabilityService : OnlineServiceBase {
    /// <summary>
    /// Results are reused for fifteen seconds, so repeated LoadEntries calls within that window
    /// skip the HTTP request.
    /// </summary>
    private LazyCache<List<OnlineServiceEntry>> entryCache = new LazyCache<List<OnlineServiceEntry>>(TimeSpan.FromSeconds(15), null, false);

    public OnlineProfitabilityService() : base(OnlineServiceType.CcMiner, StringLookup.cxm(-1533229574), null) {
    }

    public override List<OnlineServiceEntry> LoadEntries() {
        return this.entryCache.Get(() => this.ParseEntries(StringLookup.cxm(-1533229631)));
    }

    public List<OnlineServiceEntry> ParseEntries(String url) {
        List<OnlineServiceEntry> result = new List<OnlineServiceEntry>();
        try {
            Dictionary<String, String> algorithmMap = ACBM.jya().kav().lic(OnlineServiceType.CcMiner);
            HttpFetcher fetcher = new HttpFetcher(url);
            String json = fetcher.btj(true);
            if (!String.IsNullOrEmpty(json)) {
                dynamic root = JObject.Parse(json);
                foreach (dynamic item in root[StringLookup.cxm(-1533229698)]) {
                    OnlineServiceEntry entry = new OnlineServiceEntry(OnlineServiceHelper.laz(OnlineServiceType.CcMiner), OnlineServiceType.CcMiner);
                    entry.BtcPerMhsPerDay = (double)item[StringLookup.cxm(-1533220409)];
                    // Entries whose algorithm has no local mapping are dropped after their rate
                    // has already been read.
                    if (algorithmMap.ContainsKey((String)item[StringLookup.cxm(-1533229715)])) {
                        entry.Algorithm = algorithmMap[(String)item[StringLookup.cxm(-1533229715)]];
                        // Rates are divided by one thousand, so a listed 2.5 becomes 0.0025 per
                        // MH/s per day.
                        entry.BtcPerMhsPerDay = entry.BtcPerMhsPerDay / 1000;
                        result.Add(entry);
                    }
                }
            }
        }
        catch (Exception ex) {
            // Any fetch or parse failure is logged and returns the entries gathered so far,
            // possibly none.
            Logger.LogException(ex, false, StringLookup.cxm(-1533229738));
        }
        return result;
    }
}
