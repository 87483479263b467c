namespace CaldeRia.ResourceAccess.Gpu.Shared.Entities
{
    public class GpuMemoryInfo
    {
        public int TotalMemory { get; set; }

        public GpuMemoryVendorType MemoryVendor { get; set; }

        /// <summary>
        /// Intended for vendor controllers that need to distinguish between memory types, e.g.
        /// GDDR5X vs GDDR6. Usually not specified in the more generic API interfaces.
        /// </summary>
        public string MemoryType { get; set; }

        /// <summary>
        /// Micron is shown as "MicronSK" instead of its enum name, and Unknown gives an empty
        /// string so nothing is displayed.
        /// </summary>
        public string GetMemoryVendorDisplay()
        {
            if (MemoryVendor == GpuMemoryVendorType.Micron)
            {
                return "MicronSK";
            }

            return MemoryVendor == GpuMemoryVendorType.Unknown
                ? string.Empty
                : MemoryVendor.ToString();
        }
    }
}
