namespace CaldeRia.ResourceAccess.Gpu.Shared.Entities
{
    /// <summary>
    /// Live status of a card. Reference-typed members stay null unless set.
    /// </summary>
    public class GpuPerformanceStatus
    {
        public GpuSpeedValue ClockSpeed { get; set; }

        public GpuValue<uint> Voltage { get; set; }

        public GpuFanValue Fan { get; set; }

        public uint PowerConsumption { get; set; }

        public uint Temperature { get; set; }

        /// <summary>
        /// Adapter dependent, used only where supported
        /// </summary>
        public uint HotspotTemperature { get; set; }

        /// <summary>
        /// Adapter dependent, used only where supported
        /// </summary>
        public uint MemoryTemperature { get; set; }

        public uint Utilization { get; set; }

        /// <summary>
        /// A flag the reader can set to request that the card be initialized again.
        /// </summary>
        public bool MustReinitialize { get; set; }
    }
}
