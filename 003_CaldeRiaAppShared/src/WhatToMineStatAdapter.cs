using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.Coins.CoinStatServices.Adapters;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Mining.CoinStatServices;
using BriraRex.Json;
using Newtonsoft.Json.Linq;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using GARVARO.Infrastructure.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using CaldeRia.Infrastructure.Mining.SystemDetails;
using CaldeRia.Infrastructure.Mining.SystemOverview;
using CaldeRia.Infrastructure.Mining;

internal sealed class WhatToMineStatAdapter : CoinStatAdapterBase, ICoinStatAdapter
{
    /// <summary>
    /// Results are reused for 15 seconds, so repeated GetCoinStats calls within that window make no
    /// new downloads.
    /// </summary>
    private LazyCache<List<CoinStats>> _latestData = new LazyCache<List<CoinStats>>(TimeSpan.FromSeconds(15));
    private ServiceDataLoader<CoinStatProviderDetails> dl = new ServiceDataLoader<CoinStatProviderDetails>();

    private ICoinStore _coinStore = ObjectContainer.Get<ICoinStore>();
    private ConfigData _cfg = ObjectContainer.Get<ConfigData>();

    /// <summary>
    /// Refreshed provider details are handed to dl, whose ProcessData handler reloads the coin name
    /// mappings.
    /// </summary>
    public WhatToMineStatAdapter() : base(null)
    {
        dl.ProcessData += Dl_ProcessData;
        dl.Init("WhatToMine", GetType(), "Loading 7 days data from WhatToMine...", DetailsStore.DownloadedDetails?.WhatToMine, true);

        DetailsStore.DetailsUpdated += OnRemoteDetailsUpdated;
    }

    public List<CoinStats> GetCoinStats()
    {
        return _latestData.Get(LoadCoinStats, false);
    }

    public string GetApiInfo(string miningAlgo)
    {
        return null;
    }

    /// <summary>
    /// Returns whatever was gathered before a failure. A bad user URL is only logged and skipped,
    /// while an error in the two main feeds ends loading early.
    /// </summary>
    private List<CoinStats> LoadCoinStats()
    {
        List<string> urls;
        List<CoinStats> data = null;

        try
        {
            data = new List<CoinStats>();

            // The last argument selects the file slot for WriteToFile. User and predefined URLs
            // pass -1, so their responses are never written.
            Load("http://whattomine.com/coins.json", ref data, 0);
            Load("http://whattomine.com/calculators.json", ref data, 1);

            urls = new List<string>();

            if(!string.IsNullOrWhiteSpace(_cfg.CoinSettings.WhatToMineUserDefinedUrls))
                urls = _cfg.CoinSettings.WhatToMineUserDefinedUrls.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();

            var details = dl.LatestData;

            if(details?.PredefinedCoinUrls != null)
            {
                foreach(string predefURL in details.PredefinedCoinUrls)
                {
                    // A predefined URL that the user already listed is loaded once, not twice.
                    if(!urls.Contains(predefURL))
                    {
                        urls.Add(predefURL);
                    }
                }
            }

            foreach(string url in urls)
            {
                try
                {
                    Load(url, ref data, -1);
                }
                catch(Exception ex)
                {
                    Logger.LogException(ex, false, "Loading url " + url, false, true);
                }
            }
        }
        catch(Exception ex)
        {
            Logger.LogException(ex, false, "Loading WhatToMine data", false, true);
        }

        return data;
    }

    private void Load(string url, ref List<CoinStats> data, int ver)
    {
        WebDownloader wd = new WebDownloader(url, null);
        string downloadedData = wd.GetString(true);

        if(!string.IsNullOrEmpty(downloadedData))
        {
            if (JObject.Parse(downloadedData)["coins"] == null)
            {
                JObject obj = JObject.Parse(downloadedData);

                CoinStats s = Parse(obj, ((dynamic)obj).coin_type);

                if (s != null)
                    data.Add(s);
            }
            else
            {
                var arr = JObject.Parse(downloadedData)["coins"];
                // Each property of "coins" is one coin, and the property name is used as the coin
                // name.
                foreach (dynamic o in arr)
                {
                    JObject coin = o.Value;
                    string curr = o.Name;

                    //Check is this to be blacklisted
                    if (_coinStore.IsBlacklisted(curr))
                        continue;

                    CoinStats s = Parse(coin, curr);

                    if (s != null)
                        data.Add(s);
                }

                if(ver != -1)
                    WriteToFile(ver, downloadedData);
            }
        }
    }

