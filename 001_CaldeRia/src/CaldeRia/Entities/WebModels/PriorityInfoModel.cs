/*
 * Web payload of a pool's priority and quota; CombinedDisplay is left out of JSON output.
 */
using Newtonsoft.Json;

namespace CaldeRia.Entities.WebModels
{
    public class PriorityInfoModel
    {
        public PriorityInfoModel()
        {
        }

        [JsonIgnore]
        public string CombinedDisplay { get; set; }
        public int Priority { get; set; }
        public int Quota { get; set; }
    }
}
