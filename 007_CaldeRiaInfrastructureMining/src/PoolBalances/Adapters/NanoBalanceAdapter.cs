/*
 * Fetches one user's balance for a single coin from a JSON pool API and returns it in a list. The
 * list stays empty when the user or coin name is missing or the coin name contains "Mult";
 * otherwise it always holds exactly one entry, which is flagged as failed when the call yields
 * nothing or reports a non-true status.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Components.PoolBalances;

namespace CaldeRia.Infrastructure.Mining.PoolBalances.Adapters
{
    public class NanoBalanceAdapter : PoolBalanceAdapterBase
    {
        /// <summary>
        /// The slots run opposite to their position in the path: {0} takes the user and {1} the
        /// lowercased coin, so user "abc" with coin "ETH" gives .../v1/eth/balance/abc.
        /// </summary>
        private string baseUrl = "https://api.nanopool.org/v1/{1}/balance/{0}";

        public NanoBalanceAdapter() : base(typeof(NanoBalanceAdapter).FullName)
        {
        }

        public override List<BalanceUserStats> GetBalance(BalanceUser poolBalanceUser, string defaultCoinShortName, PoolBalance poolBalance)
        {
            var list = new List<BalanceUserStats>();

            if (!string.IsNullOrEmpty(poolBalanceUser.User)
                && !string.IsNullOrEmpty(defaultCoinShortName)
                && !defaultCoinShortName.Contains("Mult"))
            {
                var result = new BalanceUserStats(poolBalanceUser, defaultCoinShortName);

                var url = defaultCoinShortName;
                // A default coin named "Nanopool" is sent as the xmr path, giving
                // .../v1/xmr/balance/{user}.
                if (url == "Nanopool") url = "xmr";

                var json = BalanceAdapterHelper.GetJson(string.Format(baseUrl, poolBalanceUser.User, url.ToLower()), null);
                if (json != null)
                {
                    if (json.data != null)
                    {
                        result.Balance = (double)json.data;
                    }

                    // Balance is taken from data whenever data is present, even on a failed
                    // status, and the entry is returned in either case.
                    if (json.status != true)
                    {
                        result.IsFailure = true;
                    }
                }
                else
                {
                    result.IsFailure = true;
                }

                list.Add(result);
            }

            return list;
        }
    }
}
