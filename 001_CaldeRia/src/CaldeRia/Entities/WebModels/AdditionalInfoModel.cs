/*
 * Web payload for a pool's extra display info, a URL and a worker; CombinedDisplay is excluded
 * from JSON output.
 */
using Newtonsoft.Json;

namespace CaldeRia.Entities.WebModels
{
    public class AdditionalInfoModel
    {
        public AdditionalInfoModel()
        {
        }

        [JsonIgnore]
        public string CombinedDisplay { get; set; }
        public string DisplayUrl { get; set; }
        public string Worker { get; set; }
    }
}
