/*
 * ConfigSaver stages pending configuration edits in a ConfigDataDto and hands out working copies
 * of the persisted settings in PersistentConfig<Settings.ConfigData>.Data. The lazy properties
 * call Clone or CloneFrom on a persisted section the first time they are read and cache the
 * result, so callers edit that result rather than the persisted object. The Set methods put an
 * edited section or a CollectionUpdate into configData, where a null member means the section is
 * not staged. CanCommit asks each staged section whether it may be committed against its persisted
 * counterpart, and SaveLocal writes a few display fields straight into persisted data and raises
 * one change hint. Create chooses ClientConfigCS or ConfigCS depending on whether the application
 * context reports a client.
 */
using CaldeRia.App.Shared.Integrations.Weather;
using CaldeRia.App.Shared.ProfitSwitching.Profile;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.Settings.Dashboard;
using CaldeRia.App.Shared.Settings.History;
using CaldeRia.App.Shared.Settings.InfoColumn;
using CaldeRia.App.Shared.Settings.Mining;
using CaldeRia.App.Shared.Settings.MinerFilters;
using CaldeRia.App.Shared.Settings.Miner;
using CaldeRia.App.Shared.Settings.Notifications;
using CaldeRia.App.Shared.Settings.Ui;
using CaldeRia.App.Shared.Settings.Web;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.Account;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Components.Rules;
using CaldeRia.Infrastructure.Contracts.Clocking;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.MinerGroup;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.Software;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Mining;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.Infrastructure.Mining.ExchangeBalances;
using CaldeRia.Infrastructure.Mining.Pools;
using CaldeRia.ScriptInterface;
using GARVARO.Infrastructure;
using System.Collections.Generic;
using ProfitGroup = CaldeRia.App.Shared.ProfitSwitching.Profile.ProfitGroup;
using CaldeRia.App.Shared.ClientServer.Client;

namespace CaldeRia.App.Shared.Application.Config
{
    /// <summary>
    /// Abstract base for the configuration objects built by Create; derived types reach the staged
    /// DTO through configData.
    /// </summary>
    public abstract class ConfigSaver
    {
        /// <summary>
        /// Holds every staged change; the constructor ensures it is never null, and each null
        /// member inside it means that section was not staged.
        /// </summary>
        protected readonly ConfigDataDto configData;
        /// <summary>
        /// These backing fields stay null until their property is first read; nothing in this class
        /// resets them, so a later change to persisted data is not seen once a field is cached.
        /// </summary>
        private AppearanceSettings appearanceSettings;
        private GuiSettings guiSettings;
        private GlobalMinerSettings globalMinerSettings;
        private List<EngineAlgorithmSettings> engineAlgorithmSettingsList;
        private MinerFilterSettings minerFilterSettings;
        private NotificationSettings notificationSettings;
        private CoinSettings coinSettings;
        private WalletSettings walletSettings;
        private OnlineServiceSettings onlineServiceSettings;
        private InterfaceSettings interfaceSettings;
        private DashboardSettings dashboardSettings;
        private PerformanceHistorySettings performanceHistorySettings;
        private ActivityLogSettings activityLogSettings;
        private MinerRuleData globalRuleData;
        private SmtpServerSettings smtpServerSettings;
        private CustomProgressField customProgressField;
        private InfoColumnSettings infoColumnSettings;
        private ProfitSwitchingSettings profitSwitchingSettings;
        private AntminerAutoApi antminerAutoApi;
        private SecuritySettings securitySettings;
        private WeatherSettings weatherSettings;
        private GenericSettings genericSettings;
        private GlobalSettings globalSettings;
        protected readonly object lockObj = new object();

        protected ConfigSaver(ConfigDataDto configDataDto)
        {
            // A null argument is replaced with an empty DTO so the Set methods, CanCommit and
            // SaveLocal can dereference configData without null checks.
            configData = configDataDto ?? new ConfigDataDto();
        }

        #region property

