using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Intelligence;
using System.Collections.Generic;
using System.Linq;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public class PoolBalanceCollectionManager : CollectionManager<PoolBalance>, IPoolBalanceCM
    {
        public PoolBalanceCollectionManager() : base(configData.PoolBalanceList, configData.CollectionNextIdentifier.PoolBalanceId)
        {
        }

        protected override void UpdateOriginalList(List<PoolBalance> originalList, int currentHighestId)
        {
            configData.PoolBalanceList = originalList;
            configData.CollectionNextIdentifier.PoolBalanceId = currentHighestId;
        }

        /// <summary>
        /// Every pool with its API enabled gets one generated balance entry (user = wallet address,
        /// or worker name when there is none); generated entries of pools gone or with the API off
        /// are removed.
        /// </summary>
        public void ReconstructGenerated()
        {
            var pools = configData.MinerSettings.SinglePoolList.Where(d => d.EnableApi && d.OnlineServiceType != OnlineServiceType.Unknown).ToList();
            var changed = new List<PoolBalance>();

            foreach (var pool in pools)
            {
                var user = string.IsNullOrEmpty(pool.WalletAddress) ? pool.WorkerName : pool.WalletAddress;
                var balance = GetAll().Find(d => d.IsGenerated() && d.PoolId == pool.ID);
                if (balance == null)
                {
                    balance = CreateNewItem();
                    balance.PoolId = pool.ID;
                }
                else
                {
                    balance = balance.Clone();
                }

                balance.Description = pool.GetDescription();
                balance.ProviderType = pool.OnlineServiceType;
                balance.GeneratedType = pool.OnlineServiceType;
                balance.UserList = new List<BalanceUser> { new BalanceUser { User = user, ApiKey = pool.ApiKey } };
                changed.Add(balance);
            }

            if (changed.Count > 0)
            {
                CommitItems(changed);
            }

            var remove = GetAll().Where(d => d.IsGenerated() && !pools.Any(p => p.ID == d.PoolId)).Select(d => d.ID).ToList();
            RemoveAndCommit(remove);
        }
    }
}
