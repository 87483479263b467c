/*
 * Speed figures for the web client: log interval, current and average hashrate, and work utility.
 * CombinedDisplay defaults to empty and is not serialized.
 */
using Newtonsoft.Json;

namespace CaldeRia.Entities.WebModels
{
    public class SpeedInfoModel
    {
        public SpeedInfoModel()
        {
            this.CombinedDisplay = string.Empty;
        }

        [JsonIgnore]
        public string CombinedDisplay { get; set; }
        public int LogInterval { get; set; }
        public string Hashrate { get; set; }
        public string AvgHashrate { get; set; }
        public string WorkUtility { get; set; }
    }
}
