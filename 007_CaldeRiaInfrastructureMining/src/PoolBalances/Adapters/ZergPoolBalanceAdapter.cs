/*
 * Gets Zergpool balances by passing a wallet API URL to the shared Yiimp-style helper, which does
 * all the work.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Intelligence;

namespace CaldeRia.Infrastructure.Mining.PoolBalances.Adapters
{
    public class ZergPoolBalanceAdapter : PoolBalanceAdapterBase
    {
        public ZergPoolBalanceAdapter() : base(OnlineServiceType.ZergPool) {}

        public override List<BalanceUserStats> GetBalance(BalanceUser poolBalanceUser, string defaultCoinShortName, PoolBalance poolBalance)
        {
            // The last argument here is null, while the Zpool adapter passes an empty string.
            return BalanceAdapterHelper.GetYiimpStats("https://www.zergpool.com/api/wallet?address={0}", poolBalanceUser, defaultCoinShortName, null);
        }
    }
}
