using System;
using System.Collections.Generic;
using CaldeRia.App.Shared.Coins.CoinStatServices.Adapters;
using CaldeRia.App.Shared.Settings;
using Newtonsoft.Json.Linq;
using GARVARO.Infrastructure;
using CaldeRia.Infrastructure.Components.Currency;
using GARVARO.Infrastructure.Utils;
using CaldeRia.Infrastructure.Mining.CoinStatServices.Exchanges;
using CaldeRia.Infrastructure.Mining.SystemDetails;
using CaldeRia.Infrastructure.Mining.SystemOverview;
using GARVARO.Infrastructure.Web;
using BriraRex.Json;

/// <summary>
/// Adapter for the coin-stats service: results are cached for 15 seconds, and a request with the
/// user's API key is tried before falling back to shared service data.
/// </summary>
internal sealed class CoinToMineStatAdapter : CoinStatAdapterBase, ICoinStatAdapter
{
    /// <summary>
    /// Maps exchange types to the names the service uses for them; it is filled once in the static
    /// constructor.
    /// </summary>
    static Dictionary<ExchangeType, string> exchangeMap;

    LazyCache<List<CoinStats>> statCache = new LazyCache<List<CoinStats>>(TimeSpan.FromSeconds(15));
    /// <summary>
    /// Gates requests that use the API key; it is separate from the gate for the public path, so
    /// each path is throttled on its own schedule.
    /// </summary>
    TimedBlocker authBlocker = new TimedBlocker(maxPassCount: 0, timeoutInSec: 5);
    TimedBlocker publicBlocker = new TimedBlocker();
    int authFetchTimeoutInSec = 300;

    ServiceDataLoader<CoinStatProviderDetails> detailsLoader = new ServiceDataLoader<CoinStatProviderDetails>();
    ConfigData config = ObjectContainer.Get<ConfigData>();

    static CoinToMineStatAdapter()
    {
        var dict = new Dictionary<ExchangeType, string>();

        dict.Add(ExchangeType.bittrex, "bittrex");
        dict.Add(ExchangeType.hitbtc, "hitBtc");
        dict.Add(ExchangeType.binance, "binance");
        dict.Add(ExchangeType.poloniex, "poloniex");

        exchangeMap = dict;
    }

    public CoinToMineStatAdapter() : base(null)
    {
        this.detailsLoader.ProcessData += this.HandleProviderDetails;
        // The provider-details loader is wired up before the first load so that
        // HandleProviderDetails receives the initial mappings as well as later updates.
        this.detailsLoader.Init("c2m", typeof(WhatToMineStatAdapter), "http://data-service.example/data/cointomine.json", DetailsStore.DownloadedDetails?.CoinToMine, true);
        DetailsStore.DetailsUpdated += (d, v) => {
            this.detailsLoader.ConsiderLoad(DetailsStore.DownloadedDetails?.CoinToMine, null);
        };
    }

