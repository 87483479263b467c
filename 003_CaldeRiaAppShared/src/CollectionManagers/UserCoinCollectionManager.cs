using CaldeRia.Infrastructure.Components.Currency;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public class UserCoinCollectionManager : CollectionManager<UserCoin>, IUserCoinCM
    {
        public UserCoinCollectionManager() : base(configData.UserCoinList, configData.CollectionNextIdentifier.UserCoinId)
        {
        }

        protected override void UpdateOriginalList(List<UserCoin> originalList, int currentHighestId)
        {
            configData.UserCoinList = originalList;
            configData.CollectionNextIdentifier.UserCoinId = currentHighestId;
        }
    }
}
