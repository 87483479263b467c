/*
 * Metadata attached to each web response: update time, edition, version and a cloud data string.
 */
using System;

namespace CaldeRia.Entities.WebModels
{
    public class MetadataModel
    {
        public MetadataModel()
        {
        }

        public string Updated { get; set; }
        public string Edition { get; set; }
        public string Version { get; set; }
        public string CloudData { get; set; }

        public void SetUpdatedTime()
        {
            // Local time in the current culture's default format, not UTC.
            this.Updated = DateTime.Now.ToString();
        }
    }
}
