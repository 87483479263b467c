/*
 * Gives callers one object for reaching pool lists, host lists, the coin store and a display
 * setting. The constructor flag decides, for every pool and host lookup, whether the registered
 * collection managers answer from their current working list or from their committed items. Each
 * manager is fetched from ObjectContainer on every call, and the coin store is fetched only on
 * first use.
 */
using CaldeRia.Infrastructure;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.App.Shared.Settings;
using GARVARO.Infrastructure;

using System.Collections.Generic;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public class CollectionsProvider : ICollectionsProvider
    {
        /// <summary>
        /// Fixed at construction. When true, lookups see uncommitted edits held in each manager's
        /// working list.
        /// </summary>
        private readonly bool isTransactionBased;
        private ICoinStore coinStore = null;
        private readonly ConfigData config = ObjectContainer.Get<ConfigData>();

        public CollectionsProvider(bool isTransactionBased)
        {
            this.isTransactionBased = isTransactionBased;
        }

        #region ICollectionsProvider

        /// <summary>
        /// The same flag picks the matching by-id call below, so a list and a single lookup from
        /// one provider read from the same side.
        /// </summary>
        public List<SinglePool> SinglePoolList => 
            isTransactionBased ? 
                ObjectContainer.Get<ISinglePoolCM>().GetCurrentWorkingList() : ObjectContainer.Get<ISinglePoolCM>().GetAll();

        public SinglePool GetSinglePool(int id) =>
            isTransactionBased ? 
                ObjectContainer.Get<ISinglePoolCM>().GetCurrentById(id) : ObjectContainer.Get<ISinglePoolCM>().GetById(id);

        public List<GroupPool> GroupPoolList =>
            isTransactionBased ? 
                ObjectContainer.Get<IGroupPoolCM>().GetCurrentWorkingList() : ObjectContainer.Get<IGroupPoolCM>().GetAll();

        public List<Host> HostList =>
            isTransactionBased ? 
                ObjectContainer.Get<IHostCM>().GetCurrentWorkingList() : ObjectContainer.Get<IHostCM>().GetAll();

        public Host GetCurrentHost(int id) =>
            isTransactionBased ? 
                ObjectContainer.Get<IHostCM>().GetCurrentById(id) : ObjectContainer.Get<IHostCM>().GetById(id);
        
        /// <summary>
        /// Resolved on first access and cached in the field, so later calls return the same
        /// instance.
        /// </summary>
        public ICoinStore CoinStore => coinStore ?? (coinStore = ObjectContainer.Get<ICoinStore>());

        /// <summary>
        /// Null-safe: a missing config or missing appearance settings yields false instead of
        /// throwing.
        /// </summary>
        public bool IsMinerAppendProxyName => config?.AppearanceSettings?.ProxyAppendName == true;
        #endregion
    }
}
