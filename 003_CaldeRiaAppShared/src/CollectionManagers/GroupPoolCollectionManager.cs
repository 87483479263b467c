/*
 * Manages group pools stored in configData.MinerSettings. It offers a list with predefined groups
 * left out, and during id remapping it records the new group ids and points each group's pool
 * mappings at the remapped single pool ids.
 */
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Contracts.Pool;
using System.Collections.Generic;
using System.Linq;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public class GroupPoolCollectionManager : CollectionManager<GroupPool>, IGroupPoolCM
    {
        public GroupPoolCollectionManager() : base(configData.MinerSettings.GroupPoolList, configData.CollectionNextIdentifier.GroupPoolId)
        {
        }
        protected override void UpdateOriginalList(List<GroupPool> originalList, int currentHighestId)
        {
            configData.MinerSettings.GroupPoolList = originalList;
            configData.CollectionNextIdentifier.GroupPoolId = currentHighestId;
        }
        /// <summary>
        /// Reads the uncommitted working list when useTransaction is true and the committed items
        /// otherwise. Either way, entries flagged IsPredefined are left out.
        /// </summary>
        public List<GroupPool> GetFilteredList(bool useTransaction) => 
            (useTransaction ? GetCurrentWorkingList() : GetAll()).Where(d => !d.IsPredefined).ToList();

        public override void AddIdMapping(int oldId, int newId, CollectionIdMappings idMappings)
        {
            // Recorded so that other items referring to a group pool can be translated to its new
            // id.
            idMappings.GroupPoolList.Add(oldId, newId);
        }
        public override void UpdateReferences(GroupPool item, CollectionIdMappings idMappings)
        {
            // The null-conditional count makes a null or empty PoolMapList skip the loop rather
            // than throw.
            if(item.PoolMapList?.Count > 0)
            {
                foreach( var mapping in item.PoolMapList)
                {
                    mapping.PoolId = idMappings.GetUpdatedId(idMappings.SinglePoolList, mapping.PoolId);
                }
            }
        }
    }
}
