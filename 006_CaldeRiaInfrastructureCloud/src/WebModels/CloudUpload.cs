/*
 * Bundles the dashboard, index, notifications, pool software, account and heat map models into one
 * upload, together with meta data, a system id and a miner count. The constructor creates only
 * MetaModel, and every other model stays null until it is assigned.
 */
namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class CloudUpload : ICloudUpload
    {
        public CloudUpload()
        {
            this.MetaModel = new MetaModel();
        }

        public DashboardModel DashboardModel { get; set; }
        public IndexModel IndexModel { get; set; }
        public NotificationsModel NotificationsModel { get; set; }
        public PoolSoftwareModel PoolSoftwareModel { get; set; }
        public AccountModels.AccountModel AccountModel { get; set; }
        public MinerGroups.HeatMapsAllModel HeatMapsModel { get; set; }
        public MetaModel MetaModel { get; set; }
        public int SystemId { get; set; }
        public int MinerCount { get; set; }
    }
}
