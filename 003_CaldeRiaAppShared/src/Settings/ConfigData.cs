/*
 * Root of the persisted application configuration: one serializable object gathering every
 * settings section, list and flag, each field created with a default so that a new instance is
 * complete before anything is stored into it. Sections such as miner, GUI, notification, coin,
 * interface, security and profit-switching settings are separate objects held here. The lists hold
 * miner templates, pools, coins, groups, tags, rules, wallets, balances and pool services.
 * EnsureDefaultEntries is the only method and tops up the host list and the miner group list when
 * they are empty.
 */
using System;
using System.Collections.Generic;
using GARVARO.Infrastructure;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Components.Rules;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.MinerGroup;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.Infrastructure.Mining.ExchangeBalances;
using CaldeRia.Infrastructure.Mining.Pools;
using CaldeRia.Infrastructure.Mining.OnlineServices;
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.CurtailRules;
using CaldeRia.App.Shared.ProfitSwitching.Pools;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Settings.Dashboard;
using CaldeRia.App.Shared.Settings.History;
using CaldeRia.App.Shared.Settings.InfoColumn;
using CaldeRia.App.Shared.Settings.Miner;
using CaldeRia.App.Shared.Settings.MinerFilters;
using CaldeRia.App.Shared.Settings.Mining;
using CaldeRia.App.Shared.Settings.Notifications;
using CaldeRia.App.Shared.Settings.Ui;
using CaldeRia.App.Shared.Settings.Web;
using CaldeRia.App.Shared.WalletBalances;
using CaldeRia.App.Shared.Notifications;

namespace CaldeRia.App.Shared.Settings
{
    [Serializable]
    public sealed class ConfigData
    {
        #region Properties/Fields

        /// <summary>
        /// Holds the host list that EnsureDefaultEntries fills with the local host when it is
        /// empty.
        /// </summary>
        public MinerSettings MinerSettings = new MinerSettings();

        /// <summary>
        /// Templates for managed and external miners are kept in separate lists, and auto pools in
        /// a third; all three start empty.
        /// </summary>
        public List<ManagedMiner> ManagedTemplateList = new List<ManagedMiner>();
        public List<ExternalMiner> ExternalTemplateList = new List<ExternalMiner>();
        public List<SinglePool> AutoPoolList = new List<SinglePool>();

        /// <summary>
        /// Next free identifier of each collection; the collection managers read and write them.
        /// </summary>
        public CollectionNextIdentifier CollectionNextIdentifier = new CollectionNextIdentifier();

        /// <summary>
        /// Miner limit of the edition, set by the licence check; 0 until it has run.
        /// </summary>
        public int MinerLimit;

        #region Server

        /// <summary>
        /// Startup, performance and connection switches for the server side; each one starts false.
        /// </summary>
        public bool AutoStart;
        public bool AlwaysStartMinimized;
        public bool DevelopmentMode;
        public bool PerformanceMode;
        public bool LongerConnectionTimeout;
        public bool AlternativeConnection;

        /// <summary>
        /// Two flags recording whether reminders have already been displayed; both start false.
        /// </summary>
        public bool DotNetVersionReminderDisplayed2;
        public bool PerformanceModeReminderDisplayed;

        #endregion

        #region General

        /// <summary>
        /// Logging starts at Warning and Language starts as an empty string, while automatic
        /// installation of software definitions starts switched on.
        /// </summary>
        public LogLevel LogLevel = LogLevel.Warning;
        public string Language = string.Empty;
        public bool AutoInstallSoftwareDefinitions = true;

        /// <summary>
        /// Version of the single root options that GenericSettings carries.
        /// </summary>
        public int GenericSettingsVersion;

        /// <summary>
        /// Each GUI, notification and appearance section is its own object, created here so that it
        /// is never null on a new instance.
        /// </summary>
        public GuiSettings GuiSettings = new GuiSettings();
        public NotificationSettings NotificationSettings = new NotificationSettings();
        public AppearanceSettings AppearanceSettings = new AppearanceSettings();
        /// <summary>
        /// Coins are kept in three lists by source: predefined, online and user-defined.
        /// </summary>
        public List<Coin> PredefinedCoinList = new List<Coin>();
        public List<Coin> OnlineCoinList = new List<Coin>();
        public List<UserCoin> UserCoinList = new List<UserCoin>();
        /// <summary>
        /// EnsureDefaultEntries adds one group when this list is empty, so after that call it holds
        /// at least one entry.
        /// </summary>
        public List<MinerGroup> MinerGroupList = new List<MinerGroup>();
        public List<MinerTag> MinerTags = new List<MinerTag>();
        public MinerTagSettings MinerTagSettings = new MinerTagSettings();
        public MinerFilterSettings MinerFilterSettings = new MinerFilterSettings();
        public DashboardSettings DashboardSettings = new DashboardSettings();
        public ChartSettings ChartSettings = new ChartSettings();
        public InfoColumnSettings InfoColumnSettings = new InfoColumnSettings();
        public WeatherSettings WeatherSettings = new WeatherSettings();
        public List<DisplayProfile> DisplayProfileList = new List<DisplayProfile>();
        public List<Exchange> ExchangeList = new List<Exchange>();
        public List<ExchangeBalance> ExchangeBalanceList = new List<ExchangeBalance>();
        /// <summary>
        /// The first-run, first-minimize, start-minimized and update-check flags all start true for
        /// a new configuration.
        /// </summary>
        public bool IsFirstRun = true;
        public bool IsFirstTimeMinimize = true;
        public bool AutoStartMinimized = true;
        public bool CheckUpdates = true;

