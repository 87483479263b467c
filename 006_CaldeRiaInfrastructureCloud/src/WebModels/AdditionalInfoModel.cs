/*
 * Holds a display URL and a worker string for serialization.
 */
using Newtonsoft.Json;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class AdditionalInfoModel
    {
        /// <summary>
        /// Both attributes keep CombinedDisplay out of Newtonsoft and data-contract serialized
        /// output.
        /// </summary>
        [JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public string CombinedDisplay { get; set; }
        public string DisplayUrl { get; set; }
        public string Worker { get; set; }
    }
}
