/*
 * Builds the web view of one pool on one miner, found by the pool's runtime ID in the miner's
 * latest status update. The public Populate resolves the miner, pool status, configured pool and
 * coin in turn. If any step fails it returns false and leaves fields unset; otherwise the private
 * overload copies display parts from a PoolDisplay along with the miner's ID and name. Operation
 * flags come from the miner operation permission for the optional user group.
 */
using CaldeRia.Entities.Account;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Settings;
using Newtonsoft.Json;

namespace CaldeRia.Entities.WebModels
{
    public class PoolModel
    {
        public PoolModel()
        {
        }

        public int ID { get; set; }
        public string Name { get; set; }
        [JsonIgnore]
        public string Description { get; set; }
        public StatusInfoModel StatusInfo { get; set; }
        public AdditionalInfoModel AdditionalInfo { get; set; }
        public PriorityInfoModel PriorityInfo { get; set; }
        public ProgressInfoModel ProgressInfo { get; set; }
        public string CoinName { get; set; }

        public int MinerID { get; set; }
        public string MinerName { get; set; }
        /// <summary>
        /// Set by the public Populate before the private overload runs, which reads its ID and
        /// description.
        /// </summary>
        private MinerBase miner { get; set; }

        public bool CanRemove { get; set; }
        public bool CanDisable { get; set; }
        public bool CanEnable { get; set; }
        public bool CanPrioritize { get; set; }

        /// <summary>
        /// Needs the miner field already set and is called only from the public overload.
        /// </summary>
        private void Populate(PoolDisplay pp, CoinBase coin)
        {
            this.Name = pp.GetName();
            this.Description = pp.GetDescription(true);
            this.AdditionalInfo = pp.GetAdditionalInfo();
            this.StatusInfo = pp.GetStatusInfo();
            this.PriorityInfo = pp.GetPriorityInfo();
            this.ProgressInfo = pp.GetProgressInfo();
            // Only the plain-text form of the coin name is kept.
            this.CoinName = pp.GetCoinName(coin).PlainText;

            this.MinerID = this.miner.ID;
            this.MinerName = this.miner.Description;
        }

        public bool Populate(int minerId, int poolRuntimeId, UserGroup filterUserGroup = null)
        {
            bool isValid = false;

            var miner = MinerApplication.GetInstance().GetMinerManager().GetMiner(minerId);
            if (miner != null)
            {
                // Stored before the pool lookup, so it remains set even when false is returned.
                this.miner = miner;

                if (miner.StatusUpdate != null && miner.StatusUpdate.PoolStatusList != null)
                {
                    // Matches on runtime ID, and if several statuses share it, Find takes the
                    // first.
                    PoolStatus poolStatus = miner.StatusUpdate.PoolStatusList.Find(c => c.RuntimeId == poolRuntimeId);
                    if (poolStatus != null)
                    {
                        var pool = PoolHelper.FindPool(poolStatus, miner);

                        if (pool != null)
                        {
                            var coin = MinerApplication.GetInstance().GetCoinManager().GetCoin(pool.Coin);
                            var pp = new PoolDisplay(pool, poolStatus);

                            Populate(pp, coin);
                            // ID holds the runtime ID from the status, not the configured pool's
                            // ID.
                            ID = poolStatus.RuntimeId;

                            var hasOperationPermissions = MinerApplication.GetInstance().GetPermissionManager().HasPermission(SecureFeatureType.MinerOperation, miner.ID, filterUserGroup);
                            // Removal is offered only while the miner reports more than one pool,
                            // e.g. a single pool gives CanRemove false even with permission. The
                            // other three flags follow the permission alone.
                            this.CanRemove = hasOperationPermissions && miner.StatusUpdate.PoolStatusList.Count > 1;
                            this.CanDisable = hasOperationPermissions;
                            this.CanEnable = hasOperationPermissions;
                            this.CanPrioritize = hasOperationPermissions;

                            isValid = true;
                        }
                    }
                }
            }

            return isValid;
        }
    }
}
