/*
 * Status text for the web client: a display string and a third status line. The combined and
 * formatted forms are excluded from JSON.
 */
using Newtonsoft.Json;

namespace CaldeRia.Entities.WebModels
{
    public class StatusInfoModel
    {
        public StatusInfoModel()
        {
        }

        [JsonIgnore]
        public string CombinedDisplay { get; set; }
        [JsonIgnore]
        public string FormattedStatusLine3 { get; set; }
        public string StatusDisplay { get; set; }
        public string StatusLine3 { get; set; }
    }
}
