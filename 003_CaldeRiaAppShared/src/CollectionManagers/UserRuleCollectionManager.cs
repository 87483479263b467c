using CaldeRia.App.Shared.Rules;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public class UserRuleCollectionManager : CollectionManager<UserRule>, IUserRuleCM
    {
        public UserRuleCollectionManager() : base(configData.UserRuleList, configData.CollectionNextIdentifier.UserRuleId)
        {
        }

        protected override void UpdateOriginalList(List<UserRule> originalList, int currentHighestId)
        {
            configData.UserRuleList = originalList;
            configData.CollectionNextIdentifier.UserRuleId = currentHighestId;
        }
    }
}
