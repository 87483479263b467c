/*
 * Fetches Pickaxe balances through the shared Yiimp-style helper, using a balance-info URL
 * template that has a {0} address slot.
 */
using CaldeRia.Infrastructure.Components.PoolBalances;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Mining.PoolBalances.Adapters
{
    public class PickaxeBalanceAdapter : PoolBalanceAdapterBase
    {
        private string url = "https://api.pickaxe.pro/v1/wallet/balance-info?address={0}";
    
        /// <summary>
        /// The name-only base constructor leaves the provider type at the enum's default value.
        /// </summary>
        public PickaxeBalanceAdapter() : base("Pickaxe pages") { }

        public override List<BalanceUserStats> GetBalance(BalanceUser poolBalanceUser, string defaultCoinShortName, PoolBalance poolBalance)
        {
            return BalanceAdapterHelper.GetYiimpStats(url, poolBalanceUser, defaultCoinShortName);
        }

    }
}
