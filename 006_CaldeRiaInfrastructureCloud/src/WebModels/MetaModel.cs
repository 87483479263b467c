/*
 * Carries local time text, a version string and web settings, and all three start null.
 */
using CaldeRia.Infrastructure.Cloud.WebModels.Settings;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class MetaModel
    {
        public MetaModel()
        {
        }

        public string LocalTime { get; set; }
        public string Version { get; set; }
        public WebSettingsModel WebSettings { get; set; }
    }
}