        /// <summary>
        /// Same pattern in each property below: the first read stores the result of Clone() on the
        /// persisted section, and every later read returns that cached instance, so edits made
        /// through it stay visible to later readers of the property.
        /// </summary>
        public AppearanceSettings AppearanceSettings => appearanceSettings ?? (appearanceSettings = PersistentConfig<Settings.ConfigData>.Data.AppearanceSettings.Clone());
        public GuiSettings GuiSettings => guiSettings ?? (guiSettings = PersistentConfig<Settings.ConfigData>.Data.GuiSettings.Clone());
        public GlobalMinerSettings GlobalMinerSettings => globalMinerSettings ?? (globalMinerSettings = PersistentConfig<Settings.ConfigData>.Data.MinerSettings.GlobalMinerSettings.Clone());

        /// <summary>
        /// Unlike the other properties, this one builds a new list and fills it with
        /// CloneHelper.CopyFromBasicList from the persisted MinerSettings list, then caches that
        /// list.
        /// </summary>
        public List<EngineAlgorithmSettings> EngineAlgorithmSettingsList
        {
            get
            {
                if (engineAlgorithmSettingsList == null)
                {
                    engineAlgorithmSettingsList = new List<EngineAlgorithmSettings>();
                    // The list is created before the copy so the helper has a target; if the copy
                    // throws, the field already holds a list that may be partly filled, and later
                    // reads return that list without copying again.
                    CloneHelper.CopyFromBasicList(PersistentConfig<Settings.ConfigData>.Data.MinerSettings.EngineAlgorithmSettingsList, engineAlgorithmSettingsList);
                }

                return engineAlgorithmSettingsList;
            }
        }

        public MinerFilterSettings MinerFilterSettings => minerFilterSettings ?? (minerFilterSettings = PersistentConfig<Settings.ConfigData>.Data.MinerFilterSettings.Clone());
        public NotificationSettings NotificationSettings => notificationSettings ?? (notificationSettings = PersistentConfig<Settings.ConfigData>.Data.NotificationSettings.Clone());
        public CoinSettings CoinSettings => coinSettings ?? (coinSettings = PersistentConfig<Settings.ConfigData>.Data.CoinSettings.Clone());
        public WalletSettings WalletSettings => walletSettings ?? (walletSettings = PersistentConfig<Settings.ConfigData>.Data.WalletSettings.Clone());
        public OnlineServiceSettings OnlineServiceSettings => onlineServiceSettings ?? (onlineServiceSettings = PersistentConfig<Settings.ConfigData>.Data.OnlineServiceSettings.Clone());
        public InterfaceSettings InterfaceSettings => interfaceSettings ?? (interfaceSettings = PersistentConfig<Settings.ConfigData>.Data.InterfaceSettings.Clone());
        public DashboardSettings DashboardSettings => dashboardSettings ?? (dashboardSettings = PersistentConfig<Settings.ConfigData>.Data.DashboardSettings.Clone());
        public PerformanceHistorySettings PerformanceHistorySettings => performanceHistorySettings ?? (performanceHistorySettings = PersistentConfig<Settings.ConfigData>.Data.PerformanceHistorySettings.Clone());
        public ActivityLogSettings ActivityLogSettings => activityLogSettings ?? (activityLogSettings = PersistentConfig<Settings.ConfigData>.Data.ActivityLogSettings.Clone());
        public MinerRuleData GlobalRuleData => globalRuleData ?? (globalRuleData = PersistentConfig<Settings.ConfigData>.Data.GlobalRuleData.Clone());
        public SmtpServerSettings SmtpServerSettings => smtpServerSettings ?? (smtpServerSettings = PersistentConfig<Settings.ConfigData>.Data.SmtpServerSettings.Clone());
        public CustomProgressField CustomProgressField => customProgressField ?? (customProgressField = PersistentConfig<Settings.ConfigData>.Data.CustomProgressField.Clone());
        public InfoColumnSettings InfoColumnSettings => infoColumnSettings ?? (infoColumnSettings = PersistentConfig<Settings.ConfigData>.Data.InfoColumnSettings.Clone());
        public ProfitSwitchingSettings ProfitSwitchingSettings => profitSwitchingSettings ?? (profitSwitchingSettings = PersistentConfig<Settings.ConfigData>.Data.ProfitSwitchingSettings.Clone());
        public AntminerAutoApi AntminerAutoApi => antminerAutoApi ?? (antminerAutoApi = PersistentConfig<Settings.ConfigData>.Data.AntminerAutoApi.Clone());
        public SecuritySettings SecuritySettings => securitySettings ?? (securitySettings = PersistentConfig<Settings.ConfigData>.Data.SecuritySettings.Clone());
        public WeatherSettings WeatherSettings => weatherSettings ?? (weatherSettings = PersistentConfig<Settings.ConfigData>.Data.WeatherSettings.Clone());
        /// <summary>
        /// GenericSettings and GlobalSettings are built by CloneFrom over the whole ConfigData
        /// object rather than a single section, which matches SetGenericConfig and SetGlobalConfig
        /// comparing them with the whole object.
        /// </summary>
        public GenericSettings GenericSettings => genericSettings ?? (genericSettings = GenericSettings.CloneFrom(PersistentConfig<Settings.ConfigData>.Data));
        public GlobalSettings GlobalSettings => globalSettings ?? (globalSettings = GlobalSettings.CloneFrom(PersistentConfig<Settings.ConfigData>.Data));
        #endregion
        /// <summary>
        /// Resolves IApplContext from ObjectContainer on each call; a client context gets
        /// ClientConfigCS, and any other context gets ConfigCS with a fresh DTO and true. The cast
        /// on the first branch gives both arms of the conditional the common type IConfigCS.
        /// </summary>
        public static IConfigCS Create() => ObjectContainer.Get<IApplContext>().IsClient() ? (IConfigCS)new ClientConfigCS() : new ConfigCS(new ConfigDataDto(), true);

