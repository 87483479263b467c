/*
 * Manages clocking groups stored in the shared miner settings, passing the stored list and next
 * identifier to the base collection and writing both back when UpdateOriginalList is called. When
 * ids are remapped, UpdateReferences rewrites each group's mapping entries to the new clocking
 * profile ids. Clocking profile mappings must therefore be recorded before groups are updated.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Clocking;
using CaldeRia.Infrastructure.Entities;

namespace CaldeRia.App.Shared.CollectionManagers
{
  public class ClockingGroupCollectionManager : CollectionManager<ClockingGroup>, IClockingGroupCM
  {
    public ClockingGroupCollectionManager()
    : base(CollectionManager<ClockingGroup>.configData.MinerSettings.ClockingGroupList, CollectionManager<ClockingGroup>.configData.CollectionNextIdentifier.ClockingGroupId)
    {
    }


    protected override void UpdateOriginalList(List<ClockingGroup> originalList, int currentHighestId)
    {
      (CollectionManager<ClockingGroup>.configData).MinerSettings.ClockingGroupList = originalList;
      (CollectionManager<ClockingGroup>.configData).CollectionNextIdentifier.ClockingGroupId = currentHighestId;
    }

    public override void AddIdMapping(int oldId, int newId, CollectionIdMappings idMappings)
    {
      idMappings.ClockingGroupList.Add(oldId, newId);
    }

    public override void UpdateReferences(ClockingGroup item, CollectionIdMappings idMappings)
    {
      // Update mapping list.
      if (item.MappingList?.Count > 0)
      {
        foreach (var itemMappingList in item.MappingList)
        {
          itemMappingList.ClockingProfileId = idMappings.GetUpdatedId(idMappings.ClockingProfileList, itemMappingList.ClockingProfileId);
        }
      }
    }
  }
}
