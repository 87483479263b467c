/*
 * Collection manager for ManagedMiner entities. Beyond the base collection, it adds Init, creation
 * of a new profit miner, and lookups by Host, by cloud id and by MAC address.
 */
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Entities;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public interface IManagedMinerCM : ICollectionManager<ManagedMiner>
    {
        void Init();
        ManagedMiner CreateNewProfitMiner();
        List<ManagedMiner> GetByHost(Host host);
        ManagedMiner GetByCloudId(string cloudId);
        ManagedMiner GetByMacAddress(string macAddress);
    }
}
