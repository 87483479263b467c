/*
 * Manages clocking profiles stored in the shared miner settings, handing the stored list and next
 * identifier to the base collection and writing both back when UpdateOriginalList is called.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Clocking;
using CaldeRia.Infrastructure.Entities;

namespace CaldeRia.App.Shared.CollectionManagers
{
  public class ClockingProfileCollectionManager : CollectionManager<ClockingProfile>, IClockingProfileCM
  {
    public ClockingProfileCollectionManager()
    : base(CollectionManager<ClockingProfile>.configData.MinerSettings.ClockingProfileList, CollectionManager<ClockingProfile>.configData.CollectionNextIdentifier.ClockingProfileId)
    {
    }

    protected override void UpdateOriginalList(List<ClockingProfile> originalList, int currentHighestId)
    {
      (CollectionManager<ClockingProfile>.configData).MinerSettings.ClockingProfileList = originalList;
      (CollectionManager<ClockingProfile>.configData).CollectionNextIdentifier.ClockingProfileId = currentHighestId;
    }

    public override void AddIdMapping(int oldId, int newId, CollectionIdMappings idMappings)
    {
      // The entries recorded here are the ones ClockingGroupCollectionManager.UpdateReferences
      // reads to repoint group mappings.
      idMappings.ClockingProfileList.Add(oldId, newId);
    }
  }
}
