/*
 * Carries a batch of configuration sections in public fields and has no logic of its own. It
 * covers miners, pools, hosts, algorithms, software, clocking, coins, wallets, balances, profit
 * switching, rules, accounts and many settings objects. Collections travel as CollectionUpdate<T>
 * or ListWrapper<T> values and single sections as plain settings objects, and any field not
 * assigned keeps its default. The audit, force-save, miner, pool, host and clocking fields match
 * ConfigMinerDto by name and type, and that class carries only this subset.
 */
using CaldeRia.Infrastructure.Contracts.Clocking;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.Software;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.ResourceAccess.Data.Audit;
using CaldeRia.App.Shared.Settings.Ui;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.Infrastructure.Contracts.MinerGroup;
using CaldeRia.App.Shared.Settings.Mining;
using CaldeRia.App.Shared.WalletBalances;
using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Mining.ExchangeBalances;
using CaldeRia.Infrastructure.Mining.Pools;
using CaldeRia.App.Shared.ProfitSwitching.Profile;
using CaldeRia.App.Shared.Settings.Web;
using CaldeRia.App.Shared.Settings.Dashboard;
using CaldeRia.App.Shared.Settings.Notifications;
using CaldeRia.App.Shared.Settings.History;
using CaldeRia.App.Shared.Settings.InfoColumn;
using CaldeRia.App.Shared.Settings.Miner;
using CaldeRia.App.Shared.Integrations.Weather;
using CaldeRia.Infrastructure.Components.Rules;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.CurtailRules;
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.Settings.MinerFilters;
using CaldeRia.App.Shared.Application;

namespace CaldeRia.App.Shared.Application.Config
{
    public sealed class ConfigDataDto
    {
        public AuditRecord AuditRecord;

        /// <summary>
        /// A plain bool, so it is false unless the sender sets it.
        /// </summary>
        public bool ForceSave;

        /// <summary>
        /// Most lists here are a CollectionUpdate of their element type, but
        /// EngineAlgorithmSettingsList, MinerTags and PredefinedCoinList are ListWrapper values, so
        /// code filling this object must build the matching wrapper type for each field.
        /// </summary>
        public CollectionUpdate<ManagedMiner> ManagedMinerList;

        public CollectionUpdate<ExternalMiner> ExternalMinerList;

        public CollectionUpdate<SinglePool> SinglePoolList;

        public CollectionUpdate<GroupPool> GroupPoolList;

        public CollectionUpdate<Host> HostList;

        public GlobalMinerSettings GlobalMinerSettings;

        public CollectionUpdate<AlgorithmInfo> AlgorithmList;

        public ListWrapper<EngineAlgorithmSettings> EngineAlgorithmSettingsList;

        public CollectionUpdate<ManagedSoftware> ManagedSoftwareList;

        public CollectionUpdate<ClockingProfile> ClockingProfileList;

        public CollectionUpdate<ClockingGroup> ClockingGroupList;

        public AppearanceSettings AppearanceSettings;

        public GuiSettings GuiSettings;

        /// <summary>
        /// Templates reuse the ManagedMiner and ExternalMiner types of the miner lists above and
        /// are kept in separate fields.
        /// </summary>
        public CollectionUpdate<ManagedMiner> ManagedTemplateList;

        public CollectionUpdate<ExternalMiner> ExternalTemplateList;

        public ListWrapper<MinerTag> MinerTags;

        public MinerFilterSettings MinerFilterSettings;

        /// <summary>
        /// The two coin lists have different wrapper types: predefined coins use
        /// ListWrapper&lt;Coin&gt;, while user coins use CollectionUpdate&lt;UserCoin&gt;.
        /// </summary>
        public ListWrapper<Coin> PredefinedCoinList;

        public CollectionUpdate<UserCoin> UserCoinList;

        public CoinSettings CoinSettings;

        public CollectionUpdate<MinerGroup> MinerGroupList;

        public WalletSettings WalletSettings;

        public OnlineServiceSettings OnlineServiceSettings;

        public CollectionUpdate<Wallet> WalletList;

        public CollectionUpdate<PoolBalance> PoolBalanceList;

        public CollectionUpdate<ExchangeBalance> ExchangeBalanceList;

        public CollectionUpdate<DisplayProfile> DisplayProfileList;

        /// <summary>
        /// Predefined and user pool services share the PoolService element type and differ only by
        /// field. The same holds for the predefined and user rule lists, which are both
        /// CollectionUpdate&lt;UserRule&gt;.
        /// </summary>
        public CollectionUpdate<PoolService> PredefinedPoolServiceList;

        public CollectionUpdate<PoolService> UserPoolServiceList;

        public ProfitSwitchingSettings ProfitSwitchingSettings;

        public CollectionUpdate<ProfitProfile> ProfitProfileList;

        public CollectionUpdate<ProfitGroup> ProfitGroupList;

        public InterfaceSettings InterfaceSettings;

        public DashboardSettings DashboardSettings;

        public NotificationSettings NotificationSettings;

        public PerformanceHistorySettings PerformanceHistorySettings;

        public ActivityLogSettings ActivityLogSettings;

        public SmtpServerSettings SmtpServerSettings;

        public CustomProgressField CustomProgressField;

        public InfoColumnSettings InfoColumnSettings;

        public AntminerAutoApi AntminerAutoApi;

        public WeatherSettings WeatherSettings;

        /// <summary>
        /// The global rule data has its own MinerRuleData type, separate from the UserRule lists
        /// that follow.
        /// </summary>
        public MinerRuleData GlobalRuleData;

        public CollectionUpdate<UserRule> PredefinedRuleList;

        public CollectionUpdate<UserRule> UserRuleList;

        public CollectionUpdate<RuleGroup> RuleGroupList;

        public CollectionUpdate<CurtailRule> CurtailRuleList;

        public SecuritySettings SecuritySettings;

        public CollectionUpdate<UserAccount> UserAccountList;

        public CollectionUpdate<UserGroup> UserGroupList;

        public GenericSettings GenericSettings;

        public GlobalSettings GlobalSettings;
    }
}
