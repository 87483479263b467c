/*
 * Summarizes one named dashboard group, a coin or an algorithm row, with its active count,
 * temperature, and hash rates and revenue as display strings.
 */
namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class DashboardStatsGroupModel
    {
        public DashboardStatsGroupModel()
        {
        }
        public string Name { get; set; }
        public int ActiveCount { get; set; }

        public string HashRate5s { get; set; }
        public string HashRateAvg { get; set; }
        public string Revenue { get; set; }

        /// <summary>
        /// These numeric counterparts of the display strings are skipped by Json.NET and
        /// data-contract serialization. Clients see only the formatted text, while the numbers
        /// exist in memory only.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public double HashRate5sValue { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public double HashRateAvgValue { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public double RevenuePerDayValue { get; set; }

        public int Temperature { get; set; }
    }
}
