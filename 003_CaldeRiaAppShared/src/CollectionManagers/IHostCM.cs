/*
 * Collection manager for Host entities. It adds a remote proxy host list, a lookup by cloud id and
 * a miner count for each host.
 */
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Entities;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public interface IHostCM: ICollectionManager<Host>
    {
        List<Host> GetRemoteProxyHosts();
        Host GetByCloudId(string cloudId);
        int GetMinerCount(Host host);
    }
}
