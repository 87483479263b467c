using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;
using System.Collections.Generic;
using System.Linq;

namespace CaldeRia.App.Shared.Mining
{
    /// <summary>
    /// The managed and the external miners seen as one collection.
    /// </summary>
    public class MinerCollection : IMinerCollection
    {
        private static IManagedMinerCM Managed => ObjectContainer.Get<IManagedMinerCM>();
        private static IExternalMinerCM External => ObjectContainer.Get<IExternalMinerCM>();

        public int Count()
        {
            return Managed.Count() + External.Count();
        }

        public List<MinerBase> GetAllMiners()
        {
            var list = new List<MinerBase>(Managed.GetAll());
            list.AddRange(External.GetAll());
            return list;
        }

        public List<MinerBase> GetAllCurrentWorkingMinerList()
        {
            var list = new List<MinerBase>(Managed.GetCurrentWorkingList());
            list.AddRange(External.GetCurrentWorkingList());
            return list;
        }

        public List<MinerBase> GetAllCloudMiners()
        {
            return GetAllMiners().Where(d => d.IsCloudConnected()).ToList();
        }

        public MinerBase GetByCloudId(string cloudId)
        {
            return (MinerBase)Managed.GetByCloudId(cloudId) ?? External.GetByCloudId(cloudId);
        }

        public MinerBase GetById(int minerId)
        {
            return (MinerBase)Managed.GetById(minerId) ?? External.GetById(minerId);
        }

        public MinerBase GetCurrentById(int minerId)
        {
            return (MinerBase)Managed.GetCurrentById(minerId) ?? External.GetCurrentById(minerId);
        }

        public MinerBase GetByMacAddress(string macAddress)
        {
            return (MinerBase)Managed.GetByMacAddress(macAddress) ?? External.GetByMacAddress(macAddress);
        }
    }
}
