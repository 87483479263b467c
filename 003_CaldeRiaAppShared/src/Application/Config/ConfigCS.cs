using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldeRia.App.Shared.Audit;
using CaldeRia.App.Shared.ClientServer;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Dtos.ClientServices;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.ResourceAccess.Data.Audit;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Application.Config
{
    /// <summary>
    /// The change set applied where the configuration lives (the desktop program, or the server for
    /// its clients): each settings section given replaces the stored one with its version raised,
    /// each collection change goes through its collection manager, then the change is audited and
    /// the configuration saved.
    /// </summary>
    public sealed class ConfigCS : ConfigSaver, IConfigCS
    {
        private readonly bool isLocal;

        public ConfigCS(ConfigDataDto configDataDto, bool isLocal) : base(configDataDto)
        {
            this.isLocal = isLocal;
        }

        private static Settings.ConfigData Data => PersistentConfig<Settings.ConfigData>.Data;

        public Task<SaveResult> SaveAsync(AuditRecord auditRecord, AuditUser auditUser, bool force)
        {
            lock (lockObj)
            {
                // A version conflict refuses the whole change set unless it is forced.
                if (!force && !configData.ForceSave && !CanCommit())
                {
                    return Task.FromResult(SaveResult.ConflictError);
                }

                ApplySettings();
                ApplyCollections();
                AddAudit(auditRecord ?? configData.AuditRecord, auditUser);
            }

            PersistentConfig<Settings.ConfigData>.TriggerChangeHint();
            return Task.FromResult(SaveResult.Ok);
        }

        public Task<SaveResult> SaveMinerAsync(AuditRecord audit, AuditUser getApplicationAuditUser, bool force)
        {
            return SaveAsync(audit, getApplicationAuditUser, force);
        }

        public Task<SaveResult> SaveItemAsync<T>(T obj, ICollectionManager<T> collectionManager, bool injectToTransaction, AuditRecord auditRecord, AuditUser auditUser, bool objectMustExist = false)
            where T : class, IConfigurable<T>
        {
            if (objectMustExist && collectionManager.GetById(obj.ID) == null)
            {
                return Task.FromResult(SaveResult.Ok);
            }

            if (injectToTransaction)
            {
                collectionManager.InjectItemToTransaction(obj);
                return Task.FromResult(SaveResult.Ok);
            }

            collectionManager.SaveItem(obj);
            AddAudit(auditRecord, auditUser);
            PersistentConfig<Settings.ConfigData>.TriggerChangeHint();
            return Task.FromResult(SaveResult.Ok);
        }

        public Task<SaveResult> SaveCoinAsync(CoinBase coin, ICoinStore coinStore, AuditUser auditUser)
        {
            if (coin is UserCoin userCoin)
            {
                ObjectContainer.Get<IUserCoinCM>()?.SaveItem(userCoin);
            }
            else
            {
                coinStore.UpdatePredefinedCoin(coin);
            }
            PersistentConfig<Settings.ConfigData>.TriggerChangeHint();
            return Task.FromResult(SaveResult.Ok);
        }

        /// <summary>
        /// Each miner of the list takes its group and its place in it.
        /// </summary>
        public Task<SaveResult> SaveMinerSortOrderAsync(SortOrderDto sortOrder)
        {
            var miners = ObjectContainer.Get<Mining.IMinerCollection>();
            foreach (var item in sortOrder?.MinerOrder ?? new List<SortOrderItem>())
            {
                var miner = miners.GetById(item.ID);
                if (miner != null)
                {
                    miner.GroupID = item.GroupId;
                    miner.SortOrder = item.Order;
                }
            }
            foreach (var item in sortOrder?.GroupOrder ?? new List<SortOrderItem>())
            {
                var group = ObjectContainer.Get<IMinerGroupCM>().GetById(item.ID);
                if (group != null)
                {
                    group.ParentGroupId = item.GroupId;
                }
            }
            PersistentConfig<Settings.ConfigData>.TriggerChangeHint();
            return Task.FromResult(SaveResult.Ok);
        }

        /// <summary>
        /// The pools with this address mine the given coin.
        /// </summary>
        public Task<SaveResult> DefinePoolCoinAsync(string url, CoinBase coin, AuditUser auditUser)
        {
            var pools = ObjectContainer.Get<ISinglePoolCM>();
            foreach (var pool in pools.GetAll().FindAll(d => string.Equals(PoolBase.UrlStripProtocol(d.Url, true), PoolBase.UrlStripProtocol(url, true), StringComparison.OrdinalIgnoreCase)))
            {
                var changed = pool.Clone();
                changed.Coin = coin;
                pools.SaveItem(changed);
            }
            PersistentConfig<Settings.ConfigData>.TriggerChangeHint();
            return Task.FromResult(SaveResult.Ok);
        }

        private static T Next<T>(T section, ConfigVersion stored) where T : ConfigVersion
        {
            section.Version = (stored?.Version ?? 0) + 1;
            return section;
        }

        private void ApplySettings()
        {
            var d = configData;
            if (d.AppearanceSettings != null) Data.AppearanceSettings = Next(d.AppearanceSettings, Data.AppearanceSettings);
            if (d.GuiSettings != null) Data.GuiSettings = Next(d.GuiSettings, Data.GuiSettings);
            if (d.GlobalMinerSettings != null) Data.MinerSettings.GlobalMinerSettings = Next(d.GlobalMinerSettings, Data.MinerSettings.GlobalMinerSettings);
            if (d.MinerFilterSettings != null) Data.MinerFilterSettings = d.MinerFilterSettings;
            if (d.NotificationSettings != null) Data.NotificationSettings = Next(d.NotificationSettings, Data.NotificationSettings);
            if (d.CoinSettings != null) Data.CoinSettings = Next(d.CoinSettings, Data.CoinSettings);
            if (d.WalletSettings != null) Data.WalletSettings = Next(d.WalletSettings, Data.WalletSettings);
            if (d.OnlineServiceSettings != null) Data.OnlineServiceSettings = Next(d.OnlineServiceSettings, Data.OnlineServiceSettings);
            if (d.InterfaceSettings != null) Data.InterfaceSettings = Next(d.InterfaceSettings, Data.InterfaceSettings);
            if (d.DashboardSettings != null) Data.DashboardSettings = Next(d.DashboardSettings, Data.DashboardSettings);
            if (d.PerformanceHistorySettings != null) Data.PerformanceHistorySettings = Next(d.PerformanceHistorySettings, Data.PerformanceHistorySettings);
            if (d.ActivityLogSettings != null) Data.ActivityLogSettings = Next(d.ActivityLogSettings, Data.ActivityLogSettings);
            if (d.GlobalRuleData != null) Data.GlobalRuleData = Next(d.GlobalRuleData, Data.GlobalRuleData);
            if (d.SmtpServerSettings != null) Data.SmtpServerSettings = Next(d.SmtpServerSettings, Data.SmtpServerSettings);
            if (d.CustomProgressField != null) Data.CustomProgressField = Next(d.CustomProgressField, Data.CustomProgressField);
            if (d.InfoColumnSettings != null) Data.InfoColumnSettings = Next(d.InfoColumnSettings, Data.InfoColumnSettings);
            if (d.ProfitSwitchingSettings != null) Data.ProfitSwitchingSettings = Next(d.ProfitSwitchingSettings, Data.ProfitSwitchingSettings);
            if (d.AntminerAutoApi != null) Data.AntminerAutoApi = Next(d.AntminerAutoApi, Data.AntminerAutoApi);
            if (d.WeatherSettings != null) Data.WeatherSettings = Next(d.WeatherSettings, Data.WeatherSettings);
            if (d.SecuritySettings != null)
            {
                // The accounts and groups stay with their collection managers.
                d.SecuritySettings.UserAccountList = Data.SecuritySettings.UserAccountList;
                d.SecuritySettings.UserGroupList = Data.SecuritySettings.UserGroupList;
                Data.SecuritySettings = Next(d.SecuritySettings, Data.SecuritySettings);
            }
            if (d.EngineAlgorithmSettingsList != null) Data.MinerSettings.EngineAlgorithmSettingsList = d.EngineAlgorithmSettingsList.List;
            if (d.MinerTags != null) Data.MinerTags = d.MinerTags.List;
            if (d.PredefinedCoinList != null) Data.PredefinedCoinList = d.PredefinedCoinList.List;
            if (d.GenericSettings != null)
            {
                var g = d.GenericSettings;
                Data.AutoStart = g.AutoStart;
                Data.AlwaysStartMinimized = g.AlwaysStartMinimized;
                Data.PerformanceMode = g.PerformanceMode;
                Data.LongerConnectionTimeout = g.LongerConnectionTimeout;
                Data.AlternativeConnection = g.AlternativeConnection;
                Data.LogLevel = g.LogLevel;
                Data.CheckUpdates = g.CheckUpdates;
                Data.AutoInstallSoftwareDefinitions = g.AutoInstallSoftwareDefinitions;
                Data.IgnoreRulesOnStartup = g.IgnoreRulesOnStartup;
                Data.PauseAllRules = g.PauseAllRules;
                Data.GenericSettingsVersion++;
            }
            if (d.GlobalSettings != null)
            {
                Data.Language = PersistentConfig<ConfigGlobal>.Data != null ? (PersistentConfig<ConfigGlobal>.Data.Language = d.GlobalSettings.Language) : d.GlobalSettings.Language;
            }
        }

        private void ApplyCollections()
        {
            var d = configData;
            Apply(d.HostList, ObjectContainer.Get<IHostCM>());
            Apply(d.AlgorithmList, ObjectContainer.Get<IAlgorithmCM>());
            Apply(d.MinerGroupList, ObjectContainer.Get<IMinerGroupCM>());
            Apply(d.SinglePoolList, ObjectContainer.Get<ISinglePoolCM>());
            Apply(d.GroupPoolList, ObjectContainer.Get<IGroupPoolCM>());
            Apply(d.ClockingProfileList, ObjectContainer.Get<IClockingProfileCM>());
            Apply(d.ClockingGroupList, ObjectContainer.Get<IClockingGroupCM>());
            Apply(d.ProfitProfileList, ObjectContainer.Get<IProfitProfileCM>());
            Apply(d.ProfitGroupList, ObjectContainer.Get<IProfitGroupCM>());
            Apply(d.ManagedMinerList, ObjectContainer.Get<IManagedMinerCM>());
            Apply(d.ExternalMinerList, ObjectContainer.Get<IExternalMinerCM>());
            Apply(d.ManagedTemplateList, ObjectContainer.Get<IManagedTemplateCM>());
            Apply(d.ExternalTemplateList, ObjectContainer.Get<IExternalTemplateCM>());
            Apply(d.UserCoinList, ObjectContainer.Get<IUserCoinCM>());
            Apply(d.WalletList, ObjectContainer.Get<IWalletCM>());
            Apply(d.PoolBalanceList, ObjectContainer.Get<IPoolBalanceCM>());
            Apply(d.ExchangeBalanceList, ObjectContainer.Get<IExchangeBalanceCM>());
            Apply(d.DisplayProfileList, ObjectContainer.Get<IDisplayProfileCM>());
            Apply(d.PredefinedPoolServiceList, ObjectContainer.Get<IPredefinedPoolServiceCM>());
            Apply(d.RuleGroupList, ObjectContainer.Get<IRuleGroupCM>());
            Apply(d.PredefinedRuleList, ObjectContainer.Get<IPredefinedRuleCM>());
            Apply(d.UserRuleList, ObjectContainer.Get<IUserRuleCM>());
            Apply(d.CurtailRuleList, ObjectContainer.Get<ICurtailRuleCM>());
            Apply(d.UserGroupList, ObjectContainer.Get<IUserGroupCM>());
            Apply(d.UserAccountList, ObjectContainer.Get<IUserAccountCM>());
            if (d.ManagedSoftwareList != null)
            {
                Data.MinerSettings.ManagedSoftwareList.RemoveAll(s => d.ManagedSoftwareList.Removed.Contains(s.ID) || d.ManagedSoftwareList.Updated.Exists(u => u.ID == s.ID));
                Data.MinerSettings.ManagedSoftwareList.AddRange(d.ManagedSoftwareList.Added);
                Data.MinerSettings.ManagedSoftwareList.AddRange(d.ManagedSoftwareList.Updated);
            }
            if (d.UserPoolServiceList != null)
            {
                Data.UserPoolServiceList.RemoveAll(s => d.UserPoolServiceList.Removed.Contains(s.ID) || d.UserPoolServiceList.Updated.Exists(u => u.ID == s.ID));
                Data.UserPoolServiceList.AddRange(d.UserPoolServiceList.Added);
                Data.UserPoolServiceList.AddRange(d.UserPoolServiceList.Updated);
            }
        }

        /// <summary>
        /// A change set from a client gives new items ids of this side; a local one already took
        /// them from the collection manager.
        /// </summary>
        private void Apply<T>(CollectionUpdate<T> update, ICollectionManager<T> collectionManager) where T : class, IConfigurable<T>
        {
            if (update == null || collectionManager == null)
            {
                return;
            }
            collectionManager.Update(update, !isLocal);
        }

        private static void AddAudit(AuditRecord auditRecord, AuditUser auditUser)
        {
            if (auditRecord != null)
            {
                ObjectContainer.Get<IAuditManager>()?.AddAudit(auditRecord, auditUser);
            }
        }
    }
}
