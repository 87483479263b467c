/*
 * Reads a user's pool balance through a client built from the user's two API keys, returning a
 * list with at most one stats entry. The constructor marks both keys as required, and GetBalance
 * queries by coin short name and copies current_incomes into the entry's Balance.
 */
using CaldeRia.Infrastructure.Components.PoolBalances;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Mining.PoolBalances.Adapters
{
    public class BinancePoolBalanceAdapter : PoolBalanceAdapterBase
    {
        public BinancePoolBalanceAdapter()
            : base("BinancePool")
        {
            SetRequiresApiKey(true);
            SetRequiresApiSecretKey(true);
        }
        public override List<BalanceUserStats> GetBalance(BalanceUser poolBalanceUser,string defaultCoinShortName,PoolBalance poolBalance)
        {
            var list = new List<BalanceUserStats>();
            // If either key is empty, the list comes back empty rather than holding a failure
            // entry.
            if (!string.IsNullOrEmpty(poolBalanceUser.ApiKey) &&!string.IsNullOrEmpty(poolBalanceUser.ApiKey2))
            {
                var balanceUserStats = new BalanceUserStats(poolBalanceUser,defaultCoinShortName);
                var binanceHelper = new SignedApiClient(poolBalanceUser.ApiKey,poolBalanceUser.ApiKey2);
                dynamic result = binanceHelper.GetObject(defaultCoinShortName);
                if (result != null)
                {
                    // A non-null result without current_incomes leaves Balance as the constructor
                    // set it, and IsFailure stays unset.
                    if (result.current_incomes != null)
                    {
                        balanceUserStats.Balance = result.current_incomes;
                    }
                }
                else
                {
                    // Only a null result counts as failure, and the entry is still added.
                    balanceUserStats.IsFailure = true;
                }
                list.Add(balanceUserStats);
            }
            return list;
        }
    }
}