    public List<CoinStats> GetCoinStats()
    {
        // useBackup is false, so a null result from the factory is returned to callers instead of
        // an older cached list.
        return this.statCache.Get(() => {
            List<CoinStats> list = null;
            try
            {
                var useAuth = !string.IsNullOrEmpty(this.config.CoinSettings.CoinToMineApiKey);
                // The keyed request is sent only when a key is set, the blocker lets it through
                // and the adapter has not timed out; otherwise control falls to the branch below.
                if (useAuth && this.authBlocker.TryPass() && !this.IsTimedOut(this.authFetchTimeoutInSec))
                {
                    //send request
                    list = new List<CoinStats>();
                    var url = String.Format("https://cointomine.com/api/new/api.php?type=public&api2=1&checkapi=1&apikey={0}",
                        this.config.CoinSettings.CoinToMineApiKey);
                    this.refreshServiceStats(url, ref list);
                }
                else if (useAuth || this.publicBlocker.TryPass())
                {
                    //send request
                    var response = this.GetServiceData(null);
                    if (response != null)
                    {
                        list = new List<CoinStats>();
                        this.handleParseResult(response, ref list);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
            return list;
        }, false);
    }

    private void refreshServiceStats(string url, ref List<CoinStats> statList)
    {
        var webDownloader = new WebDownloader(url);
        var resp = webDownloader.GetString(true);
        if (!string.IsNullOrEmpty(resp))
        {
            if (resp.Contains("wrong api key"))
            {
                // A rejected key gives null rather than an empty list, so the result reads as "no
                // data" and is not mistaken for a service with no coins.
                statList = null;
            }
            else
            {
                handleParseResult(resp, ref statList);
                // Special messages and the shared service data are updated only after a successful
                // parse; if parsing throws, neither step runs.
                this.extractSpecialCommunication(0, resp);
                this.updateServiceData(resp, null);
            }
        }
    }

    private void handleParseResult(string jsonResponse, ref List<CoinStats> statList)
    {
        var json = JObject.Parse(jsonResponse);
        foreach (var coinKey in json)
        {
            // Every top-level property is expected to hold an object; any other value makes the
            // cast throw, and the whole fetch then ends in the outer catch.
            var coinObject = (JObject)coinKey.Value;
            var stats = this.parseSingleStats(coinObject);
            if (stats != null)
            {
                statList.Add(stats);
            }
        }
    }

    private CoinStats parseSingleStats(JObject json)
    {
        dynamic coinTopTag = json;
        var symbol = (string)coinTopTag["tag"];

        var fullSymbol = this.GetCoinSymbol(symbol);

        var useCurrentStats = config.CoinSettings.UseCurrentStats;
        var rawName = (string)coinTopTag["name"];

        var stats = CoinStatsFactory.CreateCoinStats(rawName, fullSymbol, symbol, CoinStatProvider.c2m, null);
        // Coins whose algorithm the factory cannot resolve are dropped from the results.
        if (stats.Algorithm == null)
        {
            return null;
        }

        stats.Name = (string)coinTopTag["navbar_title"];
        // Entries whose title starts with the service's own name are skipped rather than treated
        // as coins.
        if (stats.Name != null && stats.Name.StartsWith("CoinToMine"))
        {
            return null;
        }
        stats.LinkWeb = (string)coinTopTag["URL"];
        stats.LinkBct = (string)coinTopTag["bctcoin"];
        stats.LinkTwitter = (string)coinTopTag["twitter"];
        stats.LinkDiscord = (string)coinTopTag["discord"];
        stats.Blocks = JsonHelper.GetInt(coinTopTag["blocks"]);
        stats.MinBlockTimeSec = Convert.ToDouble(JsonHelper.GetDouble(coinTopTag["estimated_rate"]));
        // UseCurrentStats chooses between live and estimated values; the same choice applies to
        // hash rate, volume, price and network hash rate below.
        stats.Difficulty = useCurrentStats ? JsonHelper.GetDouble(coinTopTag["difficulty"]) : JsonHelper.GetDouble(coinTopTag["estimated_difficulty"]);
        stats.Reward = JsonHelper.GetDouble(coinTopTag["reward"]);

        var unitOfMeasure = (string)coinTopTag["hashrate_units"];
        double hashRate = useCurrentStats ? JsonHelper.GetDouble(coinTopTag["hashrate"]) : JsonHelper.GetDouble(coinTopTag["estimated_hashrate"]);
        double exchangeRate = JsonHelper.GetDouble(coinTopTag["exchange_rate"]);
        double volume = useCurrentStats ? JsonHelper.GetDouble(coinTopTag["volume"]) : JsonHelper.GetDouble(coinTopTag["estimated_volume"]);
        double price = useCurrentStats ? JsonHelper.GetDouble(coinTopTag["price"]) : JsonHelper.GetDouble(coinTopTag["estimated_price"]);

        var exchangeRes = new ExchangeRateAggregator(exchangeMap, config.CoinSettings.CoinToMineExchangeRate, stats.ShortName, stats.Algorithm);
        exchangeRes.SetPrimaryExchange(new ExchangeRateSource(unitOfMeasure, hashRate, exchangeRate, volume, price));

        // BTC has no extra exchange quotes; its relative price is fixed at 1 further down.
        if (rawName != "BTC")
        {
            try
            {
                if (coinTopTag["exchanges"] != null)
                {
                    foreach (var coinKeyTag in coinTopTag["exchanges"])
                    {
                        unitOfMeasure = (string)coinKeyTag.Value["symbol"];
                        var currState = coinKeyTag.Value;
                        hashRate = JsonHelper.GetDouble(currState["hash_value"]);
                        exchangeRate = JsonHelper.GetDouble(currState["rate_value"]);
                        volume = JsonHelper.GetDouble(currState["volume_value"]);
                        price = JsonHelper.GetDouble(currState["price_value"]);
                        exchangeRes.AddExchange(new ExchangeRateSource(unitOfMeasure, hashRate, exchangeRate, volume, price));
                    }
                }
            }
            catch (Exception e1)
            {
                // A failure while reading exchange data is logged, but the coin is kept with
                // whatever exchanges were added before the failure.
                Logger.LogException(e1, false, "Search ExtentionCoinToMineApi");
            }
        }
        exchangeRes.ApplyToCoinStats(stats);
        if (stats.Exchange != null && stats.Exchange.Length > 1) {
            // Normalises the capitalisation of the exchange name, for example "BITTREX" becomes
            // "Bittrex". Names of one character are left as they are.
            stats.Exchange = stats.Exchange[0].ToString().ToUpper() + stats.Exchange.Substring(1).ToLower();
        }
        try
        {
            if (useCurrentStats)
            {
                stats.NetworkHashRate = Convert.ToDouble((decimal)coinTopTag["hashrate_value"]);
            }
            else
            {
                stats.NetworkHashRate = Convert.ToDouble((decimal)coinTopTag["estimate_value"]);
            }
        }
        catch (Exception) { }

        if (rawName == "BTC") {
            stats.PriceRelativeBtc = 1;
        }

        return stats;
    }

    public string GetApiInfo(string key)
    {
        return null;
    }

    public string GetWebSite()
    {
        return "https://cointomine.com/";
    }

    public override bool SupportsCalcUrl()
    {
        return true;
    }

    public override string GetCalcUrl(CoinStats stats, double hashRateInBtsPerSec, double powerInW, double electricityCostsInKwh)
    {
        if (!string.IsNullOrEmpty(stats?.ShortName))
        {
            var formatString = "https://cointomine.com/calculator/{0}?hash={1}&power={2}&coin_price={3}&coin_difficulty={4}&electric_cost={5}";

            // The hash rate is divided by one million, so 25,000,000 becomes "25.0000000" in the
            // link. The value is formatted with a forced dot so the URL does not depend on the
            // current culture.
            var hash = FormatHelper.FormatDoubleNonScientificForceDot(hashRateInBtsPerSec / 1000 / 1000, 7);
            var pow = FormatHelper.FormatDoubleNonScientificForceDot(powerInW, 0);
            // The coin_price parameter is given the block reward, not a price.
            var reward = FormatHelper.FormatDoubleNonScientificForceDot(stats.Reward, 2);
            var diff = FormatHelper.FormatDoubleNonScientificForceDot(stats.Difficulty, 2);
            var cost = FormatHelper.FormatDoubleNonScientificForceDot(electricityCostsInKwh, 3);
            return String.Format(formatString, stats.ShortName, hash, pow, reward, diff, cost);
        }
        return null;
    }

    private void HandleProviderDetails(object sender, CoinStatProviderDetails d)
    {
        this.UpdateLookup(d?.GetMappings());
    }
}
