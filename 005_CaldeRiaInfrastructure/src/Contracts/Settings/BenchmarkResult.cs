using System;

namespace CaldeRia.Infrastructure.Contracts.Settings
{
    /// <summary>
    /// Hash rate figures tied to the engine type, version and UTC time of the benchmark.
    /// </summary>
    public class BenchmarkResult : HashRate, ICloneable
    {
        public BenchmarkResult()
        {
        }

        /// <summary>
        /// Copies only the six rate and power values from the given HashRate.
        /// </summary>
        public BenchmarkResult(HashRate hr):base()
        {
            this.Hashrate = hr.Hashrate;
            this.Metric = hr.Metric;
            this.DualHashrate = hr.DualHashrate;
            this.DualMetric = hr.DualMetric;
            this.PowerUsage = hr.PowerUsage;
            this.DualPowerUsage = hr.DualPowerUsage;
        }

        public string EngineType { get; set; }

        public string EngineVersion { get; set; }

        public DateTime DateUtc { get; set; }


        /// <summary>
        /// Returns object to satisfy ICloneable, so callers must cast to BenchmarkResult.
        /// </summary>
        public object Clone()
        {
            return new BenchmarkResult(this)
            {
                EngineType = this.EngineType,
                EngineVersion = this.EngineVersion,
                DateUtc = this.DateUtc
            };
        }
    }
}
