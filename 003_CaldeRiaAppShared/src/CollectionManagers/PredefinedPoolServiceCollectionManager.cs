using CaldeRia.Infrastructure.Mining.Pools;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public class PredefinedPoolServiceCollectionManager : CollectionManager<PoolService>, IPredefinedPoolServiceCM
    {
        public PredefinedPoolServiceCollectionManager() : base(configData.PredefinedPoolServiceList, configData.CollectionNextIdentifier.PredefinedPoolServiceId)
        {
        }

        protected override void UpdateOriginalList(List<PoolService> originalList, int currentHighestId)
        {
            configData.PredefinedPoolServiceList = originalList;
            configData.CollectionNextIdentifier.PredefinedPoolServiceId = currentHighestId;
        }

        /// <summary>
        /// Gives the service a new id and commits it at once.
        /// </summary>
        public void AddNew(PoolService ps)
        {
            ps.ID = GetNextID();
            CommitItem(ps);
        }
    }
}
