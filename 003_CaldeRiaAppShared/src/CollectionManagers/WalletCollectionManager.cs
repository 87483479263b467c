using CaldeRia.App.Shared.WalletBalances;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public class WalletCollectionManager : CollectionManager<Wallet>, IWalletCM
    {
        public WalletCollectionManager() : base(configData.WalletList, configData.CollectionNextIdentifier.WalletId)
        {
        }

        protected override void UpdateOriginalList(List<Wallet> originalList, int currentHighestId)
        {
            configData.WalletList = originalList;
            configData.CollectionNextIdentifier.WalletId = currentHighestId;
        }
    }
}
