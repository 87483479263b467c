/*
 * Gathers optional GPU tuning values, any of which may be left null; HasValue reports whether at
 * least one is set.
 */
namespace CaldeRia.ResourceAccess.Gpu.Shared.Entities
{
    public class GpuSet
    {
        public GpuValue<int> CoreClock { get; set; }

        public GpuValue<int> MemoryClock { get; set; }

        /// <summary>
        /// Overclocking percent if the card supports it
        /// </summary>
        public GpuValue<int> PowerLimit { get; set; }

        public GpuValue<int> PowerLimitWatt { get; set; }

        public GpuValue<int> Voltage { get; set; }

        public GpuValue<int> MemoryVoltage { get; set; }

        public GpuValue<int> SocVoltage { get; set; }

        public GpuValue<int> SocClock { get; set; }

        public GpuValue<int> MinVoltage { get; set; }

        /// <summary>
        /// Fan uses GpuFanSet, where a zero speed selects automatic mode, rather than GpuValue.
        /// </summary>
        public GpuFanSet Fan { get; set; }

        public GpuValue<bool> ForcePerformanceState { get; set; }

        public bool HasValue()
        {
            // True when at least one of the eleven properties is non-null; the values inside are
            // not inspected, so a set holding only zeros still counts.
            return CoreClock != null ||
                MemoryClock != null ||
                PowerLimit != null ||
                PowerLimitWatt != null ||
                Fan != null ||
                Voltage != null ||
                MemoryVoltage != null ||
                SocVoltage != null ||
                SocClock != null ||
                MinVoltage != null ||
                ForcePerformanceState != null;
        }
    }
}
