/*
 * Manages the stored rule groups and keeps at least one. If the stored list is empty, the
 * constructor adds a default group with id 1 and the localised default description.
 * UpdateOriginalList writes the list and highest id back into the settings.
 */
using CaldeRia.App.Shared.Rules;
using CaldeRia.Localization;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public class RuleGroupCollectionManager : CollectionManager<RuleGroup>, IRuleGroupCM
    {
        public RuleGroupCollectionManager() : base(
            configData.RuleGroupList,
            configData.CollectionNextIdentifier.RuleGroupId)
        {
            // The collection is initialised before the emptiness check and again after it, so it
            // also holds the default group added directly to the stored list.
            InitCollection(configData.RuleGroupList);

            if (configData.RuleGroupList.Count == 0)
            {
                configData.RuleGroupList.Add(new RuleGroup()
                {
                    ID = 1,
                    Description = Loc.GetString("Common.RuleGroup.Default"),
                });
            }

            InitCollection(configData.RuleGroupList);
        }

        protected override void UpdateOriginalList(List<RuleGroup> originalList, int currentHighestId)
        {
            configData.RuleGroupList = originalList;
            configData.CollectionNextIdentifier.RuleGroupId = currentHighestId;
        }

        public override RuleGroup CreateNewItem()
        {
            return base.CreateNewItem();
        }
    }
}
