using CaldeRia.Infrastructure.Contracts.Devices;
using CaldeRia.Infrastructure.Contracts.Serialization;
using CaldeRia.Infrastructure.Contracts.Status;
using System;
using ProtoBuf;

namespace CaldeRia.Infrastructure.SimpleApi
{
    /// <summary>
    /// Status record for one device, filled in by a mining-software integration and read as plain
    /// properties.
    /// </summary>
    public class DeviceStatusApi
    {
        /// <summary>
        /// Defaults assume a GPU that is enabled; callers reporting other device kinds or states
        /// must overwrite Type and State.
        /// </summary>
        public DeviceStatusApi(bool supportProgress = false)
        {
            SupportProgress = supportProgress;
            Type = DeviceType.GPU;
            State = DeviceState.Enabled;

            // -1 marks the bus id as unknown, since 0 is a valid PCI bus number.
            PciBusId = -1;
            // -1 marks the mining software's own device id as unknown, keeping it distinct from
            // device 0.
            MiningSoftwareDeviceId = -1;
        }
        
        /// <summary>
        /// Type of the miner device (GPU, ASIC, etc)
        /// </summary>
        public DeviceType Type { get; set; }

        /// <summary>
        /// State of the miner device (running, stopped etc)
        /// </summary>
        public DeviceState State { get; set; }

        /// <summary>
        /// Information whether the controlled mining software supports device level progress report.
        /// </summary>
        public bool SupportProgress { get; set; }

        /// <summary>
        /// Temperature reported by the device
        /// </summary>
        public int Temperature { get; set; }
        /// <summary>
        /// Memory temperature, in the same units as Temperature; stays 0 when not set.
        /// </summary>
        public int MemoryTemperature { get; set; }

        /// <summary>
        /// What is the average device hashrate in h/s (computed during last few minutes)
        /// </summary>
        public double? HashrateAvg { get; set; }

        /// <summary>
        /// What is the current device hasrate in h/s (undelying logic averages last couple measurement to prevent spikes)
        /// </summary>
        public double HashrateCurrent { get; set; }

        /// <summary>
        /// What is the current Secondary device hasrate in h/s (undelying logic averages last couple measurement to prevent spikes)
        /// </summary>
        public double? SecondaryHashrateCurrent { get; set; }

        /// <summary>
        /// Number of shares the device believes it sent to the pool that were accepted.
        /// </summary>
        public int Accepted { get; set; }

        /// <summary>
        /// Number of shares the device believes it sent to the pool that were rejected.
        /// </summary>
        public int Rejected { get; set; }

        /// <summary>
        /// Number of hardware errors the device encountered.
        /// </summary>
        public int HwErrors { get; set; }

        /// <summary>
        /// Name (friendly name) of the device.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Fan speed in RPM if available.
        /// </summary>
        public int FanSpeed { get; set; }

        /// <summary>
        /// Fan percentage if available.
        /// </summary>
        public int FanPercent { get; set; }

        /// <summary>
        /// Gpu clock speed (MHz)
        /// </summary>
        public int GpuClock { get; set; }

        /// <summary>
        /// Memory clock speed (MHz)
        /// </summary>
        public int MemoryClock { get; set; }

        /// <summary>
        /// Gpu voltage (mV)
        /// </summary>
        public double GpuVoltage { get; set; }

        /// <summary>
        /// Gpu activity - percentage of 3D mode used
        /// </summary>
        public int GpuActivity { get; set; }

        /// <summary>
        /// Device powertune level
        /// </summary>
        public int Powertune { get; set; }

        /// <summary>
        /// Device power usage in W.
        /// </summary>
        public double PowerUsage { get; set; }

        /// <summary>
        /// Device intensity.
        /// </summary>
        public string Intensity { get; set; }

        /// <summary>
        /// Numeric id of the device.
        /// </summary>
        public int DeviceId { get; set; }

        /// <summary>
        /// PCI bus the device sits on, or -1 when the integration did not report it.
        /// </summary>
        public int PciBusId { get; set; }

        /// <summary>
        /// Numeric id of the device, according to mining software
        /// </summary>
        public int MiningSoftwareDeviceId { get; set; }

        /// <summary>
        /// Device identifier as text, according to mining software, for software that does not use
        /// numeric ids.
        /// </summary>
        public string MiningSoftwareDeviceStr { get; set; }
    }
}
