/*
 * Fetches a mining pool account's balance for one user and coin as JSON, using the user's API key,
 * and adds up its confirmed and unconfirmed amounts. GetBalance builds one stats entry, gets the
 * profile through GetJson and reads the part keyed by the lowercased ticker. A missing response or
 * entry marks the stats entry as failed.
 */
using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Mining.PoolBalances;
using Newtonsoft.Json;
using GARVARO.Infrastructure.Web;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace CaldeRia.Infrastructure.Mining.PoolBalances.Adapters
{
    public class SlushPoolBalanceAdapter : PoolBalanceAdapterBase
    {
        /// <summary>
        /// Passes a fixed identifier to the base class and marks this adapter as needing an API
        /// key.
        /// </summary>
        public SlushPoolBalanceAdapter() : base("4b72dc9f-158b-4f59-8cb5-5bb95e62054d")
        {
            SetRequiresApiKey(true);
        }

        public override List<BalanceUserStats> GetBalance(BalanceUser poolBalanceUser, string defaultCoinShortName, PoolBalance poolBalance)
        {
            List<BalanceUserStats> accountsStats = new List<BalanceUserStats>();

            // The LTC test is a case-sensitive substring match, and if any condition fails the
            // list comes back empty rather than holding a failed entry.
            if (!String.IsNullOrEmpty(poolBalanceUser.ApiKey) && !String.IsNullOrEmpty(defaultCoinShortName) && !defaultCoinShortName.Contains("LTC"))
            {
                var accountStats =
                    new BalanceUserStats(defaultCoinShortName, poolBalanceUser.Label, defaultCoinShortName);

                // use the ticker name (e.g., btc)
                var ticker = defaultCoinShortName.ToLower();

                dynamic response = GetJson($"https://slushpool.com/accounts/profile/json/{ticker}", poolBalanceUser.ApiKey);

                // The reply is keyed by the lowercased ticker, so "BTC" reads response["btc"].
                dynamic reward = response != null ? response[ticker] : null;

                if (reward != null)
                {
                    double total = 0;

                    if (reward.confirmed != null)
                    {
                        total = reward.confirmed;
                    }

                    // Confirmed 0.5 and unconfirmed 0.1 give Balance 0.6 and Pending 0.1, and a
                    // missing confirmed amount counts as 0.
                    if (reward.unconfirmed != null)
                    {
                        accountStats.Pending = reward.unconfirmed;
                        total = total + accountStats.Pending;
                    }

                    accountStats.Balance = total;
                }
                else
                {
                    accountStats.IsFailure = true;
                }

                BalanceAdapterHelper.UpdateCoinName(defaultCoinShortName, accountStats);

                accountsStats.Add(accountStats);
            }

            return accountsStats;
        }

        public static object GetJson(string url, string apiKey)
        {
            // The key is sent in a request header named exactly API_KEY_HEADER.
            NameValueCollection headers = new NameValueCollection { { "API_KEY_HEADER", apiKey } };
            return BalanceAdapterHelper.GetJsonString(new WebDownloader(url, headers, null).GetString(true));
        }
    }
}
