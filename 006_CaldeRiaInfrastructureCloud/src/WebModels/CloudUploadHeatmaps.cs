/*
 * Carries heat maps with notifications, account, meta data, a system id and a miner count. Its
 * empty constructor leaves MetaModel and every other reference null.
 */
namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class CloudUploadHeatmaps : ICloudUpload
    {
        public CloudUploadHeatmaps()
        {
        }

        public MinerGroups.HeatMapsAllModel HeatMapsModel { get; set; }
        public NotificationsModel NotificationsModel { get; set; }
        public AccountModels.AccountModel AccountModel { get; set; }
        public MetaModel MetaModel { get; set; }
        public int SystemId { get; set; }
        public int MinerCount { get; set; }
    }
}
