/*
 * Holds three integer miner counts: running, total and devices, each starting at zero.
 */
namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class MinerDeviceModel
    {
        public MinerDeviceModel()
        {
        }

        public int RunningCount { get; set; }
        public int TotalCount { get; set; }
        public int DeviceCount { get; set; }
    }
}
