/*
 * Holds compile-time constants and a few shared static collections, grouped into nested static
 * classes by area: device logins and config paths, mail ports, timeouts, thread and wait limits,
 * file names, service paths, and many web and cloud addresses. No logic runs here; other code
 * reads the values directly. Several strings use .NET composite format placeholders such as {0},
 * so whoever fills them must pass matching arguments in order. The List and array fields are
 * static but not readonly, so any code can reassign or change them, and every other user in the
 * process sees the change.
 */
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Entities
{
    /// <summary>
    /// Various constants used across the application.
    /// </summary>
    public static class CommonConstants
    {
        public const string AppName = "CaldeRia";
        public const string ServiceNamespace = "http://calderia";
        /// <summary>
        /// Being negative, it lies outside every non-negative index, count or ID range.
        /// </summary>
        public const int Undefined = -1;
        public const string SoftwareDefinitionFile = "SoftwareDefinition.xml";

        /// <summary>
        /// Defaults for one miner family: SSH and web logins, firmware identifier strings, and
        /// candidate config file paths.
        /// </summary>
        public static class Antminer
        {
            public const string DefaultUsername = "root";
            public const string DefaultPassword = "admin";
            public const int DefaultSshConnectionTimeout = 8; // in seconds

            public const string DefaultWebUsername = "root";
            public const string DefaultWebPassword = "root";

            /// <summary>
            /// Both identifiers are lower case, and .NET string equality is case-sensitive by
            /// default, so an == comparison will not match differently cased text.
            /// </summary>
            public const string CaldeRiaFirmwareIdentifier = "awesome";
            public const string VnishFirmwareIdentifier = "vnish";

            /// <summary>
            /// Paths combine the base directories /var/config, /config, /nvm/var/config and
            /// /nvm/config with the names digest and plain. A loop over the list tries them in this
            /// fixed order. Because the list is a mutable static, an added or removed entry affects
            /// every reader.
            /// </summary>
            public static List<string> AmfWebApiList = new List<string>()
            {
                "/var/config/digest",
                "/config/digest",
                "/nvm/var/config/digest",
                "/nvm/config/digest",
                "/var/config/plain",
                "/var/config/plain/engine",
                "/config/plain",
                "/config/plain/engine"
            };

            /// <summary>
            /// Same layout as the list above, with seven paths that end in pwd2 or web.
            /// </summary>
            public static List<string> AmfV3WebApiList = new List<string>()
            {
                "/var/config/pwd2",
                "/config/pwd2",
                "/nvm/var/config/pwd2",
                "/nvm/config/pwd2",
                "/var/config/web",
                "/config/web",
                "/nvm/var/config/web"
            };

            public const string DevFeePoolUrl = "DevFee";
        }

        /// <summary>
        /// These are well-known SMTP ports. Port 25 is plain SMTP that may upgrade with STARTTLS,
        /// 587 is submission that usually uses STARTTLS, and 465 uses TLS from connect. Each name
        /// records the security mode expected first and the fallback.
        /// </summary>
        public static class Mail
        {
            public const int SmtpPortNoneMaybeExplicit = 25;
            public const int SmtpPortExplicitMaybeNone = 587;
            public const int SmtpPortImplicit = 465;
            /// <summary>
            /// The order is 25, 465, 587 rather than numeric, so iterating the array tries implicit
            /// TLS before port 587. The array is writable, so its elements can change at run time.
            /// </summary>
            public static int[] SmtpPorts = { SmtpPortNoneMaybeExplicit, SmtpPortImplicit, SmtpPortExplicitMaybeNone };
        }

        public static class ActivityLog
        {
            /// <summary>
            /// The default of 30 days lies below the cap of 90.
            /// </summary>
            public const int AuditLogMaxDays = 90;
            public const int AuditLogDefaultDays = 30;
        }

        public static class AppServer
        {
            /// <summary>
            /// This differs from Service.DefaultPort, 9630, so both listeners can bind on one
            /// machine without a port clash.
            /// </summary>
            public const int DefaultPort = 9640;
        }

        public static class Asic
        {
            /// <summary>
            /// An absolute path does not rely on the remote shell's PATH. The two LED commands are
            /// single strings with spaces, so the receiving shell splits the arguments.
            /// </summary>
            public const string RebootCommand = "/sbin/reboot";
            public const string BraiinsOsLedOn = "miner fault_light on";
            public const string BraiinsOsLedOff = "miner fault_light off";
        }

        public static class Cloud
        {
            /// <summary>
            /// Main URL used to send requests to the cloud.
            /// </summary>
            public const string MainUrl = "https://cloud.vendor.example";

            /// <summary>
            /// URL to register a sub user for an existing cloud email account.
            /// </summary>
            public const string RegisterSubUserUrl = "https://cloud.vendor.example/Account/Register?systemowner={0}&email={1}";

            /// <summary>
            /// Url to show information about cloud login.
            /// </summary>
            public const string InfoUrl = "https://www.vendor.example/cloud";

            /// <summary>
            /// Twelve placeholders, {0} to {11}, so string.Format needs twelve arguments in this
            /// order. string.Format inserts values as they are, without URL encoding, so an email
            /// containing + would otherwise arrive as a space.
            /// </summary>
            public const string ValidateLicenseUrl = "https://api.vendor.example/prod/ValidateLicense?email={0}&code={1}&external={2}&managed={3}&id={4}&version={5}&limit={6}&remaining={7}&firmwarelicense={8}&awesomefirmware={9}&vnishfirmware={10}&firmwarelicenseconfirmed={11}";

            /// <summary>
            /// URL used when EMAIL variable is not needed to cached data.
            /// </summary>
            public const string PoolStatsUrl = "https://api.vendor.example/cachedprod/PoolStats";

            /// <summary>
            /// URL used when data filtered by EMAIL is needed.
            /// </summary>
            public const string PoolStatsUrlWithUser = "https://api.vendor.example/prod/PoolStats?email={0}";

            /// <summary>
            /// These endpoints have no placeholders. SystemDetailsUrl uses the cachedprod path,
            /// like PoolStatsUrl, while the other three use prod.
            /// </summary>
            public const string PoolLinkUrl = "https://api.vendor.example/prod/PoolLink";
            public const string SendMessageLambdaUrl = "https://api.vendor.example/prod/MessageQueue";
            public const string SystemOverviewUrl = "https://api.vendor.example/prod/SystemOverview";
            public const string SystemDetailsUrl = "https://api.vendor.example/cachedprod/SystemDetails";
        }

        /// <summary>
        /// WebSiteURL ends with a slash, unlike Cloud.MainUrl, so a relative path can be appended
        /// without adding a separator.
        /// </summary>
        public static class CloudWeb
        {
            /// <summary>
            /// URL used to access the cloud web application.
            /// </summary>
            public const string WebSiteURL = "https://cloud.vendor.example/";

            /// <summary>
            /// URL to see the currently used API token for cloud web.
            /// </summary>
            public const string SecurityTokenURL = "https://cloud.vendor.example/settings/account";
        }

        public static class Communication
        {
            /// <summary>
            /// Equals 100 × 1024 × 1024.
            /// </summary>
            public const int MaxMessageSize = 104857600;

            /// <summary>
            /// The three timeouts share one scale: 8000 default, 29000 long, 90000 for the system
            /// service.
            /// </summary>
            public const int SystemServiceTimeout = 90000;
            public const int DefaultTimeout = 8000;
            public const int LongTimeout = 29000;
        }

        public static class Connection
        {
            /// <summary>
            /// DefaultConnectionThreads, 40, lies inside the range 10 to 200. If a configured count
            /// is clamped to that range, the default is left as is, 250 becomes 200, and 5 becomes
            /// 10.
            /// </summary>
            public const int MinConnectionThreads = 10;
            public const int MaxConnectionThreads = 200;

            public const int DefaultConnectionThreads = 40;
            public const int ConcurrentSshActionThreads = 40;

            /// <summary>
            /// Splitting 100 items into batches of this size gives batches of 40, 40 and 20.
            /// </summary>
            public const int BatchReportSize = 40;

            /// <summary>
            /// A minimum of 0 permits no wait at all. The default, 100, sits near the low end of
            /// the 0 to 2000 range.
            /// </summary>
            public const int MinWaitMs = 0;
            public const int MaxWaitMs = 2000;
            public const int DefaultWaitMs = 100;
        }

        public static class ConsoleOutput
        {
            public const string OutputFile = "console_output.txt";
            /// <summary>
            /// Formatting this template with 3 gives console_output_backup_3.txt.
            /// </summary>
            public const string OutputBackupFile = "console_output_backup_{0}.txt";
            public const string ConsoleHelper = "BriraRex.ConsoleHelper.exe";
            public const string BatchStarter = "awesome-start.bat";

            /// <summary>
            /// MaxLinesKeep, 40, is 10 below MaxLinesReport, 50.
            /// </summary>
            public const int MaxLinesReport = 50;
            public const int MaxLinesKeep = 40;
        }

        public static class Diagnostics
        {
            /// <summary>
            /// Duration in seconds to start diagnostics when enabled for a miner.
            /// </summary>
            public const int Duration = 30;
        }

        public static class Filenames
        {
            /// <summary>
            /// Formatting with 7 gives ApiData_7.txt. The other two names carry no extension.
            /// </summary>
            public const string SavedApiFile = "ApiData_{0}.txt";
            public const string SystemOverviewFile = "OverviewSaved";
            public const string SystemDetailsFile = "DetailsSaved";
        }

        // Innosilicon
        public static class Innosilicon
        {
            /// <summary>
            /// Default device login for a second miner family, separate from the pair above.
            /// </summary>
            public const string DefaultUsername = "admin";
            public const string DefaultPassword = "dragonadmin";
        }

        public static class Linux
        {
            /// <summary>
            /// AgentFolder equals AgentArchive without its .tar.xz suffix, which marks an
            /// xz-compressed tar.
            /// </summary>
            public const string AgentFolder = "calderia-remoteagent";
            public const string AgentArchive = "calderia-remoteagent.tar.xz";
            public const string AgentArchiveArm = "calderia-remoteagent-arm.tar.xz";
            public const string AgentExecutable = "CaldeRia.RemoteAgent.Linux";
            /// <summary>
            /// The trailing slash lets a file name be appended directly, so /etc/ plus a name needs
            /// no separator.
            /// </summary>
            public const string ProfileConfigFolder = "/etc/";
        }

        /// <summary>
        /// ProxyStatusTimeoutSeconds is 8 * 60 = 480 seconds, eight times the 60-second
        /// StatusTimeoutSeconds.
        /// </summary>
        public static class MinerProxy
        {
            /// <summary>
            /// Timeout in seconds when requesting the proxy status.
            /// </summary>
            public const int ProxyStatusTimeoutSeconds = 8 * 60;
            
            /// <summary>
            /// Timeout in seconds when requesting the miner proxy status.
            /// </summary>
            public const int StatusTimeoutSeconds = 60;

            public const int NoFailoverActive = 0;
        }

        public static class Pool
        {
            public const int Volatility72Hors = 72;
        }

        /// <summary>
        /// The default profile ID has the same value as Undefined at the top of CommonConstants.
        /// </summary>
        public static class ProfitProfile
        {
            /// <summary>
            /// Default profit profile uses ID -1.
            /// </summary>
            public const int DefaultProfitProfileId = -1;
        }

        public static class RemoteWebProxy
        {
            public const int Port = 17795;

            /// <summary>
            /// 10000 ms is 10 seconds.
            /// </summary>
            public const int TimeoutMs = 10000;
        }

        public static class Rules
        {
            public const string WebhookDefaultMethod = "POST";
        }

        public static class Service
        {
            public const int DefaultPort = 9630;
            /// <summary>
            /// Joining BasePath with MinerServicePath gives /AM/MinerService, and with
            /// SystemServicePath gives /AM/SystemService.
            /// </summary>
            public const string BasePath = "/AM";

            public const string MinerServicePath = "/MinerService";
            public const string SystemServicePath = "/SystemService";

            public const string ServiceDataFilename = "ServiceData.xml";
            public const string ProfileDataFilename = "AwesomeProfileData.xml";
            public const string ServiceDataIntegratedFilename = "ServiceDataIntegrated.xml";

            /// <summary>
            /// Inside this nested class, an unqualified AppName resolves to this member, not to the
            /// outer CommonConstants.AppName, by C# name lookup.
            /// </summary>
            public const string AppName = "CaldeRiaService";
            public const string FullAppName = "CaldeRia Service";

            public const string ServiceConfigurationFile = "ServiceConfig.xml";
            public const string FirewallHelperTool = "PE.FirewallHelper.exe";
            /// <summary>
            /// Command-line template. Formatting it with 1234 gives "/windowclose 1234".
            /// </summary>
            public const string HelperToolCloseWindow = "/windowclose {0}";
        }

        public static class Stats
        {
            public const int CoinStatsCacheTime = 15;
        }

        /// <summary>
        /// Most entries concatenate WebSiteURL or WebSupportArticleUrl with a relative part.
        /// Concatenated const strings are folded at compile time and copied into every assembly
        /// that reads them, so changing a base value requires rebuilding those assemblies.
        /// </summary>
        public static class Web
        {
            /// <summary>
            /// URL used to access the product web site.
            /// </summary>
            public const string WebSiteURL = "https://www.vendor.example/";

            /// <summary>
            /// WebSupportUrl has no trailing slash, while WebSupportArticleUrl ends with one.
            /// Article slugs are appended straight to the latter.
            /// </summary>
            public const string WebSupportUrl = "https://support.vendor.example";
            public const string WebSupportArticleUrl = "https://support.vendor.example/support/solutions/articles/";
            public const string WebSiteSupportedMiningSoftwareURL = WebSiteURL + "software-list";

            public const string WebSiteBuyURL = WebSiteURL + "buy";
            public const string WebSiteUpgradeURL = WebSiteURL + "upgrade";
            public const string WebSiteAffiliateURL = WebSiteURL + "affiliate";
            public const string WebSiteCloudUpgradeURL = WebSiteURL + "cloudupgrade";
            public const string WebSiteSubscribeProductSupportUrl = WebSiteURL + "supportconfirm";
            public const string WebSiteAntminerFirmwareUrl = WebSiteURL + "antminerfirmware";
            public const string WebSiteRecoverUrl = WebSiteURL + "recoverlicense";

            public const string WebSiteStartAsicURL = WebSupportArticleUrl + "35000086035-getting-started-with-asic-mining";
            public const string WebSiteStartGpuURL = WebSupportArticleUrl + "35000086034-getting-started-with-gpu-mining";
            /// <summary>
            /// Same article as WebSiteStartAsicURL plus an #api fragment. Entries below with #
            /// fragments follow the same pattern.
            /// </summary>
            public const string WebSiteMinerApiURL = WebSupportArticleUrl + "35000086035-getting-started-with-asic-mining#api";
            public const string WebSiteGpuMappingURL = WebSupportArticleUrl + "35000086014-display-additional-gpu-information";
            public const string WebSiteTelegramURL = WebSupportArticleUrl + "35000085914-telegram-app-notifications";
            public const string WebSiteRemoteProxyURL = WebSupportArticleUrl + "35000085994-remote-proxy-for-distributing-load";
            public const string WebSiteInstallFirmwareHelpURL = WebSupportArticleUrl + "35000145544-antminer-firmware-installation";
            public const string WebSiteAsicFeatureSupportURL = WebSupportArticleUrl + "35000162333-asic-feature-support";
            public const string PoolURL = WebSupportArticleUrl + "35000086010-mining-pools";
            public const string ExternalMinerURL = WebSupportArticleUrl + "35000085985-external-miner-properties";
            public const string ManagedMinerURL = WebSupportArticleUrl + "35000085997-managed-miner-properties";
            public const string ManagedSoftwareURL = WebSupportArticleUrl + "35000086018-managed-software-add-and-customize-mining-software";
            public const string ManagedSoftwareAlgorithmURL = WebSupportArticleUrl + "35000148352-managed-software-algorithms";
            public const string ManagedTemplateURL = WebSupportArticleUrl + "35000086012-managed-templates-switch-managed-miner-settings-quickly";
            public const string PowerUsageURL = WebSupportArticleUrl + "35000104685-power-usage-and-profitability";
            public const string CoinStatsURL = WebSupportArticleUrl + "35000086030-coin-and-profit-statistics";
            public const string OnlineServicesURL = WebSupportArticleUrl + "35000086026-add-custom-yiimp-compatible-pools";
            public const string ProfitSwitchingURL = WebSupportArticleUrl + "35000085714-profit-switching-introduction";
            public const string ProfitProfileURL = WebSupportArticleUrl + "35000086086-profit-switching-for-gpu-and-cpu-mining#profile";
            public const string CoinBalanceURL = WebSupportArticleUrl + "35000086031-wallet-balance";
            public const string PoolBalanceURL = WebSupportArticleUrl + "35000086032-pool-balance";
            public const string RulesURL = WebSupportArticleUrl + "35000085907-rules-detect-mining-issues-and-automate-tasks";
            public const string TriggersURL = WebSupportArticleUrl + "35000168217-triggers-for-rules";
            public const string ActionsURL = WebSupportArticleUrl + "35000168407-actions-for-rules";
            public const string NotificationsURL = WebSupportArticleUrl + "35000085912-notifications";
            public const string AntminerApiURL = WebSupportArticleUrl + "35000085989-configure-privileged-api-access-for-antminer";
            public const string CloudHelpURL = WebSupportArticleUrl + "35000085992-cloud-services";
            public const string BuiltInWebURL = WebSupportArticleUrl + "35000086624-built-in-web-interface";
            public const string HttpApi = WebSupportArticleUrl + "35000085916-http-api";
            public const string PerformanceHistoryURL = WebSupportArticleUrl + "35000086022-mining-history";
            public const string MiningHistoryURL = WebSupportArticleUrl + "35000086022-mining-history#mininghistory";
            public const string GpuClockingURL = WebSupportArticleUrl + "35000086015-gpu-overclocking";
            public const string GpuClocking_GroupPropertiesURL = WebSupportArticleUrl + "35000086015-gpu-overclocking#group-properties";
            public const string SecurityURL = WebSupportArticleUrl + "35000086027-security-and-multi-user-access-control";
            public const string SecurityOverviewURL = WebSupportArticleUrl + "35000086027-security-and-multi-user-access-control#overview";
            public const string AdvancedURL = WebSupportArticleUrl + "35000087226-advanced-configuration";
            public const string CoinExchangeFilterUrl = WebSupportArticleUrl + "35000148348-coin-exchange-filter";
            public const string CoinInformationUrl = WebSupportArticleUrl + "35000148357-coin-information";
            public const string BulkEditUrl = WebSupportArticleUrl + "35000147652-bulk-edit-of-miners";

            public const string BenchmarkURL = WebSupportArticleUrl + "35000086016-benchmark-algorithm-hashrates";
            public const string UploadSoftwareURL = WebSupportArticleUrl + "35000086013-upload-custom-mining-software";
            public const string TroubleshootGpuURL = WebSupportArticleUrl + "35000086019-troubleshooting-gpu-mining";
            public const string TroubleshootAsicURL = WebSupportArticleUrl + "35000094734-troubleshooting-antminer-and-asic-miners";
            public const string CustomizeProgressFieldURL = WebSupportArticleUrl + "35000086023-customize-progress-field";
            public const string TagURL = WebSupportArticleUrl + "35000086029-add-tags-to-miners";

            public const string ReleaseDataURL = WebSiteURL + "download/setup/ReleaseInfo.xml";
            public const string DevReleaseDataURL = WebSiteURL + "download/setupdev/ReleaseInfo.xml";
            /// <summary>
            /// The brand templates take one argument. Brand x gives the setup path ending in
            /// brand/x/ReleaseInfo.xml.
            /// </summary>
            public const string BrandReleaseDataURL = WebSiteURL + "download/setup/brand/{0}/ReleaseInfo.xml";
            public const string BrandDevReleaseDataURL = WebSiteURL + "download/setupdev/brand/{0}/ReleaseInfo.xml";
            public const string DotNet47DownloadUrl = "https://www.microsoft.com/en-us/download/details.aspx?id=55170";

            public const string PoolLinkBase = "https://www.vendor.example/open/pools/setup";

            public const string BitcoinTalkUrl = "https://www.bitcointalk.org/index.php?topic=676942.0";
            public const string TwitterUrl = "https://www.twitter.com/VendorApp";
            public const string ExcavatorDownloadUrl = "https://github.com/nicehash/excavator/releases";
        }
    }
}