        /// <summary>
        /// Writes only a fixed subset of staged fields straight into persisted data, without
        /// calling CanCommit: the language, colour scheme and dark mode, RepoImport and
        /// UseAutoColumnSize, and the coin status bar limit with its twenty status coins. Other
        /// staged sections in configData are not touched here.
        /// </summary>
        protected void SaveLocal()
        {
            // Stays false when GlobalSettings, AppearanceSettings, GuiSettings and CoinSettings
            // are all null, and then no change hint is raised.
            bool changed = false;
            var globalSetting = configData.GlobalSettings;
            if (globalSetting != null)
            {
                changed = true;
                // The chained assignment runs right to left: with a staged language of "de",
                // ConfigGlobal.Language becomes "de" first, and ConfigData.Language then receives
                // the same value, so both stores hold one language.
                PersistentConfig<Settings.ConfigData>.Data.Language = PersistentConfig<ConfigGlobal>.Data.Language = globalSetting.Language;
            }

            var appearanceSetting = configData.AppearanceSettings;
            if (appearanceSetting != null)
            {
                changed = true;
                // Only these two appearance fields are copied; any other values in the staged
                // AppearanceSettings are ignored by this method.
                PersistentConfig<Settings.ConfigData>.Data.AppearanceSettings.ColorScheme = appearanceSetting.ColorScheme;
                PersistentConfig<Settings.ConfigData>.Data.AppearanceSettings.DarkMode = appearanceSetting.DarkMode;
            }

            var guiSetting = configData.GuiSettings;
            if (guiSetting != null)
            {
                changed = true;
                // Only RepoImport and UseAutoColumnSize are copied from the staged GuiSettings.
                PersistentConfig<Settings.ConfigData>.Data.GuiSettings.RepoImport = guiSetting.RepoImport;
                PersistentConfig<Settings.ConfigData>.Data.GuiSettings.UseAutoColumnSize = guiSetting.UseAutoColumnSize;
            }

            CoinSettings coinSetting = configData.CoinSettings;
            if (coinSetting != null)
            {
                changed = true;
                // Every slot is copied as it stands, so an empty slot in the staged object
                // overwrites a filled persisted slot; all twenty are assigned one by one.
                PersistentConfig<Settings.ConfigData>.Data.CoinSettings.LimitCoinsStatusBar = coinSetting.LimitCoinsStatusBar;
                PersistentConfig<Settings.ConfigData>.Data.CoinSettings.StatusCoin1 = coinSetting.StatusCoin1;
                PersistentConfig<Settings.ConfigData>.Data.CoinSettings.StatusCoin2 = coinSetting.StatusCoin2;
                PersistentConfig<Settings.ConfigData>.Data.CoinSettings.StatusCoin3 = coinSetting.StatusCoin3;
                PersistentConfig<Settings.ConfigData>.Data.CoinSettings.StatusCoin4 = coinSetting.StatusCoin4;
                PersistentConfig<Settings.ConfigData>.Data.CoinSettings.StatusCoin5 = coinSetting.StatusCoin5;
                PersistentConfig<Settings.ConfigData>.Data.CoinSettings.StatusCoin6 = coinSetting.StatusCoin6;
                PersistentConfig<Settings.ConfigData>.Data.CoinSettings.StatusCoin7 = coinSetting.StatusCoin7;
                PersistentConfig<Settings.ConfigData>.Data.CoinSettings.StatusCoin8 = coinSetting.StatusCoin8;
                PersistentConfig<Settings.ConfigData>.Data.CoinSettings.StatusCoin9 = coinSetting.StatusCoin9;
                PersistentConfig<Settings.ConfigData>.Data.CoinSettings.StatusCoin10 = coinSetting.StatusCoin10;
                PersistentConfig<Settings.ConfigData>.Data.CoinSettings.StatusCoin11 = coinSetting.StatusCoin11;
                PersistentConfig<Settings.ConfigData>.Data.CoinSettings.StatusCoin12 = coinSetting.StatusCoin12;
                PersistentConfig<Settings.ConfigData>.Data.CoinSettings.StatusCoin13 = coinSetting.StatusCoin13;
                PersistentConfig<Settings.ConfigData>.Data.CoinSettings.StatusCoin14 = coinSetting.StatusCoin14;
                PersistentConfig<Settings.ConfigData>.Data.CoinSettings.StatusCoin15 = coinSetting.StatusCoin15;
                PersistentConfig<Settings.ConfigData>.Data.CoinSettings.StatusCoin16 = coinSetting.StatusCoin16;
                PersistentConfig<Settings.ConfigData>.Data.CoinSettings.StatusCoin17 = coinSetting.StatusCoin17;
                PersistentConfig<Settings.ConfigData>.Data.CoinSettings.StatusCoin18 = coinSetting.StatusCoin18;
                PersistentConfig<Settings.ConfigData>.Data.CoinSettings.StatusCoin19 = coinSetting.StatusCoin19;
                PersistentConfig<Settings.ConfigData>.Data.CoinSettings.StatusCoin20 = coinSetting.StatusCoin20;
            }

            // The hint fires once after all sections are written, not once per section, so two
            // staged sections still produce a single hint.
            if (changed)
            {
                PersistentConfig<Settings.ConfigData>.TriggerChangeHint();
            }
        }

