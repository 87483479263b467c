using System;
using System.Collections.Generic;
using CaldeRia.App.Shared.Coins.CoinStatServices.Adapters;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Mining.CoinStatServices;
using BriraRex.Json;
using Newtonsoft.Json.Linq;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Web;

/// <summary>
/// CoinWarz coin statistics adapter, with results cached for 15 seconds and downloads further
/// limited by a timed blocker.
/// </summary>
internal sealed class CoinWarzStatAdapter : CoinStatAdapterBase, ICoinStatAdapter
{
    private static Dictionary<string, string> exchangeNameMap;
    private LazyCache<List<CoinStats>> statsCache = new LazyCache<List<CoinStats>>(TimeSpan.FromSeconds(15), null, false);
    private TimedBlocker downloadBlocker = new TimedBlocker(4, 0);
    private ConfigData configData = ObjectContainer.Get<ConfigData>();

    /// <summary>
    /// Maps exchange names as they appear in the CoinWarz data to the names used here; several
    /// entries map a name to itself.
    /// </summary>
    static CoinWarzStatAdapter()
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add(StringLookup.cfb(-1010758155), StringLookup.cfb(-1010758155));
        dictionary.Add(StringLookup.cfb(-1010758174), StringLookup.cfb(-1010758250));
        dictionary.Add(StringLookup.cfb(-1010758267), StringLookup.cfb(-1010758221));
        dictionary.Add(StringLookup.cfb(-1010758240), StringLookup.cfb(-1010758240));
        dictionary.Add(StringLookup.cfb(-1010758310), StringLookup.cfb(-1010758310));
        dictionary.Add(StringLookup.cfb(-1010758316), StringLookup.cfb(-1010758316));
        dictionary.Add(StringLookup.cfb(-1010758322), StringLookup.cfb(-1010735190));
        dictionary.Add(StringLookup.cfb(-1010758277), StringLookup.cfb(-1010758277));
        dictionary.Add(StringLookup.cfb(-1010758293), StringLookup.cfb(-1010758376));
        dictionary.Add(StringLookup.cfb(-1010758381), StringLookup.cfb(-1010758381));
        dictionary.Add(StringLookup.cfb(-1010758399), StringLookup.cfb(-1010758399));
        dictionary.Add(StringLookup.cfb(-1010758351), StringLookup.cfb(-1010758351));
        dictionary.Add(StringLookup.cfb(-1010758355), StringLookup.cfb(-1010758355));
        dictionary.Add(StringLookup.cfb(-1010758436), StringLookup.cfb(-1010758436));
        dictionary.Add(StringLookup.cfb(-1010758450), StringLookup.cfb(-1010758450));
        exchangeNameMap = dictionary;
    }

    public CoinWarzStatAdapter() : base(exchangeNameMap)
    {
    }

    public List<CoinStats> GetCoinStats()
    {
        // The cache serves at most one download attempt every 15 seconds, and the blocker can
        // still turn that attempt into a null result.
        return statsCache.Get(() => DownloadCoinStats(), false);
    }

    public string GetApiInfo(string apiKey)
    {
        // The API key is inserted into the request address as given, without escaping.
        string text = new WebDownloader(string.Format(StringLookup.cfb(-1010758414), apiKey), null).GetString(true);
        // This default text is returned when the response is empty or cannot be parsed.
        string result = StringLookup.cfb(-1010758466);
        try {
            if (!string.IsNullOrEmpty(text)) {
                JObject json = JObject.Parse(text);
                int firstCount = json[StringLookup.cfb(-1010758485)].Value<int>(StringLookup.cfb(-1010758490));
                int secondCount = json[StringLookup.cfb(-1010758485)].Value<int>(StringLookup.cfb(-1010758578));
                result = StringLookup.cfb(-1010758552) + firstCount.ToString() + StringLookup.cfb(-1010758636) + secondCount.ToString();
            }
        }
        catch (Exception ex) {
            // Parse failures are logged and swallowed, so callers always get a string back.
            Logger.LogException(ex, false, StringLookup.cfb(-1010758606), false, true);
        }
        return result;
    }

    /// <summary>
    /// Returns null when the blocker refuses the download, the response is empty, the success flag
    /// is false, or parsing throws partway.
    /// </summary>
    private List<CoinStats> DownloadCoinStats()
    {
        CoinStats coinStats;
        string text = string.Empty;
        List<CoinStats> coinStatsList = null;
        try {
            // The blocker limits how often the remote service is hit, independently of the 15
            // second cache.
            if (downloadBlocker.TryPass()) {
                text = new WebDownloader(string.Format(StringLookup.cfb(-1010760750), configData.CoinSettings.CoinWarzApiKey), null).GetString(true);
                Logger.LogMessage(StringLookup.cfb(-1010760821) + (text != null ? text.Length.ToString() : string.Empty));
                if (!string.IsNullOrEmpty(text)) {
                    coinStatsList = new List<CoinStats>();
                    JObject json = JObject.Parse(text);
                    // When the response reports failure, null is returned and the list created
                    // just above is discarded.
                    if (!json.Value<bool>(StringLookup.cfb(-1010760868))) {
                        return null;
                    }
                    foreach (JObject item in (IEnumerable<JToken>)json[StringLookup.cfb(-1010758485)]) {
                        string rawAlgorithm = item.GetString(StringLookup.cfb(-1010760886));
                        string algorithm = bur(rawAlgorithm);
                        string shortName = item.GetString(StringLookup.cfb(-1010760838));
                        coinStats = CoinStatsFactory.CreateCoinStats(shortName, algorithm, rawAlgorithm, CoinStatProvider.CoinWarz, null);
                        coinStats.Name = item.GetString(StringLookup.cfb(-1010760856));
                        coinStats.Blocks = item.GetInt(StringLookup.cfb(-1010760857));
                        coinStats.Difficulty = item.GetDouble(StringLookup.cfb(-1010760952));
                        coinStats.Reward = item.GetDouble(StringLookup.cfb(-1010760903));
                        coinStats.MinBlockTimeSec = item.GetDouble(StringLookup.cfb(-1010760917));
                        // Network hash rate is not read from this source and is always stored as
                        // zero.
                        coinStats.NetworkHashRate = 0;
                        coinStats.PriceRelativeBtc = item.GetDouble(StringLookup.cfb(-1010761004));
                        coinStats.Exchange = item.GetString(StringLookup.cfb(-1010579267));
                        // This one coin is priced at exactly 1 relative to BTC, whatever the feed
                        // says.
                        if (shortName == StringLookup.cfb(-1010757873)) {
                            coinStats.PriceRelativeBtc = 1;
                        }
                        coinStatsList.Add(coinStats);
                    }
                }
            }
        }
        catch (Exception ex) {
            // The raw response text is added to the log to help diagnose parse failures.
            Logger.LogException(ex, false, StringLookup.cfb(-1010761017) + text, false, true);
            // After a failed attempt the blocker lets the next call through instead of waiting out
            // its interval.
            downloadBlocker.AllowNextPass();
        }
        return coinStatsList;
    }

    public string GetWebSite()
    {
        return StringLookup.cfb(-1010761066);
    }
}
