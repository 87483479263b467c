using CaldeRia.Infrastructure.Contracts.MinerGroup;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.CollectionManagers
{
    /// <summary>
    /// Standard groups hold miners by the miner's GroupID; virtual groups list their miners in
    /// IncludedMiners.
    /// </summary>
    public class MinerGroupCollectionManager : CollectionManager<MinerGroup>, IMinerGroupCM
    {
        public MinerGroupCollectionManager() : base(configData.MinerGroupList, configData.CollectionNextIdentifier.MinerGroupId)
        {
        }

        protected override void UpdateOriginalList(List<MinerGroup> originalList, int currentHighestId)
        {
            configData.MinerGroupList = originalList;
            configData.CollectionNextIdentifier.MinerGroupId = currentHighestId;
        }

        public MinerGroup CreateNewStdGroupItem()
        {
            var item = CreateNewItem();
            item.IsVirtual = false;
            return item;
        }

        public List<MinerGroup> GetStandardAll()
        {
            return GetAll().FindAll(d => !d.IsVirtual);
        }

        public List<MinerGroup> GetVirtualAll(bool fromTransaction = false)
        {
            return (fromTransaction ? GetCurrentWorkingList() : GetAll()).FindAll(d => d.IsVirtual);
        }

        /// <summary>
        /// Every standard group is shown as a heat map.
        /// </summary>
        public List<MinerGroup> GetHeatMapsAll()
        {
            return GetStandardAll();
        }

        public int GetStandardCount()
        {
            return GetStandardAll().Count;
        }
    }
}
