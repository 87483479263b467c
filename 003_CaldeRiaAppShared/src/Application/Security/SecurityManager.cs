using System;
using System.Collections.Generic;
using System.Linq;
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Mining.MinerGroups;
using CaldeRia.App.Shared.Notifications;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.MinerGroup;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Shared.Mining;
using CaldeRia.Infrastructure.Shared.Security;
using GARVARO.Infrastructure;
using AccMinerGroup = CaldeRia.Infrastructure.Contracts.MinerGroup.MinerGroup;

namespace CaldeRia.App.Shared.Application.Security
{
    /// <summary>
    /// Per-user access control of the program, on 008's SecurityFilter. A call without a group checks
    /// the logged-in account's group; while nobody is logged in (the program's own user) that is the
    /// group with complete permissions.
    /// </summary>
    public class SecurityManager : ISecurityManager
    {
        private readonly SecurityFilter filter;
        private UserAccount loggedInAccount;
        private UserGroup loggedInGroup;

        public SecurityManager()
        {
            filter = new SecurityFilter(GetMinerWithRootGroup, GetPool);
            CompletePermissionsGroup = new UserGroup { ID = AppConstants.Security.AdminGroupID, Name = AppConstants.Security.AdminGroupName, Mode = PrivilegeMode.Admin };
            AuditSystem = new AuditUser(AppConstants.Security.SystemID, string.Empty, AuditSource.System);
        }

        public event EventHandler BeforeSignOut;

        public event EventHandler UserChanged;

        public UserGroup CompletePermissionsGroup { get; }

        public AuditUser AuditSystem { get; }

        public bool IsForcedLoggedOutState { get; private set; }

        public bool IsAdminGroup => IsAdminRequest(null);

        public bool IsBuiltInAdminGroup => GetCurrentlyLoggedInGroup().ID == AppConstants.Security.AdminGroupID;

        private UserGroup Effective(UserGroup specificGroup) => specificGroup ?? GetCurrentlyLoggedInGroup();

        private static SharedMinerGroup GetMinerWithRootGroup(int minerId)
        {
            var miner = ObjectContainer.Get<IMinerCollection>()?.GetById(minerId);
            if (miner == null)
            {
                return null;
            }
            var group = ObjectContainer.Get<IMinerGroupCM>()?.GetById(miner.GroupID);
            return new SharedMinerGroup { Miner = miner, RootGroupId = group != null && group.IsSubGroup() ? group.ParentGroupId : miner.GroupID };
        }

        private static ISharedSinglePool GetPool(int poolId)
        {
            var pool = ObjectContainer.Get<ISinglePoolCM>()?.GetById(poolId);
            return pool == null ? null : new PoolRef { ID = pool.ID };
        }

        private class PoolRef : ISharedSinglePool
        {
            public int ID { get; set; }
        }

        public List<AccMinerGroup> FilterMinerGroups(List<AccMinerGroup> groupList, IEnumerable<ISharedMiner> allMinerList, UserGroup specificGroup = null)
        {
            return filter.FilterMinerGroups(groupList.Cast<ISharedMinerGroupTree>().ToList(), allMinerList, Effective(specificGroup)).Cast<AccMinerGroup>().ToList();
        }

        public void FilterMinerGroupStructure(List<MinerGroupStructure> groupList, List<MinerBase> minerList, UserGroup specificGroup, out List<MinerGroupStructure> resultGroupList, out List<MinerBase> resultMinerList)
        {
            resultMinerList = FilterMiners(minerList, specificGroup);
            var allGroups = groupList.SelectMany(s => new[] { s.Group }.Concat(s.SubGroups)).ToList();
            var visible = new HashSet<int>(FilterMinerGroups(allGroups, minerList, specificGroup).Select(g => g.ID));
            resultGroupList = new List<MinerGroupStructure>();
            foreach (var structure in groupList)
            {
                var subGroups = structure.SubGroups.Where(g => visible.Contains(g.ID)).ToList();
                if (visible.Contains(structure.ID) || subGroups.Count > 0)
                {
                    var result = new MinerGroupStructure(structure.Group);
                    result.AddSubGroups(subGroups);
                    resultGroupList.Add(result);
                }
            }
        }

        public List<MinerBase> FilterMiners(List<MinerBase> minerList, UserGroup specificGroup = null)
        {
            return filter.FilterMiners(minerList.Cast<ISharedMiner>().ToList(), new HashSet<int>(), Effective(specificGroup)).Cast<MinerBase>().ToList();
        }

        /// <summary>
        /// Miners of the virtual groups the group may see are visible as well.
        /// </summary>
        public List<MinerBase> FilterMiners(List<MinerBase> allMiners, List<AccMinerGroup> virtualGroupList, UserGroup specificGroup = null)
        {
            var implicitMiners = new HashSet<int>();
            var groupManager = ObjectContainer.Get<IMinerGroupManager>();
            if (virtualGroupList != null && groupManager != null)
            {
                var minersDict = allMiners.ToDictionary(m => m.ID);
                foreach (var virtualGroup in virtualGroupList)
                {
                    implicitMiners.UnionWith(groupManager.GetMinerSet(virtualGroup.ID, minersDict).Miners.Select(m => m.ID));
                }
            }
            return filter.FilterMiners(allMiners.Cast<ISharedMiner>().ToList(), new HashSet<int>(), implicitMiners, Effective(specificGroup)).Cast<MinerBase>().ToList();
        }

