/*
 * Manages the exchange list in configData and tops it up with every exchange type that
 * ExchangeManager offers. The constructor loads the stored list, appends any missing types to
 * configData.ExchangeList, then loads that list again. Ids come from GetNextID.
 */
using CaldeRia.App.Shared.Coins.Exchanges;
using CaldeRia.Infrastructure.Mining.CoinStatServices.Exchanges;
using CaldeRia.App.Shared.Settings.Mining;

using System.Collections.Generic;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public class ExchangeCollectionManager : CollectionManager<Exchange>, IExchangeCM
    {
        public ExchangeCollectionManager() : base(configData.CollectionNextIdentifier.ExchangeId)
        {
            // The first load lets SynchronizeWithExchanges read the stored exchanges through
            // GetAll. The second load re-reads configData.ExchangeList, because the new entries
            // are appended to it directly rather than committed.
            InitCollection(configData.ExchangeList);
            SynchronizeWithExchanges();
            InitCollection(configData.ExchangeList);
        }
        protected override void UpdateOriginalList(List<Exchange> originalList, int currentHighestId)
        {
            configData.ExchangeList = originalList;
            configData.CollectionNextIdentifier.ExchangeId = currentHighestId;
        }
        private void SynchronizeWithExchanges()
        {
            List<Exchange> currentExchanges = GetAll();
            List<ExchangeType> currentExSet = new List<ExchangeType>();
            foreach(Exchange item in currentExchanges)
            {
                currentExSet.Add(item.ExchangeType);
            }
            ExchangeManager manager = new ExchangeManager();
            var managerExSet = manager.GetExchangesSet();
            // Leaves only the types the manager offers that the stored list lacks. For example, if
            // it offers A, B and C and the list holds A, entries are created for B and C.
            managerExSet.ExceptWith(currentExSet);
            foreach(ExchangeType item in managerExSet)
            {
                configData.ExchangeList.Add(new Exchange()
                {
                    ID = GetNextID(),
                    ExchangeType = item,
                    Description = manager.GetDescription(item)
                });
            }
        }
    }
}
