/*
 * Fetches a pool user's balances from a web API and builds one BalanceUserStats per entry of the
 * returned miners list. GetBalance puts the user name into the URL template and hands off to
 * GetBalanceSpec with no proxy.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Intelligence;
using Newtonsoft.Json;

namespace CaldeRia.Infrastructure.Mining.PoolBalances.Adapters
{
    public class MagicPoolBalanceAdapter : PoolBalanceAdapterBase
    {
        /// <summary>
        /// The {0} placeholder receives poolBalanceUser.User in GetBalance.
        /// </summary>
        private string UrlTemplate = "http://magicalchemist.eu/api.php?page=miner&action=balance_json&user={0}";

        public MagicPoolBalanceAdapter()
            : base(OnlineServiceType.PoolStats)
        {
        }

        public override List<BalanceUserStats> GetBalance(BalanceUser poolBalanceUser, string defaultCoinShortName, PoolBalance poolBalance)
        {
            var url = string.Format(UrlTemplate, poolBalanceUser.User);
            return GetBalanceSpec(url, poolBalanceUser, defaultCoinShortName, null);
        }

        private List<BalanceUserStats> GetBalanceSpec(string s, BalanceUser userInfo, string coinTag, string proxy)
        {
            var result = new List<BalanceUserStats>();

            // A null or empty user name skips the request entirely and returns an empty list.
            if (!string.IsNullOrEmpty(userInfo.User))
            {
                var json = BalanceAdapterHelper.GetJson(s, proxy);

                // If the response, its Data or its miners list is null, the result stays empty
                // instead of throwing.
                if (json?.Data?.miners != null)
                {
                    foreach (var item in json.Data.miners)
                    {
                        // The coin name comes from each returned entry, not from coinTag.
                        var itemCoin = (string)item.Coin;
                        var userStat = new BalanceUserStats(userInfo, itemCoin);

                        // Entries without a balance are still added, keeping the Balance value the
                        // constructor gives them.
                        if (item?.Amount?.Balance != null)
                        {
                            userStat.Balance = (double)item.Amount.Balance;
                        }

                        result.Add(userStat);
                    }
                }
            }

            return result;
        }
    }
}
