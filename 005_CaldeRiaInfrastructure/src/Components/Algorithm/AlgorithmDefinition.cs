using CaldeRia.Infrastructure.Contracts.Settings;

namespace CaldeRia.Infrastructure.Components.Algorithm
{
    /// <summary>
    /// One algorithm of the software definition file, with the hash rate assumed until a miner
    /// has been measured.
    /// </summary>
    public class AlgorithmDefinition
    {
        public string Algorithm { get; set; }

        public string Name { get; set; }

        public double DefaultHashrate { get; set; }

        public MetricPrefix DefaultMetric { get; set; }
    }
}
