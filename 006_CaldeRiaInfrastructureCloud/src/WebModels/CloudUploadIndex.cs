/*
 * Holds the index, notifications and account models with meta data, a system id and a miner count.
 * CloudUploadDashboardFilter, CloudUploadHeatmapsFilter and CloudUploadPools extend it and inherit
 * the MetaModel its constructor creates.
 */
namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class CloudUploadIndex : ICloudUpload
    {
        public CloudUploadIndex()
        {
            this.MetaModel = new MetaModel();
        }

        public IndexModel IndexModel { get; set; }
        public NotificationsModel NotificationsModel { get; set; }
        public AccountModels.AccountModel AccountModel { get; set; }
        public MetaModel MetaModel { get; set; }
        public int SystemId { get; set; }
        public int MinerCount { get; set; }
    }
}
