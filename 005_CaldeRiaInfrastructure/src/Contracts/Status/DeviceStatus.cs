using System;
using System.Collections.Generic;
using GARVARO.Infrastructure;
using ProtoBuf;
using CaldeRia.Infrastructure.Contracts.Devices;

namespace CaldeRia.Infrastructure.Contracts.Status
{
    /// <summary>
    /// Protobuf contract for one device's live readings. Fields are matched by their ProtoMember
    /// numbers, so existing numbers must never be reused or renumbered, and new fields take an
    /// unused number. Number 28 is not used here and is left free.
    /// </summary>
    [ProtoContract]
    public class DeviceStatus : IGpuDeviceStatus
    {
        /// <summary>
        ///   <para>Number of shares accepted by the pool for this device.</para>
        /// </summary>
        [ProtoMember(1)]
        public int Accepted { get; set; }

        /// <summary>
        /// Free-form extra text shown alongside the device. It may be null.
        /// </summary>
        [ProtoMember(2)]
        public string Additional { get; set; }

        /// <summary>
        /// Index of the ASIC chain this device reading belongs to.
        /// </summary>
        [ProtoMember(3)]
        public int AsicChainIndex { get; set; }

        /// <summary>
        ///   <para>Temperature of chips for this device (for example ASIC devices).</para>
        /// </summary>
        [ProtoMember(4)]
        public double ChipTemperature { get; set; }

        /// <summary>
        ///   <para>Device map strategy used for this device.</para>
        /// </summary>
        [ProtoMember(5)]
        public DeviceMapStrategy DeviceMapStrategy { get; set; }

        /// <summary>
        ///   <para>Percentage fan usage.</para>
        /// </summary>
        [ProtoMember(6)]
        public int FanPercent { get; set; }

        /// <summary>
        ///   <para>Fan speed of the device.</para>
        /// </summary>
        [ProtoMember(7)]
        public int FanSpeed { get; set; }

        /// <summary>
        ///   <para>Frequency of the device.</para>
        /// </summary>
        [ProtoMember(8)]
        public double Frequency { get; set; }

        /// <summary>
        ///   <para>GPU activity.</para>
        /// </summary>
        [ProtoMember(9)]
        public int GpuActivity { get; set; }

        /// <summary>
        ///   <para>Indicates GPU clock.</para>
        /// </summary>
        [ProtoMember(10)]
        public int GpuClock { get; set; }

        /// <summary>
        ///   <para>Voltage of the GPU.</para>
        /// </summary>
        [ProtoMember(11)]
        public double GpuVoltage { get; set; }

        /// <summary>
        ///   <para>Indicates that the device has frequency.</para>
        /// </summary>
        [ProtoMember(12)]
        public bool HasAsicFrequency { get; set; }

        /// <summary>
        ///   <para>Indicates that the device has average hash.</para>
        /// </summary>
        [ProtoMember(13, IsRequired = true)]
        public bool HasAvgHash { get; set; }

        /// <summary>
        ///   <para>Shows whether device has secondary hash value.</para>
        /// </summary>
        [ProtoMember(14)]
        public bool HasSecondaryHash { get; set; }

        /// <summary>
        ///   <para>Number of HW errors for the mining software for this device.</para>
        /// </summary>
        [ProtoMember(15)]
        public int HwErrors { get; set; }

        /// <summary>
        ///   <para>Device id.</para>
        /// </summary>
        [ProtoMember(16)]
        public int ID { get; set; }

        /// <summary>
        ///   <para>Ideal hash of the device, or null when not known.</para>
        /// </summary>
        [ProtoMember(17)]
        public double? IdealHash { get; set; }

        /// <summary>
        ///   <para>Intensity at which the device mines.</para>
        /// </summary>
        [ProtoMember(18)]
        public string Intensity { get; set; }

        /// <summary>
        /// Short-window and average hash values are kept in separate fields. HasAvgHash tells
        /// readers whether KHashAvg is meaningful.
        /// </summary>
        [ProtoMember(19)]
        public double KHash1m { get; set; }

        [ProtoMember(20)]
        public double KHash5s { get; set; }

        /// <summary>
        ///   <para>Mining software average hash value.</para>
        /// </summary>
        [ProtoMember(21)]
        public double KHashAvg { get; set; }

        /// <summary>
        /// Memory fields stay at their defaults (zero or null) for devices that report no memory
        /// information.
        /// </summary>
        [ProtoMember(22)]
        public int MemoryClock { get; set; }

        [ProtoMember(23)]
        public string MemoryVendor { get; set; }

        /// <summary>
        ///   <para>Mining software device id.</para>
        /// </summary>
        [ProtoMember(24, IsRequired = true)]
        public int MiningSoftwareDeviceId { get; set; } = -1;

        /// <summary>
        ///   <para>Name of this device.</para>
        /// </summary>
        [ProtoMember(25)]
        public string Name { get; set; }

        /// <summary>
        ///   <para>BUS ID in the operating system.</para>
        /// </summary>
        [ProtoMember(26, IsRequired = true)]
        public int PciBusId { get; set; } = -1;

