/*
 * Fetches one user's unpaid balance and a payout amount from JSON endpoints for a chosen coin, and
 * returns them as a list of at most one stats entry. GetBalance resolves the coin key, reads a
 * per-coin value from pd, and formats that value and the user into each URL. The first response
 * decides success; the stats response only fills the payout. Raw integer amounts are multiplied by
 * a per-coin power of ten.
 */
using CaldeRia.Infrastructure.Components.PoolBalances;
using System;
using System.Collections.Generic;

using CaldeRia.Infrastructure.Intelligence;


namespace CaldeRia.Infrastructure.Mining.PoolBalances.Adapters
{
    public class EthermineBalanceAdapter : PoolBalanceAdapterBase
    {
        /// <summary>
        /// Keyed by the coin short name compared in GetBalance; the value is the first argument
        /// formatted into every request URL. Coins missing here produce an empty result.
        /// </summary>
        private Dictionary<string, string> pd = new Dictionary<string, string>
        {
            { EmbeddedStringResolver.LookupString(1883046978), EmbeddedStringResolver.LookupString(1883057998) },
            { EmbeddedStringResolver.LookupString(1883046962), EmbeddedStringResolver.LookupString(1883058030) },
            { EmbeddedStringResolver.LookupString(1883047069), EmbeddedStringResolver.LookupString(1883057930) },
            { EmbeddedStringResolver.LookupString(1883058134), EmbeddedStringResolver.LookupString(1883058141) },
            { EmbeddedStringResolver.LookupString(1883046395), EmbeddedStringResolver.LookupString(1883058168) },
            { EmbeddedStringResolver.LookupString(1883048901), EmbeddedStringResolver.LookupString(1883058048) }
        };

        public EthermineBalanceAdapter() : base(OnlineServiceType.ETHERMINE) { }

        public override List<BalanceUserStats> GetBalance(BalanceUser poolBalanceUser, string defaultCoinShortName, PoolBalance poolBalance)
        {
            List<BalanceUserStats> bus = new List<BalanceUserStats>();

            // An empty name, or one equal to the resolved placeholder string, falls back to the
            // first key of pd.
            if (string.IsNullOrEmpty(defaultCoinShortName) || (defaultCoinShortName == EmbeddedStringResolver.LookupString(1883047576)))
            {
                defaultCoinShortName = EmbeddedStringResolver.LookupString(1883046978);
            }

            // Any failed condition returns an empty list rather than a failure entry, so callers
            // cannot tell an unsupported coin from having no user.
            if (!string.IsNullOrEmpty(poolBalanceUser.User) && !string.IsNullOrEmpty(defaultCoinShortName) && !defaultCoinShortName.Contains(EmbeddedStringResolver.LookupString(1883054482)) && pd.TryGetValue(defaultCoinShortName, out string factor))
            {
                BalanceUserStats bu = new BalanceUserStats(poolBalanceUser, defaultCoinShortName);

                dynamic dynamicUrl = BalanceAdapterHelper.GetJson(string.Format(EmbeddedStringResolver.LookupString(1883058095), factor, poolBalanceUser.User), null);
                dynamic dynamicUrlStats = BalanceAdapterHelper.GetJson(string.Format(EmbeddedStringResolver.LookupString(1883057740), factor, poolBalanceUser.User), null);

                if (dynamicUrl != null && dynamicUrl.data != null)
                {
                    double bu1 = defaultCoinShortName == EmbeddedStringResolver.LookupString(1883047069) || defaultCoinShortName == EmbeddedStringResolver.LookupString(1883058134) || defaultCoinShortName == EmbeddedStringResolver.LookupString(1883046395) ? Math.Pow(10, -8) : Math.Pow(10, -18);
                    if (defaultCoinShortName == EmbeddedStringResolver.LookupString(1883048901))
                    {
                        bu1 = Math.Pow(10, -9);
                    }

                    // If reading data.unpaid throws, the catch issues a third request and reads
                    // data.unpaidBalance.unpaid instead.
                    try
                    {
                        if (dynamicUrl.data.unpaid != null)
                        {
                            bu.Balance = dynamicUrl.data.unpaid;
                            bu.Balance *= bu1;
                        }
                    }
                    catch (Exception)
                    {
                        dynamicUrl = BalanceAdapterHelper.GetJson(string.Format(EmbeddedStringResolver.LookupString(1883057685), factor, poolBalanceUser.User), null);
                        if (dynamicUrl != null && dynamicUrl.data != null && dynamicUrl.data.unpaidBalance != null)
                        {
                            bu.Balance = dynamicUrl.data.unpaidBalance.unpaid;
                            bu.Balance *= bu1;
                        }
                    }

                    // Only a non-empty JSON array is read, taking the amount of its first element;
                    // any exception is swallowed and leaves PayoutLastDay unset.
                    try
                    {
                        if (dynamicUrlStats != null && dynamicUrlStats.data != null && dynamicUrlStats.data is Newtonsoft.Json.Linq.JArray)
                        {
                            if (dynamicUrlStats.data.Count > 0)
                            {
                                bu.PayoutLastDay = dynamicUrlStats.data[0].amount;
                                bu.PayoutLastDay *= bu1;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    // A missing or data-less first response still adds an entry, flagged as a
                    // failure.
                    bu.IsFailure = true;
                }

                bus.Add(bu);
            }

            return bus;
        }
    }
}
