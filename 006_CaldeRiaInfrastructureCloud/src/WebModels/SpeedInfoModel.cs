/*
 * Holds hashrate readings for display: each has a text form and a numeric value, plus ideal
 * hashrate and power figures and extra lines.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class SpeedInfoModel
    {
        /// <summary>
        /// This starts CombinedDisplay as empty rather than null.
        /// </summary>
        public SpeedInfoModel()
        {
            CombinedDisplay = string.Empty;
        }

        /// <summary>
        /// Json.NET and data contract serialization both skip this value, so it stays local and is
        /// rebuilt after deserialization.
        /// </summary>
        [JsonIgnore]
        [IgnoreDataMember]
        public string CombinedDisplay { get; set; }
        public string Hashrate { get; set; }
        public double HashrateValue { get; set; }

        public bool SupportAvgHashrate { get; set; }
        public string SecondaryHashrate { get; set; }
        public double SecondaryHashrateValue { get; set; }
        public string AvgHashrate { get; set; }
        public double AvgHashrateValue { get; set; }

        public double IdealHashrateValue { get; set; }
        public double IdealPowerValue { get; set; }

        public string Line2 { get; set; }
        public string Line3 { get; set; }

        public LinePropertyModel Line2Ex { get; set; }
        public LinePropertyModel Line3Ex { get; set; }
    }
}
