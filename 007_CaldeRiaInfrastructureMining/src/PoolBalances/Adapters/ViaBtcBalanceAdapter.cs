/*
 * Fetches one coin's balance for a single API key from the ViaBtc open API and returns it as a
 * one-item stats list. GetBalance builds a stats record for the default coin, calls GetJson, which
 * sends the key in an API-KEY header and parses the response body, then scans the returned list
 * for the matching coin.
 */
using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Intelligence;
using Newtonsoft.Json.Linq;
using GARVARO.Infrastructure.Web;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace CaldeRia.Infrastructure.Mining.PoolBalances.Adapters
{
    public class ViaBtcBalanceAdapter : PoolBalanceAdapterBase
    {
        public ViaBtcBalanceAdapter() : base(OnlineServiceType.ViaBtc) {
            SetRequiresApiKey(true);
        }

        public override List<BalanceUserStats> GetBalance(BalanceUser poolBalanceUser, string defaultCoinShortName, PoolBalance poolBalance)
        {
            List<BalanceUserStats> nextStats = new List<BalanceUserStats>();

            // A missing key or coin, or any coin name containing "BCH", returns an empty list with
            // no request made.
            if (string.IsNullOrEmpty(poolBalanceUser.ApiKey) 
                || string.IsNullOrEmpty(defaultCoinShortName) 
                || (defaultCoinShortName.Contains("BCH") )) return nextStats;

			BalanceUserStats stats = new BalanceUserStats(defaultCoinShortName, poolBalanceUser.Label, defaultCoinShortName, null);

            // The coin is lowercased for the URL, but the match below compares against the
            // unchanged name and is case-sensitive.
            dynamic json = GetJson($@"https://www.viabtc.com/res/openapi/v1/account?coin={defaultCoinShortName.ToLower()}", poolBalanceUser.ApiKey);
            var data = json?.data?.list as JArray;
            // If no list comes back, the stats entry is still added, with its balance left as
            // constructed.
            if (data != null)
            {
                foreach (JObject item in data)
                { 
                    if (item.Value<string>("coin") == defaultCoinShortName)
                    {
                        stats.Balance = item.Value<double>("balance");
                        break;
                    }
                }
            }

            BalanceAdapterHelper.UpdateCoinName(defaultCoinShortName, stats);
            nextStats.Add(stats);

            return nextStats;
        }

        public static dynamic GetJson(string url, string apiKey)
        {
            dynamic json = null;

            var values = new NameValueCollection();
            values.Add("API-KEY", apiKey);

            var webDownloader = new WebDownloader( url, values, null);

            string s = webDownloader.GetString(true);
            // An empty or whitespace response leaves json null, which the null-conditional access
            // in GetBalance tolerates.
            if (!string.IsNullOrWhiteSpace(s))
                json = JToken.Parse(s);

            return json;
        }
    }
}
