/*
 * Manages the profit groups held in configData's profit-switching settings. It writes the list and
 * highest ID back there and rewrites IDs when items are renumbered.
 */
using CaldeRia.App.Shared.ProfitSwitching.Profile;
using CaldeRia.Infrastructure.Entities;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public class ProfitGroupCollectionManager : CollectionManager<ProfitGroup>, IProfitGroupCM
    {
        public ProfitGroupCollectionManager()
            : base(items: configData.ProfitSwitchingSettings.ProfitGroupList,
                  nextIdentifier: configData.CollectionNextIdentifier.ProfitGroupId)
        {
        }

        #region Abstract implementation

        protected override void UpdateOriginalList(List<ProfitGroup> originalList, int currentHighestId)
        {
            configData.ProfitSwitchingSettings.ProfitGroupList = originalList;
            configData.CollectionNextIdentifier.ProfitGroupId = currentHighestId;
        }

        public override void AddIdMapping(int oldId, int newId, CollectionIdMappings idMappings)
        {
            // Records that profit group oldId is now newId, so references to it can be rewritten
            // through this mapping.
            idMappings.ProfitGroupList.Add(oldId, newId);
        }

        public override void UpdateReferences(ProfitGroup item, CollectionIdMappings idMappings)
        {
            // A null or empty ProfileCountList skips the loop, since a null Count compares false
            // against 0.
            if (item.ProfileCountList?.Count > 0)
            {
                foreach (var profileCount in item.ProfileCountList)
                {
                    // ProfileId refers to a profit profile, so it is rewritten through the profit
                    // profile mapping and not the profit group one.
                    profileCount.ProfileId = idMappings.GetUpdatedId(idMappings.ProfitProfileList, profileCount.ProfileId);
                }
            }
        }

        #endregion Abstract implementation
    }
}
