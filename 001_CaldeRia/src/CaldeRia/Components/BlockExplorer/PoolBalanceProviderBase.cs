using System.Collections.Generic;
using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Mining.PoolBalances.Adapters;

namespace CaldeRia.Components.PoolBalances
{
    /// <summary>
    /// A pool balance adapter of this program, read per user; the pool balance manager runs it
    /// beside the built-in adapters, and the user's balances come in the pool entry's coin.
    /// </summary>
    internal abstract class PoolBalanceProviderBase : PoolBalanceAdapterBase
    {
        protected PoolBalanceProviderBase(OnlineServiceType provider) : base(provider)
        {
        }

        public abstract List<BalanceUserStats> GetUserBalances(BalanceUser user, string group);

        public override List<BalanceUserStats> GetBalance(BalanceUser poolBalanceUser, string defaultCoinShortName, PoolBalance poolBalance)
        {
            return GetUserBalances(poolBalanceUser, defaultCoinShortName);
        }
    }
}
