/*
 * Carries one benchmark result as plain get/set properties: a name, a hashrate and a MetricPrefix
 * unit. DeviceBenchmarkRoot holds a list of these entries.
 */
using CaldeRia.Infrastructure.Contracts.Settings;

namespace CaldeRia.Infrastructure.Mining.DeviceBenchmarks
{
    public class DeviceBenchmarkEntry
    {
        private string algorithmName;
        private double hashrate;
        private MetricPrefix unit;


        public DeviceBenchmarkEntry()
        {

        }

        public string Name
        {
            get { return algorithmName; }
            set { algorithmName = value; }
        }

        public double Hashrate
        {
            get { return hashrate; }
            set { hashrate = value; }
        }

        public MetricPrefix Unit
        {
            get { return unit; }
            set { unit = value; }
        }
    }
}
