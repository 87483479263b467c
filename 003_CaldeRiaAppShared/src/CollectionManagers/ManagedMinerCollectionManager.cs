using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure.Utils;
using System;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public class ManagedMinerCollectionManager : CollectionManager<ManagedMiner>, IManagedMinerCM
    {
        public ManagedMinerCollectionManager() : base(configData.CollectionNextIdentifier.ManagedMinerId)
        {
        }

        /// <summary>
        /// Loading is deferred to this call, so the list is empty until Init runs.
        /// </summary>
        public void Init()
        {
            InitCollection(configData.MinerSettings.ManagedMinerList);
        }

        protected override void UpdateOriginalList(List<ManagedMiner> originalList, int currentHighestId)
        {
            configData.MinerSettings.ManagedMinerList = originalList;
            configData.CollectionNextIdentifier.ManagedMinerId = currentHighestId;
        }

        public override ManagedMiner CreateNewItem()
        {
            ManagedMiner result = base.CreateNewItem();
            result.CreatedTimeUtc = DateTime.UtcNow;
            result.Description = "Miner" + result.ID;
            result.GroupID = configData.GuiSettings.TargetMinerGroupId;
            return result;
        }

        public ManagedMiner CreateNewProfitMiner()
        {
            ManagedMiner result = CreateNewItem();
            result.IsProfitMiner = true;
            return result;
        }

        public List<ManagedMiner> GetByHost(Host host)
        {
            if (host == null)
            {
                return new List<ManagedMiner>();
            }
            return GetAll().FindAll(d => d.HostId == host.ID);
        }

        /// <summary>
        /// A managed miner is cloud connected through its host, whose hostname holds the cloud ID.
        /// </summary>
        public ManagedMiner GetByCloudId(string cloudId)
        {
            return GetAll().Find(d => d.Host != null && d.Host.IsCloudConnected() && d.Host.Hostname == cloudId);
        }

        public ManagedMiner GetByMacAddress(string macAddress)
        {
            return GetAll().Find(d => NetHelper.CompareMacAddress(d.MacAddress, macAddress) == 0);
        }
    }
}
