/*
 * Contract for shared collections: single pools, group pools, hosts, the coin store and the
 * IsMinerAppendProxyName flag. Single pools and hosts can also be looked up by integer id.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Pool;

namespace CaldeRia.Infrastructure.Components
{
    public interface ICollectionsProvider
    {
        List<SinglePool> SinglePoolList { get; }
        SinglePool GetSinglePool(int id);
        List<GroupPool> GroupPoolList { get; }
        List<Host> HostList { get; }
        Host GetCurrentHost(int id);
        ICoinStore CoinStore { get; }
        bool IsMinerAppendProxyName { get; }
    }
}