        /// <summary>
        /// Walks the staged sections in a fixed order, passing each to its own CanCommit together
        /// with the matching persisted section, and returns false at the first refusal. A null
        /// section makes the ?. expression null, and null == false is false, so unstaged sections
        /// never block. CoinSettings and GlobalRuleData are cast to ConfigVersion before the call,
        /// and GlobalMinerSettings is compared with MinerSettings?.GlobalMinerSettings, which
        /// passes null when MinerSettings is null. For example, if only WalletSettings is staged
        /// and its CanCommit returns false, the result is false; if nothing is staged, the result
        /// is true.
        /// </summary>
        protected bool CanCommit()
        {
            // AppearanceSettings
            if (configData.AppearanceSettings?.CanCommit(PersistentConfig<Settings.ConfigData>.Data.AppearanceSettings) == false)
            {
                return false;
            }

            // GuiSettings is checked here even though SaveLocal copies only two of its fields.
            if (configData.GuiSettings?.CanCommit(PersistentConfig<Settings.ConfigData>.Data.GuiSettings) == false)
            {
                return false;
            }

            // NotificationSettings
            if (configData.NotificationSettings?.CanCommit(PersistentConfig<Settings.ConfigData>.Data.NotificationSettings) == false)
            {
                return false;
            }

            // CoinSettings
            if (((ConfigVersion)configData.CoinSettings)?.CanCommit(PersistentConfig<Settings.ConfigData>.Data.CoinSettings) == false)
            {
                return false;
            }

            // WalletSettings
            if (configData.WalletSettings?.CanCommit(PersistentConfig<Settings.ConfigData>.Data.WalletSettings) == false)
            {
                return false;
            }

            // OnlineServiceSettings
            if (configData.OnlineServiceSettings?.CanCommit(PersistentConfig<Settings.ConfigData>.Data.OnlineServiceSettings) == false)
            {
                return false;
            }

            // InterfaceSettings
            if (configData.InterfaceSettings?.CanCommit(PersistentConfig<Settings.ConfigData>.Data.InterfaceSettings) == false)
            {
                return false;
            }

            // DashboardSettings
            if (configData.DashboardSettings?.CanCommit(PersistentConfig<Settings.ConfigData>.Data.DashboardSettings) == false)
            {
                return false;
            }

            // PerformanceHistorySettings
            if (configData.PerformanceHistorySettings?.CanCommit(PersistentConfig<Settings.ConfigData>.Data.PerformanceHistorySettings) == false)
            {
                return false;
            }

            // ActivityLogSettings
            if (configData.ActivityLogSettings?.CanCommit(PersistentConfig<Settings.ConfigData>.Data.ActivityLogSettings) == false)
            {
                return false;
            }

            // GlobalRuleData
            if (((ConfigVersion)configData.GlobalRuleData)?.CanCommit(PersistentConfig<Settings.ConfigData>.Data.GlobalRuleData) == false)
            {
                return false;
            }

            // SmtpServerSettings
            if (configData.SmtpServerSettings?.CanCommit(PersistentConfig<Settings.ConfigData>.Data.SmtpServerSettings) == false)
            {
                return false;
            }

            // CustomProgressField
            if (configData.CustomProgressField?.CanCommit(PersistentConfig<Settings.ConfigData>.Data.CustomProgressField) == false)
            {
                return false;
            }

            // InfoColumnSettings
            if (configData.InfoColumnSettings?.CanCommit(PersistentConfig<Settings.ConfigData>.Data.InfoColumnSettings) == false)
            {
                return false;
            }

            // AntminerAutoApi
            if (configData.AntminerAutoApi?.CanCommit(PersistentConfig<Settings.ConfigData>.Data.AntminerAutoApi) == false)
            {
                return false;
            }

            // WeatherSettings
            if (configData.WeatherSettings?.CanCommit(PersistentConfig<Settings.ConfigData>.Data.WeatherSettings) == false)
            {
                return false;
            }

            // GlobalMinerSettings
            if (configData.GlobalMinerSettings?.CanCommit(PersistentConfig<Settings.ConfigData>.Data.MinerSettings?.GlobalMinerSettings) == false)
            {
                return false;
            }

            // ProfitSwitchingSettings
            if (configData.ProfitSwitchingSettings?.CanCommit(PersistentConfig<Settings.ConfigData>.Data.ProfitSwitchingSettings) == false)
            {
                return false;
            }

            // SecuritySettings
            if (configData.SecuritySettings?.CanCommit(PersistentConfig<Settings.ConfigData>.Data.SecuritySettings) == false)
            {
                return false;
            }

            // GenericSettings is checked against the whole ConfigData, the same object it was
            // cloned from and is compared with in SetGenericConfig.
            if (configData.GenericSettings?.CanCommit(PersistentConfig<Settings.ConfigData>.Data) == false)
            {
                return false;
            }

            // Reached when no staged section refused. MinerFilterSettings, MinerTags,
            // PredefinedCoinList, GlobalSettings, the engine algorithm list and all the collection
            // updates are not checked by this method.
            return true;
        }

