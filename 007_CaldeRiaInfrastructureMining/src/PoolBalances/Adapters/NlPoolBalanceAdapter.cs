/*
 * Fetches NlPool balances by passing the pool's walletEx URL template, with its {0} address slot,
 * to the shared Yiimp-style helper, together with the user and the default coin.
 */
using CaldeRia.Infrastructure.Components.PoolBalances;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Mining.PoolBalances.Adapters
{
    public class NlPoolBalanceAdapter : PoolBalanceAdapterBase
    {
        public NlPoolBalanceAdapter() : base(Intelligence.OnlineServiceType.PoolBalanceNl)
        {
        }

        public override List<BalanceUserStats> GetBalance(BalanceUser poolBalanceUser, string defaultCoinShortName, PoolBalance poolBalance)
        {
            return BalanceAdapterHelper.GetYiimpStats("https://www.nlpool.nl/api/walletEx?address={0}",poolBalanceUser, defaultCoinShortName);
        }
    }
}
