/*
 * Base for web responses that stamps each one at construction with metadata: the local update
 * time, the runtime version string and the license edition name.
 */
using GARVARO.Infrastructure.Utils;
using CaldeRia.Infrastructure.Cloud.WebModels;

namespace CaldeRia.Entities.WebModels
{
    public class WebResponseBase
    {
        public WebResponseBase()
        {
            this.MetaData = new MetadataModel();
            this.MetaData.SetUpdatedTime();
            this.MetaData.Version = RuntimeHelper.GetVersionString();
            // CloudData is not set here and stays null.
            this.MetaData.Edition = MinerApplication.GetInstance().GetLicenseManager().GetEditionName(false);
        }

        public MetadataModel MetaData { get; set; }
    }
}