    private CoinStats Parse(JObject coin, string name)
    {
        dynamic data = coin;
        string tag = data.tag;
        string mappedName = MapCoinName(tag);
        string algo = (string)data.algorithm;

        // The factory receives the provider's IgnoreCoins list. A null Algorithm is how a rejected
        // or unknown coin is reported.
        CoinStats stats = CoinStatsFactory.CreateCoinStats(mappedName, algo, algo, CoinStatProvider.WhatToMine, dl?.LatestData?.IgnoreCoins);

        //If algorithm is not defined - ignore this coin
        if(stats.Algorithm == null)
            return null;

        stats.Name = name;
        stats.LinkId = data.id;

        stats.Blocks = data.block_time;
        stats.MinBlockTimeSec = data.block_time;
        // UseCurrentStats picks the live difficulty and reward. Otherwise the 24-hour averages are
        // used.
        stats.Difficulty = _cfg.CoinSettings.UseCurrentStats ? data.difficulty : data.difficulty24;
        stats.Reward = _cfg.CoinSettings.UseCurrentStats ? data.block_reward : data.block_reward24;

        //This one is the same independent of current and 24h settings
        double priceStats = data.exchange_rate;

        if (data.symbol == Constants.BTC)
        {
            stats.PriceRelativeBtc = ConvertToBtc(priceStats);
        }
        else
            stats.PriceRelativeBtc = priceStats;

        try
        {
            // A nethash that is missing or not numeric leaves NetworkHashRate at its default
            // instead of dropping the whole coin.
            stats.NetworkHashRate = Convert.ToDouble((decimal)data.nethash);
        }
        catch (Exception)
        {
        }

        stats.Exchange = string.Empty;
        stats.ExchangeVolumeBtc = JsonHelper.ToDouble(data.exchange_vol);

        // The aggregator is built only to use its volume threshold. Coins below it are still
        // returned, but flagged with NoVolumeComply.
        ExchangeRateAggregator exchangeSettings = new ExchangeRateAggregator(null, default(CoinExchangeRateMode), null, null);

        if (!exchangeSettings.PassesVolumeFilter(stats.ExchangeVolumeBtc))
            stats.NoVolumeComply = true;

        // Bitcoin is priced at exactly 1 relative to itself, whatever exchange_rate reported.
        if (tag == Constants.BTC)
            stats.PriceRelativeBtc = 1;

        return stats;
    }

    /// <summary>
    /// The value is scaled by the cached BTC stats from the coin store. It returns 0 when no BTC
    /// stats are available yet.
    /// </summary>
    private double ConvertToBtc(double satoshi)
    {
        var btc = _coinStore.GetStats(_coinStore.GetCoinByName(Constants.BTC, CoinStatProvider.WhatToMine.ToString()), false);

        if(btc != null)
            return satoshi * btc.PriceRelativeBtc;

        return 0;
    }

    public string GetWebSite()
    {
        return $"https://www.whattomine.com/";
    }

    public override bool SupportsCalcUrl()
    {
        return true;
    }

    public override string GetCalcUrl(CoinStats coinStats, double selfHashrateMHs, double powerUsageWatts, double pricePerKWh)
    {
        // LinkId comes from the coin's "id" field. Without it no calculator link can be built, so
        // null is returned.
        if(!string.IsNullOrEmpty(coinStats.LinkId))
        {
            string format = "https://whattomine.com/coins/{0}?hr={1}&p={2}&fee=0.0&cost={3}&cost_currency=USD&hcost=0.0&hashrate=&span_br=&span_d={4}&span_m=Day&commit=Calculate";

            // Values are formatted with a dot separator and without exponent notation, so the
            // query string does not depend on the current culture. For example, 1234.5 with two
            // digits gives "1234.50".
            string stringArg1 = FormatHelper.FormatDoubleNonScientificForceDot(selfHashrateMHs, 2);
            string stringArg2 = FormatHelper.FormatDoubleNonScientificForceDot(coinStats.Reward, 2);
            string stringArg3 = FormatHelper.FormatDoubleNonScientificForceDot(coinStats.Difficulty, 2);
            string stringArg4 = FormatHelper.FormatDoubleNonScientificForceDot(powerUsageWatts, 0);
            string stringArg5 = FormatHelper.FormatDoubleNonScientificForceDot(pricePerKWh, 3);

            return string.Format(format, coinStats.LinkId, stringArg1, stringArg4, stringArg5, string.Empty);
        }
        else
        {
            return null;
        }
    }

    private void Dl_ProcessData(object sender, CoinStatProviderDetails e)
    {
        LoadMappings(e?.GetMappings());
    }

    private void OnRemoteDetailsUpdated(object sender, EventArgs e)
    {
        // Passes the WhatToMine part of newly downloaded details to dl, which decides whether to
        // load it again.
        dl.ConsiderLoad(DetailsStore.DownloadedDetails?.WhatToMine, null);
    }
}
