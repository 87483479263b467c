/*
 * Stores exchange balances as a managed collection over configData.ExchangeBalanceList, writing
 * the list and highest id back to configData when they are updated.
 */
using CaldeRia.Infrastructure.Mining.ExchangeBalances;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public class ExchangeBalanceCollectionManager : CollectionManager<ExchangeBalance>, IExchangeBalanceCM
    {
        public ExchangeBalanceCollectionManager() : base(configData.ExchangeBalanceList, configData.CollectionNextIdentifier.ExchangeBalanceId)
        {
        }

        protected override void UpdateOriginalList(List<ExchangeBalance> originalList, int currentHighestId)
        {
            configData.ExchangeBalanceList = originalList;
            configData.CollectionNextIdentifier.ExchangeBalanceId = currentHighestId;
        }
    }
}
