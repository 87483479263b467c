using CaldeRia.Infrastructure.Cloud.WebModels.Settings;
using System;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class MetadataModel
    {
        public MetadataModel()
        {
            InfoList = new List<string>();
            WarningList = new List<LinePropertyModel>();
        }

        public string Updated { get; set; }
        public string Edition { get; set; }
        public string Version { get; set; }
        public string Copyright { get; set; }
        public int NotificationCount { get; set; }
        public List<string> InfoList { get; set; }
        public List<LinePropertyModel> WarningList { get; set; }
        public WebSettingsModel WebSettings { get; set; }

        /// <summary>
        /// Stores the current local time as text, formatted by the current culture.
        /// </summary>
        public void SetUpdatedTime()
        {
            this.Updated = DateTime.Now.ToString();
        }
    }
}
