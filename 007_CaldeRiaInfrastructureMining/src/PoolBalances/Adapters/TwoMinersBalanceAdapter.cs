/*
 * Fetches one user's balance and paid amount for one coin from a pool's JSON endpoint and scales
 * the raw integer amounts into coin units. It returns them as a one-element list of stats, or as
 * an empty list when the user or coin name is blank or excluded.
 */
using CaldeRia.Infrastructure.Components.PoolBalances;
using System;
using System.Collections.Generic;
using System.Linq;


namespace CaldeRia.Infrastructure.Mining.PoolBalances.Adapters
{
    public class TwoMinersBalanceAdapter : PoolBalanceAdapterBase
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="TwoMinersBalanceAdapter"/> class.
        /// </summary>
        public TwoMinersBalanceAdapter() : base(EmbeddedStringResolver.LookupString(1883058587))
        {

        }


        /// <summary>
        /// Gets the balance.
        /// </summary>
        /// <param name="poolBalanceUser">The pool balance user.</param>
        /// <param name="defaultCoinShortName">Name of the default coin short.</param>
        /// <returns>The balance statistics.</returns>
        public override List<BalanceUserStats> GetBalance(BalanceUser poolBalanceUser, string defaultCoinShortName, PoolBalance poolBalance)
        {
            List<BalanceUserStats> statsList = new List<BalanceUserStats>();

            // A blank user, a blank coin name, or a coin name containing the looked-up substring
            // skips the request and yields an empty list rather than a failed entry.
            if (!string.IsNullOrEmpty(poolBalanceUser.User) && !string.IsNullOrEmpty(defaultCoinShortName) && !defaultCoinShortName.Contains(EmbeddedStringResolver.LookupString(1883054482)))
            {
                BalanceUserStats stats = new BalanceUserStats(poolBalanceUser, defaultCoinShortName);
                // The user fills the format's first slot and the lowercased coin name fills the
                // second.
                dynamic json = BalanceAdapterHelper.GetJson(String.Format(EmbeddedStringResolver.LookupString(1883058573), poolBalanceUser.User, defaultCoinShortName.ToLower()), null);

                // A null response or a missing data object marks the entry as failed, but the
                // entry is still added, so callers get one entry whose amounts stay unset.
                if (json != null && json.data != null)
                {
                    // btg, rvn, zec and one looked-up name divide by 1000000000 and every other
                    // coin by 100000000, so a raw balance of 250000000 for another coin becomes
                    // 2.5.
                    double factor = string.Equals(defaultCoinShortName, "btg", StringComparison.OrdinalIgnoreCase) || string.Equals(defaultCoinShortName, "rvn", StringComparison.OrdinalIgnoreCase) || string.Equals(defaultCoinShortName, "zec", StringComparison.OrdinalIgnoreCase) || defaultCoinShortName == EmbeddedStringResolver.LookupString(1883058295) ? 1000000000.0d : 100000000.0d;
                    // This coin name overrides either choice with 1000000000000.
                    if(defaultCoinShortName == EmbeddedStringResolver.LookupString(1883059926))
                    {
                        factor = 1000000000000;
                    }

                    // Each amount is set only when its field is present, so a missing balance or
                    // paid leaves that value at its default.
                    if (json.data.balance != null)
                        stats.Balance = (double)(json.data.balance / factor);

                    if (json.data.paid != null)
                        stats.PayoutLastDay = (double)(json.data.paid / factor);
                }
                else
                {
                    stats.IsFailure = true;
                }

                statsList.Add(stats);
            }
            return statsList;
        }
    }
}
