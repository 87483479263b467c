/*
 * Carries only the notifications and account models with meta data, a system id and a miner count.
 * The empty constructor leaves every reference null and both counts at zero.
 */
namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class CloudUploadNotifications : ICloudUpload
    {
        public CloudUploadNotifications()
        {
        }

        public NotificationsModel NotificationsModel { get; set; }
        public AccountModels.AccountModel AccountModel { get; set; }
        public MetaModel MetaModel { get; set; }
        public int SystemId { get; set; }
        public int MinerCount { get; set; }
    }
}
