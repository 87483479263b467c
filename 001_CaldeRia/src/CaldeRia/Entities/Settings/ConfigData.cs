using System;
using System.Collections.Generic;
using Platform.Infrastructure;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Entities.Mail;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Components.Intelligence;
using CaldeRia.Components.Partner;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Components.ProfitSwitching;
using CaldeRia.Components.Wallets;
using CaldeRia.Components.PoolBalances;
using CaldeRia.Components.ProfitSwitching.Pools;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Entities.Engines;

namespace CaldeRia.Entities.Settings
{
    /// <summary>
    /// Root of the stored configuration. Every field is created with an empty or default value, so
    /// a freshly built instance never holds null sections or lists.
    /// </summary>
    [Serializable]
    public sealed class ConfigData
    {
        #region Properties/Fields

        public MinerSettings MinerSettings = new MinerSettings();

        /// <summary>
        /// Lists start empty rather than null; code that adds to them can skip null checks on a new
        /// configuration.
        /// </summary>
        public List<ManagedMiner> ManagedTemplateList = new List<ManagedMiner>();
        public List<SinglePool> AutoPoolList = new List<SinglePool>();

        #region Server

        public bool AutoStart;
        public bool AlwaysStartMinimized;
        public bool DevelopmentMode;
        public bool PerformanceMode;
        public bool LongerConnectionTimeout;
        public bool AlternativeConnection;

        /// <summary>
        /// The trailing 2 keeps this flag separate from any earlier reminder flag with the same
        /// base name.
        /// </summary>
        public bool DotNetVersionReminderDisplayed2;
        public bool PerformanceModeReminderDisplayed;

        #endregion

        #region General

        public LogLevel LogLevel = LogLevel.Warning;

        public GuiSettings GuiSettings = new GuiSettings();
        public NotificationSettings NotificationSettings = new NotificationSettings();
        public AppearanceSettings AppearanceSettings = new AppearanceSettings();
        public List<Coin> PredefinedCoinList = new List<Coin>();
        public List<Coin> OnlineCoinList = new List<Coin>();
        public List<UserCoin> UserCoinList = new List<UserCoin>();
        public List<MinerGroup> MinerGroupList = new List<MinerGroup>();
        /// <summary>
        /// True until first-run handling sets it to false.
        /// </summary>
        public bool IsFirstRun = true;
        public bool IsFirstTimeMinimize = true;
        public bool AutoStartMinimized = true;
        public bool CheckUpdates = true;

        #endregion

        #region Statistics

        public CoinSettings CoinSettings = new CoinSettings();

        public WalletSettings WalletSettings = new WalletSettings();

        public OnlineServiceSettings OnlineServiceSettings = new OnlineServiceSettings();

        public InterfaceSettings InterfaceSettings = new InterfaceSettings();

        public ChartSettings ChartSettings = new ChartSettings();

        public PerformanceHistorySettings PerformanceHistorySettings = new PerformanceHistorySettings();

        #endregion

        public List<Notification> NotificationList = new List<Notification>();

        public List<UserRule> PredefinedRuleList = new List<UserRule>();
        public List<UserRule> UserRuleList = new List<UserRule>();

        public List<Wallet> WalletList = new List<Wallet>();

        public List<PoolBalance> PoolBalanceList = new List<PoolBalance>();
        public SmtpServerSettings SmtpServerSettings = new SmtpServerSettings();

        #region Customizations

        public CustomProgressField CustomProgressField = new CustomProgressField();
        public CaptureSettings CaptureSettings = new CaptureSettings();

        public List<PoolService> PredefinedPoolServiceList = new List<PoolService>();
        public List<PoolService> UserPoolServiceList = new List<PoolService>();

        #endregion

        #region Registration

        public RegistrationSettings RegistrationSettings = new RegistrationSettings();
        public PartnerSettings PartnerSettings = new PartnerSettings();

        #endregion

        /// <summary>
        /// Set when the object is constructed. A deserializer that restores the stored value keeps
        /// the original creation time; otherwise this takes the current time.
        /// </summary>
        public DateTime ConfigurationCreatedUtc = DateTime.UtcNow;

        #region AntminerAPI

        public AntminerAutoApi AntminerAutoApi = new AntminerAutoApi();
        public AntminerCommand LastAntminerCommand = new AntminerCommand();

        #endregion

        public SecuritySettings SecuritySettings = new SecuritySettings();

        public ProfitSwitchingSettings ProfitSwitchingSettings = new ProfitSwitchingSettings();
        #endregion

        /// <summary>
        /// Adds the minimum entries the rest of the program expects: at least one host and at least
        /// one miner group. Lists that already hold entries are left as they are, so calling this
        /// repeatedly adds nothing.
        /// </summary>
        internal void EnsureDefaultEntries()
        {
            // An empty host list gets the local host, so a host is always available to choose.
            if (MinerSettings.HostList.Count == 0)
            {
                MinerSettings.HostList.Add(Host.HostLocal);
            }

            // An empty group list gets one named group, so there is always a group to place miners
            // in.
            if(MinerGroupList.Count == 0)
            {
                MinerGroupList.Add(new MinerGroup() { Name = StringLookup.cxm(-1533273648) });
            }
        }
    }
}