        /// <summary>
        /// Number 28 is skipped between Powertune and Rejected. A later field must not take 28
        /// unless it matches whatever older data stored there.
        /// </summary>
        [ProtoMember(27)]
        public int Powertune { get; set; }

        /// <summary>
        ///   <para>Number of shares rejected from the pool for this device in mining software.</para>
        /// </summary>
        [ProtoMember(29)]
        public int Rejected { get; set; }

        /// <summary>
        /// Secondary hash values are meaningful only when HasSecondaryHash is set.
        /// </summary>
        [ProtoMember(30)]
        public double SecondaryKHash5s { get; set; }

        [ProtoMember(31)]
        public double SecondaryKHashAvg { get; set; }

        /// <summary>
        ///   <para>State of the mining software device state.</para>
        /// </summary>
        [ProtoMember(32)]
        public DeviceState State { get; set; }

        /// <summary>
        ///   <para>Name of the vendor of the device.</para>
        /// </summary>
        [ProtoMember(33)]
        public string SubvendorName { get; set; }

        /// <summary>
        ///   <para>Indicates whether this device supports mining progress.</para>
        /// </summary>
        [ProtoMember(34)]
        public bool SupportProgress { get; set; }

        /// <summary>
        ///   <para>Indicates that the device supports chip temperature.</para>
        /// </summary>
        [ProtoMember(35)]
        public bool SupportsChipTemperature { get; set; }

        /// <summary>
        ///   <para>True if the device supports share statistics.</para>
        /// </summary>
        [ProtoMember(36, IsRequired = true)]
        public bool SupportShareStats { get; set; }

        /// <summary>
        ///   <para>Temperature of the mining device.</para>
        /// </summary>
        [ProtoMember(37)]
        public double Temperature { get; set; }

        /// <summary>
        /// Total device memory. It stays zero when unknown.
        /// </summary>
        [ProtoMember(38)]
        public int TotalMemory { get; set; }

        /// <summary>
        ///   <para>Indicates the type of the mining device.</para>
        /// </summary>
        [ProtoMember(39)]
        public DeviceType Type { get; set; }

        /// <summary>
        ///   <para>Utility value of the device.</para>
        /// </summary>
        [ProtoMember(40)]
        public double Utility { get; set; }

        /// <summary>
        ///   <para>Voltage of the device.</para>
        /// </summary>
        [ProtoMember(41)]
        public double Voltage { get; set; }

        /// <summary>
        ///   <para>Power consumption</para>
        /// </summary>
        [ProtoMember(42)]
        public double PowerUsage { get; set; }

        /// <summary>
        ///   <para>Memory type</para>
        /// </summary>
        [ProtoMember(43)]
        public string MemoryType { get; set; }

        /// <summary>
        ///   <para>Hot spot temperature</para>
        /// </summary>
        [ProtoMember(44)]
        public int HotspotTemperature { get; set; }

        /// <summary>
        ///   <para>Memory temperature</para>
        /// </summary>
        [ProtoMember(45)]
        public int MemoryTemperature { get; set; }

        /// <summary>
        /// Avalon-specific identifiers. For other device types they stay at the int default of
        /// zero.
        /// </summary>
        [ProtoMember(46)]
        public int AvalonAucId { get; set; }

        [ProtoMember(47)]
        public int AvalonMmId { get; set; }

        /// <summary>
        /// PCB temperatures
        /// </summary>
        [ProtoMember(48)]
        public List<int> PcbTemperatureList { get; set; }

        /// <summary>
        /// Chip temperatures
        /// </summary>
        [ProtoMember(49)]
        public List<int> ChipTemperatureList { get; set; }

        /// <summary>
        /// PIC temperature
        /// </summary>
        [ProtoMember(50)]
        public List<int> PicTemperatureList { get; set; }

        /// <summary>
        /// True if supports chip avg temperature
        /// </summary>
        [ProtoMember(51)]
        public bool SupportsChipAvgTemperature { get; set; }

        /// <summary>
        /// Chip avg temperature
        /// </summary>
        [ProtoMember(52)]
        public double ChipAvgTemperature { get; set; }

        /// <summary>
        ///   <para>Gets a unique id of the device within given device list.</para>
        /// </summary>
        public string GetUniqueId()
        {
            // Example: a Type whose enum string is "GPU" with ID 2 gives "GPU2". The id is unique
            // only while Type and ID together are unique in the list, and nothing separates the
            // two parts.
            return $"{PerformanceEnum<DeviceType>.GetString((int)Type)}{ID.ToString()}";
        }

        /// <summary>
        /// Parameterless constructor, also used by protobuf-net when it creates instances. Share
        /// stats and average hash default to true here, so a device reports them unless a caller
        /// clears them.
        /// </summary>
        public DeviceStatus()
        {
            SupportShareStats = true;
            HasAvgHash = true;
        }

        /// <summary>
        /// Same defaults as the parameterless constructor, plus the progress flag. Keep the two
        /// constructors in step when changing defaults.
        /// </summary>
        public DeviceStatus(bool supportProgress)
        {
            SupportProgress = supportProgress;
            SupportShareStats = true;
            HasAvgHash = true;
        }
    }
}
