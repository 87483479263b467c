/*
 * Fetches a user's Luxor pool balances and returns them as a list of BalanceUserStats. With an API
 * key, it makes one POST for the default coin and stores the raw result value as the balance.
 * Without a key, it queries each coin in the divisor table by user name and scales the amounts to
 * whole coins. A user with an empty name gets an empty list.
 */
using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Resources;
using BriraRex.Json;
using Newtonsoft.Json.Linq;
using GARVARO.Infrastructure.Utils;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace CaldeRia.Infrastructure.Mining.PoolBalances.Adapters
{
    public class LuxorBalanceAdapter : PoolBalanceAdapterBase
    {
        private const string BtcCoinName = "BTC";
        private const string BchCoinName = "BCH";
        private const string BcaCoinName = "BCA";
        private const string BsvCoinName = "BSV";
        private const string BsvCoinName2 = "BCHSV";
        private const string BtgCoinName = "BTG";
        private const string DcrCoinName = "DCR";
        private const string EthCoinName = "ETH";
        private const string EtcCoinName = "ETC";

        /// <summary>
        /// Maps each coin name to the divisor that turns base units into whole coins: 10^8 for the
        /// bitcoin-style coins and 10^18 for ETH and ETC. Because it is a SortedDictionary, coins
        /// are queried in alphabetical order of their keys.
        /// </summary>
        private SortedDictionary<string, double> coinList = new SortedDictionary<string, double>
        {
            { BtcCoinName, Math.Pow(10, 8) },
            { BchCoinName, Math.Pow(10, 8) },
            { BcaCoinName, Math.Pow(10, 8) },
            { BsvCoinName, Math.Pow(10, 8) },
            { BsvCoinName2, Math.Pow(10, 8) },
            { BtgCoinName, Math.Pow(10, 8) },
            { DcrCoinName, Math.Pow(10, 8) },
            { EthCoinName, Math.Pow(10, 18) },
            { EtcCoinName, Math.Pow(10, 18) },
        };

        public LuxorBalanceAdapter()
            : base(PoolNames.Luxor)
        {
            SetRequiresApiKey(true);
        }

        public override List<BalanceUserStats> GetBalance(BalanceUser poolBalanceUser, string defaultCoinShortName, PoolBalance poolBalance)
        {
            var res = new List<BalanceUserStats>();

            // Without a user name no request is made and the empty list is returned.
            if (!string.IsNullOrEmpty(poolBalanceUser.User))
            {
                if (!string.IsNullOrWhiteSpace(poolBalanceUser.ApiKey))
                {
                    string coinName = defaultCoinShortName;

                    var balance = new BalanceUserStats(poolBalanceUser, coinName);
                    // The coin name is joined into the request body as the algorithm parameter, so
                    // the value returned depends on the default coin passed in.
                    dynamic accountJson = GetJsonNew(poolBalanceUser.ApiKey, "{\n    \"jsonrpc\": \"2.0\", \n    \"id\": \"1\", \n    \"method\": \"getminer\", \n    \"params\": {\n\t\"algorithm\": \"" + coinName + "\"\n\t}\n}");

                    if (accountJson != null)
                    {
                        // The result value is stored as returned, and no coinList divisor is
                        // applied on this path.
                        balance.Balance = JsonHelper.GetDouble(accountJson.result.value);
                        balance.Name = coinName;
                        BalanceAdapterHelper.UpdateCoinName(coinName, balance);
                    }
                    else
                        balance.IsFailure = true;

                    // The entry is added even when the request fails, so the caller can still see
                    // IsFailure.
                    res.Add(balance);
                }
                else
                {
                    foreach (var coinItem in coinList)
                    {
                        var coinName = coinItem.Key;
                        var coinDev = coinItem.Value;
                        dynamic accountJson = BalanceAdapterHelper.GetJson(string.Format("https://mining.luxor.tech/api/user/balances/preferences/{0}/{1}", coinName, poolBalanceUser.User));
                        var balance = new BalanceUserStats(poolBalanceUser, coinName);

                        if (accountJson != null)
                        {
                            // The unconfirmed balance becomes Balance and the paid total is stored
                            // in PayoutLastDay.
                            balance.Balance = JsonHelper.GetDouble(accountJson.balanceUnconfirmed);
                            balance.PayoutLastDay = JsonHelper.GetDouble(accountJson.paidTotal);

                            // Coins where both values are zero, or where the response is null, are
                            // left out, so the list holds only coins with activity.
                            if (balance.Balance > 0 || balance.PayoutLastDay > 0)
                            {
                                // For example, a BTC balanceUnconfirmed of 250000000 divided by
                                // 10^8 gives 2.5.
                                balance.Balance = balance.Balance / coinDev;
                                balance.PayoutLastDay = balance.PayoutLastDay / coinDev;
                                balance.Name = coinName;
                                BalanceAdapterHelper.UpdateCoinName(coinName, balance);
                                res.Add(balance);
                            }
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Sends the body with the API key header and returns the parsed JToken, or null when the
        /// response text is null or blank.
        /// </summary>
        public static object GetJsonNew(string apiKey, string body)
        {
            var headers = new NameValueCollection() { { "x-lux-api-key", apiKey }, { "Host", "mining.luxor.tech" } };
            string json = WebHelper.SafePostJson("https://mining.luxor.tech/graphql", body, false, headers);
            if (!string.IsNullOrWhiteSpace(json))
                return Newtonsoft.Json.Linq.JToken.Parse(json);
            return null;
        }
    }
}