        /// <summary>
        /// Each Set method only stores its argument in configData; it replaces anything staged
        /// before, passing null removes the section from staging, and nothing is checked or
        /// persisted until CanCommit or SaveLocal runs.
        /// </summary>
        public void SetAppearance(AppearanceSettings settings) => configData.AppearanceSettings = settings;
        public void SetGlobalMinerSettings(GlobalMinerSettings settings) => configData.GlobalMinerSettings = settings;
        /// <summary>
        /// MinerTags and PredefinedCoinList take a ListWrapper rather than a CollectionUpdate, so
        /// they replace the staged list as a whole.
        /// </summary>
        public void SetMinerTags(ListWrapper<MinerTag> minerTags) => configData.MinerTags = minerTags;
        public void SetMinerFilter(MinerFilterSettings settings) => configData.MinerFilterSettings = settings;
        public void SetNotifications(NotificationSettings settings) => configData.NotificationSettings = settings;
        public void SetCoin(CoinSettings settings) => configData.CoinSettings = settings;
        public void SetPredefinedCoinChanges(ListWrapper<Coin> predefinedCoinChanges) => configData.PredefinedCoinList = predefinedCoinChanges;
        public void SetWallet(WalletSettings settings) => configData.WalletSettings = settings;
        public void SetOnlineService(OnlineServiceSettings settings) => configData.OnlineServiceSettings = settings;
        public void SetInterface(InterfaceSettings settings) => configData.InterfaceSettings = settings;
        public void SetDashboard(DashboardSettings settings) => configData.DashboardSettings = settings;
        public void SetPerformanceHistory(PerformanceHistorySettings settings) => configData.PerformanceHistorySettings = settings;
        public void SetActivityLog(ActivityLogSettings settings) => configData.ActivityLogSettings = settings;
        public void SetGlobalRuleData(MinerRuleData settings) => configData.GlobalRuleData = settings;
        public void SetSmtpServer(SmtpServerSettings settings) => configData.SmtpServerSettings = settings;
        public void SetCustomProgressField(CustomProgressField settings) => configData.CustomProgressField = settings;
        public void SetInfoColumn(InfoColumnSettings settings) => configData.InfoColumnSettings = settings;
        public void SetAntminerAutoApi(AntminerAutoApi settings) => configData.AntminerAutoApi = settings;
        public void SetWeather(WeatherSettings settings) => configData.WeatherSettings = settings;
        /// <summary>
        /// When the given settings equal the persisted ConfigData, null is stored so an unchanged
        /// edit is not staged and CanCommit skips it; a null argument also stores null. A changed
        /// object is stored as given.
        /// </summary>
        public void SetGenericConfig(GenericSettings settings) => configData.GenericSettings = settings?.Equals(PersistentConfig<Settings.ConfigData>.Data) == true ? null : settings;
        /// <summary>
        /// The same equality filter applies, and it affects SaveLocal: an unchanged GlobalSettings
        /// is stored as null, so the language is not rewritten and this section cannot set changed.
        /// </summary>
        public void SetGlobalConfig(GlobalSettings settings) => configData.GlobalSettings = settings?.Equals(PersistentConfig<Settings.ConfigData>.Data) == true ? null : settings;
        public void SetGui(GuiSettings settings) => configData.GuiSettings = settings;
        public void SetSecurity(SecuritySettings settings) => configData.SecuritySettings = settings;
        /// <summary>
        /// Each collection setter replaces the whole staged update for its list, so two calls do
        /// not merge; only the last CollectionUpdate is kept.
        /// </summary>
        public void SetAlgorithmChanges(CollectionUpdate<AlgorithmInfo> prepareCommit) => configData.AlgorithmList = prepareCommit;
        public void SetSinglePoolChanges(CollectionUpdate<SinglePool> prepareCommit) => configData.SinglePoolList = prepareCommit;
        public void SetGroupPoolChanges(CollectionUpdate<GroupPool> prepareCommit) => configData.GroupPoolList = prepareCommit;
        public void SetClockingProfileChanges(CollectionUpdate<ClockingProfile> prepareCommit) => configData.ClockingProfileList = prepareCommit;
        public void SetClockingGroupChanges(CollectionUpdate<ClockingGroup> prepareCommit) => configData.ClockingGroupList = prepareCommit;
        public void SetProfitSwitching(ProfitSwitchingSettings settings) => configData.ProfitSwitchingSettings = settings;

