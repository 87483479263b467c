/*
 * Describes one mining device's hardware readings for the web layer: type, name, clocks, voltage,
 * fan, temperatures, power, PCI bus, memory and vendor. Voltage appears twice, as the GpuVoltage
 * string and the Voltage double. Fan data comes as speed, percent and a list for ASICs.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.GPU;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class DeviceInfoModel
    {
        public DeviceInfoModel()
        {
        }

        public string DeviceType { get; set; }
        public int GpuActivity { get; set; }
        public string Name { get; set; }
        public int GpuClock { get; set; }
        public int GpuMemoryClock { get; set; }
        public string GpuVoltage { get; set; }

        public double Voltage { get; set; }
        public double Frequency { get; set; }

        public string Additional { get; set; }
        public int GpuPowertune { get; set; }
        public int FanSpeed { get; set; }
        public int FanPercent { get; set; }
        /// <summary>
        /// The constructor does not create this list, so it stays null until assigned.
        /// </summary>
        public List<int> AsicFanList { get; set; }
        public int Temperature { get; set; }

        public int ChipTemperature { get; set; }
        public int MemoryTemperature { get; set; }
        public int HotspotTemperature { get; set; }
        public int PowerUsage { get; set; }
        public int PciBusId { get; set; }
        public int TotalMemory { get; set; }
        public string SubvendorName { get; set; }
        public GpuVendor GpuVendor { get; set; }
    }
}
