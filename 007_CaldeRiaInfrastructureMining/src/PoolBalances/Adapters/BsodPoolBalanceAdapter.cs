/*
 * Reports a wallet's balance on this pool by passing a URL template, the user and the coin name to
 * a shared helper.
 */
using CaldeRia.Infrastructure.Components.PoolBalances;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Mining.PoolBalances.Adapters
{
    public class BsodPoolBalanceAdapter : PoolBalanceAdapterBase
    {
        public BsodPoolBalanceAdapter()
            : base("BsodBalance_Beta")
        {
        }
        public override List<BalanceUserStats> GetBalance(BalanceUser poolBalanceUser,string defaultCoinShortName,PoolBalance poolBalance)
        {
            // The template's {0} slot is filled by the helper, so the stats list it builds is
            // returned unchanged.
            return BalanceAdapterHelper.GetYiimpStats("https://api.bsod.pw/api/wallet?address={0}",poolBalanceUser,defaultCoinShortName,null);
        }
    }
}
