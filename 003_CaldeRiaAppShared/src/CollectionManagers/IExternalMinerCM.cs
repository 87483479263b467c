/*
 * Collection manager for ExternalMiner entities. It adds an Init call and lookups by cloud id, by
 * MAC address, and by the remote proxy Host.
 */
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Entities;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public interface IExternalMinerCM : ICollectionManager<ExternalMiner>
    {
        void Init();
        ExternalMiner GetByCloudId(string cloudId);
        List<ExternalMiner> GetByRemoteProxy(Host host);
        ExternalMiner GetByMacAddress(string macAddress);
    }
}
