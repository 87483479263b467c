/*
 * Three progress lines for the web client; CombinedDisplay defaults to an empty string and is left
 * out of JSON.
 */
using Newtonsoft.Json;

namespace CaldeRia.Entities.WebModels
{
    public class ProgressInfoModel
    {
        public ProgressInfoModel()
        {
            this.CombinedDisplay = string.Empty;
        }

        [JsonIgnore]
        public string CombinedDisplay { get; set; }
        public string Line1 { get; set; }
        public string Line2 { get; set; }
        public string Line3 { get; set; }
    }
}
