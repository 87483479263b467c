/*
 * Defines the account, notification and meta data, plus system id and miner count, that a cloud
 * upload carries.
 */
using CaldeRia.Infrastructure.Cloud.AccountModels;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public interface ICloudUpload
    {
        NotificationsModel NotificationsModel { get; set; }
        AccountModel AccountModel { get; set; }
        MetaModel MetaModel { get; set; }
        int SystemId { get; set; }
        int MinerCount { get; set; }
    }
}