        /// <summary>
        /// Profiles and groups are staged together in one call, so passing null for one of them
        /// clears whatever was staged for it before.
        /// </summary>
        public void SetProfitProfileChanges(CollectionUpdate<ProfitProfile> prepareProfitProfile, CollectionUpdate<ProfitGroup> prepareProfitGroup)
        {
            configData.ProfitProfileList = prepareProfitProfile;
            configData.ProfitGroupList = prepareProfitGroup;
        }

        public void SetDisplayProfileChanges(CollectionUpdate<DisplayProfile> prepareCommit) => configData.DisplayProfileList = prepareCommit;
        public void SetHostChanges(CollectionUpdate<Host> prepareCommit) => configData.HostList = prepareCommit;
        public void SetMinerGroupChanges(CollectionUpdate<MinerGroup> prepareCommit) => configData.MinerGroupList = prepareCommit;
        public void SetExternalMinerChanges(CollectionUpdate<ExternalMiner> prepareCommit) => configData.ExternalMinerList = prepareCommit;
        /// <summary>
        /// External and managed templates are staged in their own lists, apart from the miner lists
        /// above, even though they use the same element types.
        /// </summary>
        public void SetExternalTemplateChanges(CollectionUpdate<ExternalMiner> prepareCommit) => configData.ExternalTemplateList = prepareCommit;
        public void SetManagedMinerChanges(CollectionUpdate<ManagedMiner> prepareCommit) => configData.ManagedMinerList = prepareCommit;
        public void SetManagedTemplateChanges(CollectionUpdate<ManagedMiner> prepareCommit) => configData.ManagedTemplateList = prepareCommit;
        public void SetManagedSoftwareChanges(CollectionUpdate<ManagedSoftware> prepareCommit) => configData.ManagedSoftwareList = prepareCommit;
        public void SetUserCoinChanges(CollectionUpdate<UserCoin> prepareCommit) => configData.UserCoinList = prepareCommit;
        /// <summary>
        /// Predefined and user pool services use the same PoolService type but are staged in two
        /// separate lists.
        /// </summary>
        public void SetPredefinedPoolChanges(CollectionUpdate<PoolService> prepareCommit) => configData.PredefinedPoolServiceList = prepareCommit;
        public void SetUserPoolChanges(CollectionUpdate<PoolService> prepareCommit) => configData.UserPoolServiceList = prepareCommit;
        public void SetWalletChanges(CollectionUpdate<WalletBalances.Wallet> prepareCommit) => configData.WalletList = prepareCommit;
        public void SetPoolBalanceChanges(CollectionUpdate<PoolBalance> prepareCommit) => configData.PoolBalanceList = prepareCommit;
        public void SetExchangeBalanceChanges(CollectionUpdate<ExchangeBalance> prepareCommit) => configData.ExchangeBalanceList = prepareCommit;
        public void SetPredefinedRuleChanges(CollectionUpdate<UserRule> prepareCommit) => configData.PredefinedRuleList = prepareCommit;
        public void SetRuleGroupChanges(CollectionUpdate<RuleGroup> prepareCommit) => configData.RuleGroupList = prepareCommit;
        public void SetUserRuleChanges(CollectionUpdate<UserRule> prepareCommit) => configData.UserRuleList = prepareCommit;
        public void SetCurtailRuleChanges(CollectionUpdate<CurtailRules.CurtailRule> prepareCommit) => configData.CurtailRuleList = prepareCommit;
        /// <summary>
        /// User accounts and user groups are staged together; as with the profit setter, a null
        /// argument clears that list's staged update.
        /// </summary>
        public void SetSecurityAccounts(CollectionUpdate<UserAccount> prepareUserAccount, CollectionUpdate<UserGroup> prepareGroupAccount)
        {
            configData.UserAccountList = prepareUserAccount;
            configData.UserGroupList = prepareGroupAccount;
        }
        /// <summary>
        /// The list returned by EngineAlgorithmSettingsList is not staged by reading or editing it;
        /// it has to be wrapped in a ListWrapper and passed here, where it replaces any earlier
        /// staged list.
        /// </summary>
        public void SetEngineAlgorithm(ListWrapper<EngineAlgorithmSettings> settings) => configData.EngineAlgorithmSettingsList = settings;
    }
}
