/*
 * Web payload for one device, filled by Populate from a DeviceDisplay into its name and its
 * status, detail, progress and speed parts.
 */
using CaldeRia.Infrastructure.Contracts.Devices;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.Entities.WebModels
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

        public void Populate(DeviceDisplay dp)
        {
            this.Name = dp.GetName();
            this.StatusInfo = dp.GetStatusInfo();
            // Writes StatusLine3 onto the object GetStatusInfo returned, so this throws if that
            // call returns null.
            this.StatusInfo.StatusLine3 = dp.GetStatusLine3();
            this.DeviceInfo = dp.GetDeviceInfo();
            this.ProgressInfo = dp.GetProgressInfo();
            this.SpeedInfo = dp.GetSpeedInfo();
        }
    }
}
