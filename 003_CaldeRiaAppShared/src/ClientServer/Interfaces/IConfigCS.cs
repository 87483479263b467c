using System.Collections.Generic;
using System.Threading.Tasks;
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.CurtailRules;
using CaldeRia.App.Shared.Integrations.Weather;
using CaldeRia.App.Shared.ProfitSwitching.Profile;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Settings;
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
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Components.Rules;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Clocking;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.MinerGroup;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.Software;
using CaldeRia.Infrastructure.Dtos.ClientServices;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.Infrastructure.Mining.ExchangeBalances;
using CaldeRia.Infrastructure.Mining.Pools;
using CaldeRia.ResourceAccess.Data.Audit;

namespace CaldeRia.App.Shared.ClientServer.Interfaces
{
    /// <summary>
    /// Configuration access shared by client and server code. Saves are asynchronous and return a
    /// SaveResult. SaveItemAsync accepts any class T that implements IConfigurable&lt;T&gt;,
    /// together with its ICollectionManager&lt;T&gt;, and its objectMustExist defaults to false.
    /// Each settings section has a get-only property and a synchronous Set method that takes the
    /// whole section object. Each configurable collection has a Set...Changes method that takes a
    /// CollectionUpdate batch. Callers should check the SaveResult rather than assume Ok, because
    /// ConflictError and PermissionError are possible outcomes.
    /// </summary>
    public interface IConfigCS
    {
        // General
        Task<SaveResult> SaveItemAsync<T>(T obj, ICollectionManager<T> collectionManager, bool injectToTransaction, AuditRecord auditRecord, AuditUser auditUser, bool objectMustExist = false)
            where T : class, IConfigurable<T>;
        /// <summary>
        /// Takes no item argument, unlike SaveItemAsync, and adds a required force flag next to the
        /// audit record and user.
        /// </summary>
        Task<SaveResult> SaveAsync(AuditRecord auditRecord, AuditUser auditUser, bool force);

        // Coin
        Task<SaveResult> SaveCoinAsync(CoinBase coin, ICoinStore coinStore, AuditUser auditUser);

        // Miner
        Task<SaveResult> SaveMinerAsync(AuditRecord audit, AuditUser getApplicationAuditUser, bool force);
        /// <summary>
        /// Takes only a SortOrderDto, with no audit record or user, unlike SaveMinerAsync above it.
        /// </summary>
        Task<SaveResult> SaveMinerSortOrderAsync(SortOrderDto sortOrder);
        /// <summary>
        /// Binds a pool URL to a CoinBase on behalf of the given audit user.
        /// </summary>
        Task<SaveResult> DefinePoolCoinAsync(string url, CoinBase coin, AuditUser auditUser);

        // Settings
        AppearanceSettings AppearanceSettings { get; }
        /// <summary>
        /// The settings getters have no setters; each change goes through the matching Set method,
        /// for example GuiSettings through SetGui.
        /// </summary>
        GuiSettings GuiSettings { get; }
        /// <summary>
        /// Exposed as a List, while SetEngineAlgorithm takes a ListWrapper of the same element
        /// type.
        /// </summary>
        List<EngineAlgorithmSettings> EngineAlgorithmSettingsList { get; }
        GlobalMinerSettings GlobalMinerSettings { get; }
        MinerFilterSettings MinerFilterSettings { get; }
        NotificationSettings NotificationSettings { get; }
        CoinSettings CoinSettings { get; }
        WalletSettings WalletSettings { get; }
        OnlineServiceSettings OnlineServiceSettings { get; }
        InterfaceSettings InterfaceSettings { get; }
        DashboardSettings DashboardSettings { get; }
        PerformanceHistorySettings PerformanceHistorySettings { get; }
        ActivityLogSettings ActivityLogSettings { get; }
        MinerRuleData GlobalRuleData { get; }
        SmtpServerSettings SmtpServerSettings { get; }
        CustomProgressField CustomProgressField { get; }
        InfoColumnSettings InfoColumnSettings { get; }
        ProfitSwitchingSettings ProfitSwitchingSettings { get; }
        AntminerAutoApi AntminerAutoApi { get; }
        SecuritySettings SecuritySettings { get; }
        WeatherSettings WeatherSettings { get; }
        GenericSettings GenericSettings { get; }
        /// <summary>
        /// GlobalSettings and GenericSettings are written through SetGlobalConfig and
        /// SetGenericConfig, the only setters whose names end in Config.
        /// </summary>
        GlobalSettings GlobalSettings { get; }

