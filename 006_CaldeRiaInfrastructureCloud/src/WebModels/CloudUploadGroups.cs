/*
 * Carries the index and heat map models with notifications, account, meta data, a system id and a
 * miner count. The constructor creates MetaModel and leaves every other reference null.
 */
namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class CloudUploadGroups : ICloudUpload
    {
        public CloudUploadGroups()
        {
            this.MetaModel = new MetaModel();
        }

        public IndexModel IndexModel { get; set; }
        public NotificationsModel NotificationsModel { get; set; }
        public AccountModels.AccountModel AccountModel { get; set; }


        public MinerGroups.HeatMapsAllModel HeatMapsModel { get; set; }
        public MetaModel MetaModel { get; set; }
        public int SystemId { get; set; }
        public int MinerCount { get; set; }
    }
}
