/*
 * Static shortcuts that each pass one configured web address to LaunchHelper.SafeStart.
 */
using CaldeRia.Branding;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.App.Shared.Application
{
    public class Launcher{

        /// <summary>
        /// The homepage comes from BrandingManager, whereas every other shortcut reads its address
        /// from WebSites.Default.
        /// </summary>
        public static void OpenBrandWebSite() => LaunchHelper.SafeStart(BrandingManager.Homepage);
        public static void OpenCloud() => LaunchHelper.SafeStart(WebSites.Default.MyCloud);
        public static void OpenCloudHelp() => LaunchHelper.SafeStart(WebSites.Default.CloudHelp);
        public static void OpenCloudUpgrade() => LaunchHelper.SafeStart(WebSites.Default.MyCloudUpgrade);
        public static void OpenWebSiteBuy() => LaunchHelper.SafeStart(WebSites.Default.MineBuy);
        public static void OpenWebSiteUpgrade() => LaunchHelper.SafeStart(WebSites.Default.Upgrade);
        public static void OpenWebSiteHelp() => LaunchHelper.SafeStart(WebSites.Default.Help);
        public static void OpenBitcoinTalk() => LaunchHelper.SafeStart(WebSites.Default.BitcoinTalk);
        /// <summary>
        /// Opens whatever address WebSites.Default.CaldeRiaForum holds.
        /// </summary>
        public static void OpenTwitter() => LaunchHelper.SafeStart(WebSites.Default.CaldeRiaForum);
        public static void OpenSubscribeProductSupport() => LaunchHelper.SafeStart(WebSites.Default.OpenProductSupportSubscribe);
        public static void OpenCaldeRiaFirmware() => LaunchHelper.SafeStart(WebSites.Default.CaldeRiaFirmware);
    }
}
