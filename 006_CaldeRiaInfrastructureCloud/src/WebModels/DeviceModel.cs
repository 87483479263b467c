/*
 * Bundles a named device with its status, hardware, progress and speed sections. The constructor
 * leaves all four sections null.
 */
namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class DeviceModel
    {
        public DeviceModel()
        {
        }

        public string Name { get; set; }

        public StatusInfoModel StatusInfo { get; set; }

        public DeviceInfoModel DeviceInfo { get; set; }

        public ProgressInfoModel ProgressInfo { get; set; }

        public SpeedInfoModel SpeedInfo { get; set; }
    }
}
