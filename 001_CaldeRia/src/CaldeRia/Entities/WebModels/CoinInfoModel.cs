/*
 * Web payload for a miner's coin and revenue figures, holding formatted strings alongside a
 * numeric daily value.
 */
using Newtonsoft.Json;

namespace CaldeRia.Entities.WebModels
{
    public class CoinInfoModel
    {
        public CoinInfoModel()
        {
            // Defaults to an empty string rather than null; JSON output skips it.
            this.CombinedDisplay = string.Empty;
        }

        [JsonIgnore]
        public string CombinedDisplay { get; set; }
        public string DisplayName { get; set; }
        public string RevenuePerDay { get; set; }
        public double RevenuePerDayValue { get; set; }
        public string RevenuePerMonth { get; set; }
    }
}
