using System.Collections.Generic;
using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Mining.PoolBalances.Helpers;
using GARVARO.Infrastructure.Web;

namespace CaldeRia.Infrastructure.Mining.PoolBalances.Adapters
{
    public class EmcdBalanceAdapter : PoolBalanceAdapterBase
    {
        //https://www.emcd.io
        private Dictionary<string, string> _currenciesDictionary = new Dictionary<string, string>
        {
            { "BTC", "0" },
            { "ETH", "1" },
            { "BCH", "2" },
            { "ETC", "3" },
            { "ZEC", "4" },
            { "LTC", "5" },
            { nameof(PrimaryCurrencies.USD), "USD" }
        };

        public EmcdBalanceAdapter() : base(nameof(PoolBalanceType.Emcd))
        {
            this.SetRequiresApiKey(true);
        }

        public override List<BalanceUserStats> GetBalance(BalanceUser poolBalanceUser, string defaultCoinShortName, PoolBalance poolBalance)
        {
            List<BalanceUserStats> userStatses = new List<BalanceUserStats>();
            if (!string.IsNullOrEmpty(poolBalanceUser.ApiKey))
            {
                // Dual pool mining names are skipped, so they always return an empty list.
                if (!string.IsNullOrEmpty(defaultCoinShortName) && !defaultCoinShortName.Contains("DualPoolMining"))
                {
                    BalanceUserStats balanceUserStat = new BalanceUserStats(defaultCoinShortName, poolBalanceUser.Label, defaultCoinShortName);
                    // The lookup key is the upper-cased coin name, so "usd" matches the USD entry.
                    // A coin without an entry gets no stats row at all.
                    if (this._currenciesDictionary.TryGetValue(defaultCoinShortName.ToUpper(), out string coinTemplate))
                    {
                        // The access token goes into the query string unencoded, so a token with
                        // reserved URL characters changes the request.
                        dynamic response = GetJson(string.Format("https://api-v2.emcd.io/api?token={0}", poolBalanceUser.ApiKey));
                        if (response != null && response[coinTemplate] != null)
                        {
                            // The value is first read as a string only to check that it exists. A
                            // missing field leaves the default value on the stats instead of
                            // failing the double conversion.
                            if (response[coinTemplate].Value<string>("balance") != null)
                            {
                                balanceUserStat.Balance = response[coinTemplate].Value<double>("balance");
                            }
                            if (response[coinTemplate].Value<string>("last_payment") != null)
                            {
                                balanceUserStat.PayoutLastDay = response[coinTemplate].Value<double>("last_payment");
                            }
                        }
                        // This runs even when the response or the coin's section is null, so a row
                        // with default figures is still added.
                        BalanceAdapterHelper.UpdateCoinName(defaultCoinShortName, balanceUserStat);
                        userStatses.Add(balanceUserStat);
                    }
                }
            }
            return userStatses;
        }

        public static dynamic GetJson(string url)
        {
            WebDownloader webDownloader = new WebDownloader(url, null);
            string json = webDownloader.GetString(true);
            return BalanceAdapterHelper.GetJsonString(json);
        }
    }
}
