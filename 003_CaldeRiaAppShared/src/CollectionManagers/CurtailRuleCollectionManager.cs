/*
 * Keeps curtail rules in a managed collection backed by configData.CurtailRuleList, with their
 * next id in CollectionNextIdentifier.
 */
using CaldeRia.App.Shared.CurtailRules;

using System.Collections.Generic;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public class CurtailRuleCollectionManager : CollectionManager<CurtailRule>, ICurtailRuleCM
    {
        public CurtailRuleCollectionManager() : base(configData.CurtailRuleList, configData.CollectionNextIdentifier.CurtailRuleId)
        {
        }
        /// <summary>
        /// Writes the committed list and highest id back to configData so both persist with it.
        /// </summary>
        protected override void UpdateOriginalList(List<CurtailRule> originalList, int currentHighestId)
        {
            configData.CurtailRuleList = originalList;
            configData.CollectionNextIdentifier.CurtailRuleId = currentHighestId;
        }
    }
}
