using CaldeRia.Infrastructure.Contracts.Pool;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldeRia.App.Shared.CollectionManagers
{
    /// <summary>
    /// The user's pools; the automatically defined pools (ConfigData.AutoPoolList) are kept in the
    /// same collection, marked IsAutoPool.
    /// </summary>
    public class SinglePoolCollectionManager : CollectionManager<SinglePool>, ISinglePoolCM
    {
        public SinglePoolCollectionManager() : base(configData.MinerSettings.SinglePoolList, configData.CollectionNextIdentifier.SinglePoolId)
        {
        }

        protected override void UpdateOriginalList(List<SinglePool> originalList, int currentHighestId)
        {
            configData.MinerSettings.SinglePoolList = originalList;
            configData.CollectionNextIdentifier.SinglePoolId = currentHighestId;
        }

        public override void AddIdMapping(int oldId, int newId, Infrastructure.Entities.CollectionIdMappings idMappings)
        {
            idMappings.SinglePoolList.Add(oldId, newId);
        }

        public List<SinglePool> GetFilteredList(bool useTransaction, bool? includePredefined = null)
        {
            var list = useTransaction ? GetCurrentWorkingList() : GetAll();
            if (includePredefined == false)
            {
                return list.Where(d => !d.IsAutoPool).ToList();
            }
            return new List<SinglePool>(list);
        }

        public SinglePool GetExistingPoolByDefined(SinglePool definedPool)
        {
            if (definedPool == null)
            {
                return null;
            }
            return GetAll().Find(d => string.Equals(d.Url, definedPool.Url, StringComparison.OrdinalIgnoreCase)
                && d.WorkerName == definedPool.WorkerName && d.WalletAddress == definedPool.WalletAddress);
        }

        /// <summary>
        /// Adds the defined auto pools that are not in the collection yet; with performCleanup the
        /// auto pools no longer defined are removed.
        /// </summary>
        public void ReconstructPredefined(bool performCleanup = false)
        {
            var defined = configData.AutoPoolList ?? new List<SinglePool>();
            var add = new List<SinglePool>();
            foreach (var pool in defined)
            {
                if (GetExistingPoolByDefined(pool) == null)
                {
                    var item = CreateNewItem(pool);
                    item.IsAutoPool = true;
                    add.Add(item);
                }
            }
            if (add.Count > 0)
            {
                CommitItems(add);
            }

            if (performCleanup)
            {
                var remove = GetAll().Where(d => d.IsAutoPool && !defined.Any(p => string.Equals(p.Url, d.Url, StringComparison.OrdinalIgnoreCase)
                    && p.WorkerName == d.WorkerName && p.WalletAddress == d.WalletAddress)).Select(d => d.ID).ToList();
                RemoveAndCommit(remove);
            }
        }

        public SinglePool CreateCommitItem(SinglePool pool)
        {
            var item = CreateNewItem(pool);
            CommitItem(item);
            return item;
        }
    }
}
