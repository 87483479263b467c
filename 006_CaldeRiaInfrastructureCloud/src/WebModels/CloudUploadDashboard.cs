/*
 * Carries the dashboard, notifications and account models with meta data, a system id and a miner
 * count. Its empty constructor leaves MetaModel null, unlike the CloudUpload constructor.
 */
namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class CloudUploadDashboard : ICloudUpload
    {
        public CloudUploadDashboard()
        {
        }

        public DashboardModel DashboardModel { get; set; }
        public NotificationsModel NotificationsModel { get; set; }
        public AccountModels.AccountModel AccountModel { get; set; }
        public MetaModel MetaModel { get; set; }
        public int SystemId { get; set; }
        public int MinerCount { get; set; }
    }
}
