/*
 * Web payload of one device's details: type, activity, intensity, name, clocks, voltage, power
 * tuning, fan speed and percentage, and temperature. Voltage and intensity are strings while the
 * other figures are integers.
 */
using CaldeRia.Infrastructure.Contracts.Devices;

namespace CaldeRia.Entities.WebModels
{
    public class DeviceInfoModel
    {
        public DeviceInfoModel()
        {
        }

        public string DeviceType { get; set; }
        public int GpuActivity { get; set; }
        public string Intensity { get; set; }
        public string Name { get; set; }
        public int GpuClock { get; set; }
        public int GpuMemoryClock { get; set; }
        public string GpuVoltage { get; set; }
        public int GpuPowertune { get; set; }
        public int FanSpeed { get; set; }
        public int FanPercent { get; set; }
        public int Temperature { get; set; }
    }
}