        /// <summary>
        /// Each setter replaces one section with a whole settings object rather than changing
        /// single fields.
        /// </summary>
        void SetAppearance(AppearanceSettings settings);
        void SetGui(GuiSettings guiSettings);
        void SetGlobalMinerSettings(GlobalMinerSettings settings);
        void SetEngineAlgorithm(ListWrapper<EngineAlgorithmSettings> settings);
        /// <summary>
        /// MinerTags and the predefined coin changes have setters here but no getter in this
        /// interface.
        /// </summary>
        void SetMinerTags(ListWrapper<MinerTag> minerTags);
        void SetMinerFilter(MinerFilterSettings settings);
        void SetNotifications(NotificationSettings settings);
        void SetCoin(CoinSettings settings);
        void SetPredefinedCoinChanges(ListWrapper<Coin> predefinedCoinChanges);
        void SetWallet(WalletSettings settings);
        void SetOnlineService(OnlineServiceSettings settings);
        void SetInterface(InterfaceSettings settings);
        void SetDashboard(DashboardSettings settings);
        void SetPerformanceHistory(PerformanceHistorySettings settings);
        void SetActivityLog(ActivityLogSettings settings);
        void SetGlobalRuleData(MinerRuleData settings);
        void SetSmtpServer(SmtpServerSettings settings);
        void SetCustomProgressField(CustomProgressField settings);
        void SetInfoColumn(InfoColumnSettings settings);
        void SetProfitSwitching(ProfitSwitchingSettings settings);
        void SetAntminerAutoApi(AntminerAutoApi settings);
        void SetWeather(WeatherSettings settings);
        void SetGenericConfig(GenericSettings settings);
        void SetGlobalConfig(GlobalSettings settings);

        // Configurables
        void SetAlgorithmChanges(CollectionUpdate<AlgorithmInfo> prepareCommit);
        /// <summary>
        /// Each Set...Changes method takes one CollectionUpdate batch for one collection type.
        /// </summary>
        void SetSinglePoolChanges(CollectionUpdate<SinglePool> prepareCommit);
        void SetGroupPoolChanges(CollectionUpdate<GroupPool> prepareCommit);
        void SetClockingProfileChanges(CollectionUpdate<ClockingProfile> prepareCommit);
        void SetClockingGroupChanges(CollectionUpdate<ClockingGroup> prepareCommit);
        /// <summary>
        /// Profit profiles and profit groups arrive together in a single call, as two
        /// CollectionUpdate arguments.
        /// </summary>
        void SetProfitProfileChanges(CollectionUpdate<ProfitProfile> prepareProfitProfile, CollectionUpdate<ProfitGroup> prepareProfitGroup);
        void SetHostChanges(CollectionUpdate<Host> prepareCommit);
        void SetMinerGroupChanges(CollectionUpdate<MinerGroup> prepareCommit);
        void SetExternalMinerChanges(CollectionUpdate<ExternalMiner> prepareCommit);
        /// <summary>
        /// Templates reuse the ExternalMiner type, so only the method called separates a template
        /// batch from a miner batch.
        /// </summary>
        void SetExternalTemplateChanges(CollectionUpdate<ExternalMiner> prepareCommit);
        void SetManagedMinerChanges(CollectionUpdate<ManagedMiner> prepareCommit);
        /// <summary>
        /// The same split as the external pair above, using ManagedMiner.
        /// </summary>
        void SetManagedTemplateChanges(CollectionUpdate<ManagedMiner> prepareCommit);
        void SetManagedSoftwareChanges(CollectionUpdate<ManagedSoftware> prepareCommit);
        void SetUserCoinChanges(CollectionUpdate<UserCoin> prepareCommit);
        void SetPredefinedPoolChanges(CollectionUpdate<PoolService> prepareCommit);
        /// <summary>
        /// Predefined and user pools are both PoolService batches, kept apart only by the method
        /// called.
        /// </summary>
        void SetUserPoolChanges(CollectionUpdate<PoolService> prepareCommit);
        void SetWalletChanges(CollectionUpdate<Wallet> prepareCommit);
        void SetPoolBalanceChanges(CollectionUpdate<PoolBalance> prepareCommit);
        void SetExchangeBalanceChanges(CollectionUpdate<ExchangeBalance> prepareCommit);
        /// <summary>
        /// Predefined rules and user rules both use UserRule; the method called decides which
        /// collection a batch targets.
        /// </summary>
        void SetPredefinedRuleChanges(CollectionUpdate<UserRule> prepareCommit);
        void SetRuleGroupChanges(CollectionUpdate<RuleGroup> prepareCommit);
        void SetUserRuleChanges(CollectionUpdate<UserRule> prepareCommit);
        void SetCurtailRuleChanges(CollectionUpdate<CurtailRule> prepareCommit);
        /// <summary>
        /// Sits among the collection methods but takes a whole SecuritySettings object, the same
        /// type the SecuritySettings getter returns.
        /// </summary>
        void SetSecurity(SecuritySettings settings);
        /// <summary>
        /// User accounts and user groups come in one call as two batches, like profit profiles and
        /// groups.
        /// </summary>
        void SetSecurityAccounts(CollectionUpdate<UserAccount> prepareUserAccount, CollectionUpdate<UserGroup> prepareGroupAccount);
    }
}
