using System;

namespace CaldeRia.Infrastructure.Engines.Common.Engine
{
    /// <summary>
    /// Abilities an engine has beyond the common ones. A [Flags] set: test a member with &amp;.
    /// </summary>
    [Flags]
    public enum MinerBaseFeature
    {
        /// <summary>
        /// The software reports power per GPU, so a single-GPU benchmark can measure it alone.
        /// </summary>
        SupportsSeperateGpuPowerUsage = 0x1
    }
}
