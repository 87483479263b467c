/*
 * Fetches a user's per-coin balances from the pool's user-details URL and turns them into
 * BalanceUserStats entries. The public GetBalance picks the identifier to put in the URL and hands
 * off to a private overload. That overload downloads the JSON through BalanceAdapterHelper and
 * maps each balance entry. Only coins holding a positive confirmed or unconfirmed amount are
 * returned.
 */
using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Mining;
using CaldeRia.Localization;
using CaldeRia.Localization.Translators;
using BriraRex.Json;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Mining.PoolBalances.Adapters
{
    public class ProHashingBalanceAdapter : PoolBalanceAdapterBase
    {
        public ProHashingBalanceAdapter()
            : base(OnlineServiceType.PoolBalanceProHashing)
        { }

        public override List<BalanceUserStats> GetBalance(BalanceUser poolBalanceUser, string defaultCoinShortName, PoolBalance poolBalance)
        {
            // The API key takes precedence and the user name is the fallback; with both empty, the
            // private overload makes no request and returns an empty list.
            var user = poolBalanceUser.ApiKey;
            if (string.IsNullOrEmpty(user))
                user = poolBalanceUser.User;

            var userUrl = string.Format(URLTranslator.ProHashingUserDetails, user);
            return GetBalance(userUrl, poolBalanceUser, defaultCoinShortName, null);
        }

        private List<BalanceUserStats> GetBalance(string url, BalanceUser poolBalanceUser, string defaultCoinShortName, string referer)
        {
            var ret = new List<BalanceUserStats>();

            // An entry with neither a user name nor an API key
            // gets an empty list.
            if (!string.IsNullOrEmpty(poolBalanceUser.User) || !string.IsNullOrEmpty(poolBalanceUser.ApiKey))
            {
                var json = BalanceAdapterHelper.GetJson(url,referer);

                // A null response, or one without data.balances, yields an empty list.
                if (json?.data?.balances != null)
                {
                    foreach (var d in json.data.balances)
                    {
                        var stats = new BalanceUserStats(poolBalanceUser, defaultCoinShortName);

                        var coinInfo = (string)d.coin;
                        var userBalance = d.user_balance;
                        // Unconfirmed is read only to decide whether the coin is kept; it is never
                        // stored on stats.
                        double unconfirmed = 0;

                        if (userBalance.confirmed != null)
                            stats.Balance = userBalance.confirmed;

                        if (userBalance.unconfirmed != null)
                            unconfirmed = userBalance.unconfirmed;

                        if (userBalance.pps_paid != null)
                            stats.PayoutLastDay = userBalance.pps_paid;

                        // Example: confirmed 0 and unconfirmed 0.5 keeps the coin with Balance 0,
                        // while both zero or missing drops it.
                        if (unconfirmed > 0 || stats.Balance > 0)
                        {
                            // The coin string serves as both Address and Name before
                            // UpdateCoinName runs on it.
                            stats.Address = coinInfo;
                            stats.Name = coinInfo;
                            BalanceAdapterHelper.UpdateCoinName(coinInfo, stats);

                            ret.Add(stats);
                        }
                    }
                }
            }

            return ret;
        }

    }

}
