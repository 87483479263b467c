using System;

namespace CaldeRia.Infrastructure.Engines.SoftwareDefs
{
    /// <summary>
    /// What a mining software can do, as its software definition lists it. A [Flags] set.
    /// </summary>
    [Flags]
    public enum EngineFeatures
    {
        None = 0,

        /// <summary> Its hashrate can be measured by a benchmark run. </summary>
        Benchmark = 0x1,

        /// <summary> It can be benchmarked with no pool to mine on. </summary>
        OfflineBenchmark = 0x2
    }
}
