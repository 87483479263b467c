/*
 * Manages external miners kept in configData.MinerSettings. It adds creation defaults,
 * create-and-commit helpers, lookups by cloud id, MAC address or remote proxy host, and id
 * remapping. The constructor sets only the id counter, so Init must run before the collection
 * holds the stored miners. When items are copied between collections, AddIdMapping records each
 * miner's old and new id, and UpdateReferences moves a miner's host and profit references to their
 * new ids.
 */
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Hosts;
using System;

using System.Collections.Generic;
using System.Linq;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public class ExternalMinerCollectionManager : CollectionManager<ExternalMiner>, IExternalMinerCM
    {
        public ExternalMinerCollectionManager() : base(configData.CollectionNextIdentifier.ExternalMinerId)
        {
        }
        /// <summary>
        /// Loads the stored miner list. Until this runs, GetAll reflects none of the stored miners.
        /// </summary>
        public void Init()
        {
            InitCollection(configData.MinerSettings.ExternalMinerList);
        }
        protected override void UpdateOriginalList(List<ExternalMiner> originalList, int currentHighestId)
        {
            configData.MinerSettings.ExternalMinerList = originalList;
            configData.CollectionNextIdentifier.ExternalMinerId = currentHighestId;
        }
        /// <summary>
        /// Stamps the UTC creation time, names the miner "Miner" plus its display id, and places it
        /// in the group currently targeted by the GUI settings.
        /// </summary>
        public override ExternalMiner CreateNewItem()
        {
            ExternalMiner result = base.CreateNewItem();
            result.CreatedTimeUtc = DateTime.UtcNow;
            result.Description = "Miner" + result.GetDisplayId();
            result.GroupID = configData.GuiSettings.TargetMinerGroupId;
            return result;
        }
        public ExternalMiner CreateCommitItem(string description, string hostname)
        {
            ExternalMiner miner = CreateNewItem();
            miner.Description = description;
            miner.Hostname = hostname;
            CommitItem(miner);
            return miner;
        }
        /// <summary>
        /// A minerGroupId of -1 keeps the default group that CreateNewItem chose. Any other value
        /// overrides it.
        /// </summary>
        public ExternalMiner CreateCommitItem(string description, string hostname, string algorithm, string engineType, int minerGroupId = -1)
        {
            ExternalMiner miner = CreateNewItem();
            if(minerGroupId != -1)
            {
                miner.GroupID = minerGroupId;
            }
            miner.Description = description;
            miner.Hostname = hostname;
            miner.Algorithm = algorithm;
            miner.EngineType = engineType;
            CommitItem(miner);
            return miner;
        }
        public ExternalMiner GetByCloudId(string cloudId)
        {
            // Only cloud-connected miners match, and for them the cloud id is held in Hostname.
            return GetAll().Find(d => d.CloudConnected && d.Hostname == cloudId);
        }
        public ExternalMiner GetByMacAddress(string macAddress)
        {
            string la = macAddress;
            // Returns the first miner whose MAC address compares equal to the argument, meaning
            // CompareMacAddress returns 0.
            return GetAll().Find(d => NetHelper.CompareMacAddress(d.MacAddress, la) == 0);
        }
        public List<ExternalMiner> GetByRemoteProxy(Host host)
        {
            if(host == null)
            {
                return new List<ExternalMiner>();
            }
            // A RemoteProxyHostId of 0 counts as the local host, so such miners are returned only
            // when the given host is local. A null host yields an empty list.
            return GetAll().Where(d => (d.RemoteProxyHostId == host.ID) || (d.RemoteProxyHostId == 0 && host.IsLocal)).ToList();
        }

        public override void AddIdMapping(int oldId, int newId, CollectionIdMappings idMappings)
        {
            idMappings.ExternalMinerList.Add(oldId, newId);
        }

        public override void UpdateReferences(ExternalMiner item, CollectionIdMappings idMappings)
        {
            item.RemoteProxyHostId = idMappings.GetUpdatedId(idMappings.HostList, item.RemoteProxyHostId);
            // Profit ids are remapped through the profile table or the group table, chosen by
            // ProfitProfileType, because one field can refer to either kind.
            item.ProfitProfileId = idMappings.GetUpdatedId(item.ProfitProfileType == Infrastructure.Contracts.Miner.ProfitProfileType.ProfitProfile ? idMappings.ProfitProfileList : idMappings.ProfitGroupList, item.ProfitProfileId);
        }
    }
}
