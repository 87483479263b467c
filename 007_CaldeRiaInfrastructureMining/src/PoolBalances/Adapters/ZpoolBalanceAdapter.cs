/*
 * Gets Zpool balances by handing the pool's wallet API URL template to the shared Yiimp-style
 * helper.
 */
using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Intelligence;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Mining.PoolBalances.Adapters
{
    public class ZpoolBalanceAdapter : PoolBalanceAdapterBase
    {
        public ZpoolBalanceAdapter() : base(OnlineServiceType.Zpool) {}

        public override List<BalanceUserStats> GetBalance(BalanceUser poolBalanceUser,
            string defaultCoinShortName, PoolBalance poolBalance)
        {
            // The helper fills the {0} placeholder; the last argument here is an empty string, not
            // null as in the Zergpool adapter.
            return BalanceAdapterHelper
                .GetYiimpStats("https://www.zpool.ca/api/wallet?address={0}", poolBalanceUser, defaultCoinShortName, "");
        }
    }
}