        public MinerSettings FilterMinerSettings(MinerSettings minerSettings, UserGroup authContextUserGroup)
        {
            var visible = new HashSet<int>(FilterMiners(minerSettings.ExternalMinerList.Cast<MinerBase>().Concat(minerSettings.ManagedMinerList).ToList(), authContextUserGroup).Select(m => m.ID));
            var result = new MinerSettings();
            foreach (var field in typeof(MinerSettings).GetFields())
            {
                field.SetValue(result, field.GetValue(minerSettings));
            }
            result.ExternalMinerList = minerSettings.ExternalMinerList.Where(m => visible.Contains(m.ID)).ToList();
            result.ManagedMinerList = minerSettings.ManagedMinerList.Where(m => visible.Contains(m.ID)).ToList();
            result.SinglePoolList = FilterPools(minerSettings.SinglePoolList, authContextUserGroup);
            return result;
        }

        public List<Notification> FilterNotifications(List<Notification> notificationList, UserGroup specificGroup = null)
        {
            return filter.FilterNotifications(notificationList.Cast<ISharedNotification>().ToList(), Effective(specificGroup)).Cast<Notification>().ToList();
        }

        public List<SinglePool> FilterPools(List<SinglePool> poolList, UserGroup specificGroup = null)
        {
            var group = Effective(specificGroup);
            return poolList.Where(p => HasPoolViewAccess(new PoolRef { ID = p.ID }, group)).ToList();
        }

        public List<AccMinerGroup> FilterVirtualGroups(List<AccMinerGroup> virtualGroupList, UserGroup specificGroup)
        {
            return FilterMinerGroups(virtualGroupList, Enumerable.Empty<ISharedMiner>(), specificGroup);
        }

        public IEnumerable<UserAccount> GetAccountsWithTelegramAccess(int minerId)
        {
            var groups = ObjectContainer.Get<IUserGroupCM>();
            foreach (var account in ObjectContainer.Get<IUserAccountCM>().GetAll().Where(a => a.Enabled))
            {
                var group = groups.GetById(account.UserGroupID);
                if (group != null && HasAccess(SecureFeatureType.TelegramNotifications, group) && HasAccess(SecureFeatureType.MinerView, minerId, group))
                {
                    yield return account;
                }
            }
        }

        public AuditUser GetApplicationAuditUser()
        {
            return GetAuditUser(AuditSource.Application);
        }

        public AuditUser GetAuditUser(AuditSource source)
        {
            var account = GetCurrentlyLoggedInAccount();
            return account == null
                ? new AuditUser(AppConstants.Security.AdminID, AppConstants.Security.AdminName, source)
                : new AuditUser(account.ID, account.Username, source);
        }

        public string GetCurrentlyLoggedInUsername()
        {
            return GetCurrentlyLoggedInAccount()?.Username ?? AppConstants.Security.AdminName;
        }

        public bool HasAccess(SecureFeatureType featureType, UserGroup specificGroup = null)
        {
            return filter.HasAccess(featureType, Effective(specificGroup));
        }

        public bool HasAccess(SecureFeatureType featureType, int objectId, UserGroup specificGroup = null)
        {
            return filter.HasAccess(featureType, objectId, Effective(specificGroup));
        }

        public bool HasMultipleLocalAccountsWithAuth()
        {
            return ObjectContainer.Get<IUserAccountCM>().GetAll().Count(a => a.Enabled) > 1;
        }

        public bool HasPoolViewAccess(ISharedSinglePool pool, UserGroup specificGroup)
        {
            return filter.HasPoolViewAccess(pool, Effective(specificGroup));
        }

        public bool IsAdminRequest(UserGroup specificGroup)
        {
            return Effective(specificGroup).Mode == PrivilegeMode.Admin;
        }

        public bool IsEffectivePoolSpecify(UserGroup specificGroup = null)
        {
            var group = Effective(specificGroup);
            return group.Mode != PrivilegeMode.Admin && group.PoolSet == PrivilegeSet.Specify;
        }

        public bool IsViewAllMiners(UserGroup specificGroup = null)
        {
            var group = Effective(specificGroup);
            return group.Mode == PrivilegeMode.Admin || group.Set != PrivilegeSet.Specify;
        }

        public bool IsViewAllPools(UserGroup specificGroup = null)
        {
            return !IsEffectivePoolSpecify(specificGroup);
        }

        public UserAccount GetCurrentlyLoggedInAccount()
        {
            return loggedInAccount;
        }

        public UserAccount GetCurrentUserAccountObject()
        {
            return loggedInAccount == null ? null : ObjectContainer.Get<IUserAccountCM>()?.GetById(loggedInAccount.ID) ?? loggedInAccount;
        }

        public void SetLoggedInUserAccount(UserAccount userAccount, UserGroup userGroup)
        {
            loggedInAccount = userAccount;
            loggedInGroup = userGroup;
            IsForcedLoggedOutState = false;
            TriggerUserChanged();
        }

        public void SignOut()
        {
            BeforeSignOut?.Invoke(this, EventArgs.Empty);
            loggedInAccount = null;
            loggedInGroup = null;
            IsForcedLoggedOutState = true;
            TriggerUserChanged();
        }

        public void TriggerUserChanged()
        {
            UserChanged?.Invoke(this, EventArgs.Empty);
        }

        public UserGroup GetCurrentlyLoggedInGroup()
        {
            return loggedInGroup ?? CompletePermissionsGroup;
        }
    }
}
