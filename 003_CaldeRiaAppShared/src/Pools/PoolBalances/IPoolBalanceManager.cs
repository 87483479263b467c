/*
 * Resolves pool balance adapters by pool URL or by adapter name, lists pool balances, and offers
 * Run as the update entry point.
 */
using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Mining.PoolBalances.Adapters;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.Pools.PoolBalances
{
    public interface IPoolBalanceManager
    {
        PoolBalanceAdapterBase GetAdapter(string url);
        PoolBalanceAdapterBase GetAdapterFromName(string name);
        void Run();
        List<PoolBalance> GetList();
    }
}
