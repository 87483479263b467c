/*
 * Queries the F2Pool web API once for each coin in a fixed table and turns each response into a
 * per-coin balance record for the given user. Coins whose request returns nothing are kept and
 * marked as failed rather than dropped.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Intelligence;
using BriraRex.Json;
using Newtonsoft.Json;

namespace CaldeRia.Infrastructure.Mining.PoolBalances.Adapters
{
    public class F2PoolBalanceAdapter : PoolBalanceAdapterBase
    {
        /// <summary>
        /// The key is the coin segment used in the request path. The value is the short name stored
        /// on the result, so the two can differ.
        /// </summary>
        private Dictionary<string, string> mapping = new Dictionary<string, string>()
        {
            {"btc","btc"},
            {"zec","zec"},
            {"sc","scp"},
            {"eth","eth"},
            {"etc","etc"},
            {"xmr","xmr"},
            {"xvg","xvg"}
        };


        public F2PoolBalanceAdapter() : base(OnlineServiceType.Pool)
        {
            ProviderName = "F2Pool";
        }

        public override List<BalanceUserStats> GetBalance(BalanceUser poolBalanceUser, string defaultCoinShortName, PoolBalance poolBalance)
        {
            var bals = new List<BalanceUserStats>();
            foreach (var coin in mapping)
            {
                var coinName = coin.Key;
                var coinN = coin.Value;
                var bal = new BalanceUserStats(coinN, poolBalanceUser.Label, coinN,null);
                // The request path is the table key followed by the user's account name, so each
                // coin makes its own separate call.
                var json = BalanceAdapterHelper.GetJson($"https://api.f2pool.com/{coinName}/{poolBalanceUser.User}", null);
                if (json != null)
                {
                    bal.CoinShortName = coin.Value;
                    bal.Balance =(double) json.balance;
                }
                else
                {
                    // A null response still produces an entry flagged as a failure, so the list
                    // keeps one record per table entry.
                    bal.IsFailure = true;
                }
                bals.Add(bal);
            }

            return bals;
        }
    }
}