        #endregion

        #region Statistics

        /// <summary>
        /// Statistics sections: coin, wallet, online service, web interface, performance history
        /// and activity log settings, each with its own defaults.
        /// </summary>
        public CoinSettings CoinSettings = new CoinSettings();

        public WalletSettings WalletSettings = new WalletSettings();

        public OnlineServiceSettings OnlineServiceSettings = new OnlineServiceSettings();

        public InterfaceSettings InterfaceSettings = new InterfaceSettings();

        public PerformanceHistorySettings PerformanceHistorySettings = new PerformanceHistorySettings();

        public ActivityLogSettings ActivityLogSettings = new ActivityLogSettings();

        #endregion

        public List<Notification> NotificationList = new List<Notification>();

        /// <summary>
        /// Predefined and user rules are kept in two separate lists, with rule groups and curtail
        /// rules in lists of their own.
        /// </summary>
        public List<UserRule> PredefinedRuleList = new List<UserRule>();
        public List<UserRule> UserRuleList = new List<UserRule>();
        public List<RuleGroup> RuleGroupList = new List<RuleGroup>();
        public List<CurtailRule> CurtailRuleList = new List<CurtailRule>();

        /// <summary>
        /// Rule variables of global scope; per-miner variables are held by each miner.
        /// </summary>
        public MinerRuleData GlobalRuleData = new MinerRuleData();

        /// <summary>
        /// Seconds after the start before the first rule check.
        /// </summary>
        public int IgnoreRulesOnStartup = 60;
        /// <summary>
        /// Starts false, so rules are not paused on a new configuration.
        /// </summary>
        public bool PauseAllRules;

        public List<Wallet> WalletList = new List<Wallet>();

        /// <summary>
        /// The pool balance list and the SMTP server settings start empty and with their defaults.
        /// </summary>
        public List<PoolBalance> PoolBalanceList = new List<PoolBalance>();
        public SmtpServerSettings SmtpServerSettings = new SmtpServerSettings();

        #region Customizations

        public CustomProgressField CustomProgressField = new CustomProgressField();

        /// <summary>
        /// Predefined and user-defined pool services are stored in separate lists.
        /// </summary>
        public List<PoolService> PredefinedPoolServiceList = new List<PoolService>();
        public List<PoolService> UserPoolServiceList = new List<PoolService>();

        #endregion

        #region Registration

        public RegistrationSettings RegistrationSettings = new RegistrationSettings();

        #endregion

        /// <summary>
        /// Set to the UTC time at which this object is constructed.
        /// </summary>
        public DateTime ConfigurationCreatedUtc = DateTime.UtcNow;

        #region AntminerAPI

        /// <summary>
        /// Holds the automatic Antminer API object and the last Antminer command, both starting as
        /// new instances.
        /// </summary>
        public AntminerAutoApi AntminerAutoApi = new AntminerAutoApi();
        public AntminerCommand LastAntminerCommand = new AntminerCommand();

        #endregion

        public SecuritySettings SecuritySettings = new SecuritySettings();

        public ProfitSwitchingSettings ProfitSwitchingSettings = new ProfitSwitchingSettings();
        #endregion

        /// <summary>
        /// Relies on MinerSettings, HostList and MinerGroupList being non-null, which the field
        /// initializers provide on a new instance. Each step runs only on an empty list, so calling
        /// the method again adds nothing.
        /// </summary>
        public void EnsureDefaultEntries()
        {
            // The local host is added only when there is no host at all, so an existing list is
            // left unchanged.
            if (MinerSettings.HostList.Count == 0)
            {
                MinerSettings.HostList.Add(Host.HostLocal);
            }

            if(MinerGroupList.Count == 0)
            {
                // The description of the default group is read through StringLookup.cxm.
                MinerGroupList.Add(new MinerGroup() { Description = StringLookup.cxm(-1533273648) });
            }
        }
    }
}
