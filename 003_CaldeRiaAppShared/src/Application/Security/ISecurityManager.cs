/*
 * Declares the security contract that scopes what a user may see and do. Most filter and access
 * methods take a UserGroup that defaults to null, so callers may omit it.
 * FilterMinerGroupStructure, FilterVirtualGroups, HasPoolViewAccess and IsAdminRequest require
 * one, and FilterMinerSettings takes authContextUserGroup. The contract also covers login state,
 * sign-out and user-change events, and audit users.
 */
using System.Collections.Generic;
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.Notifications;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.MinerGroup;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Shared.Mining;
using CaldeRia.Infrastructure.Shared.Security;
using AccMinerGroup = CaldeRia.Infrastructure.Contracts.MinerGroup.MinerGroup;

namespace CaldeRia.App.Shared.Application.Security
{
    public interface ISecurityManager
    {
        bool IsAdminGroup { get; }

        bool IsBuiltInAdminGroup { get; }

        bool IsForcedLoggedOutState { get; }

        UserGroup CompletePermissionsGroup { get; }

        AuditUser AuditSystem { get; }

        /// <summary>
        /// EventHandler is written as System.EventHandler because this file does not import System.
        /// </summary>
        event System.EventHandler BeforeSignOut;

        event System.EventHandler UserChanged;

        /// <summary>
        /// Uses the AccMinerGroup alias for the contracts MinerGroup type, and takes every miner as
        /// ISharedMiner alongside the group list.
        /// </summary>
        List<AccMinerGroup> FilterMinerGroups(List<AccMinerGroup> groupList, IEnumerable<ISharedMiner> allMinerList, UserGroup specificGroup = null);

        /// <summary>
        /// Hands back both the filtered groups and the filtered miners through out parameters
        /// rather than a return value, so one call yields both lists.
        /// </summary>
        void FilterMinerGroupStructure(List<MinerGroupStructure> groupList, List<MinerBase> minerList, UserGroup specificGroup, out List<MinerGroupStructure> resultGroupList, out List<MinerBase> resultMinerList);

        List<MinerBase> FilterMiners(List<MinerBase> minerList, UserGroup specificGroup = null);

        /// <summary>
        /// Unlike the single-list overload, this one also takes the virtual group list along with
        /// all miners.
        /// </summary>
        List<MinerBase> FilterMiners(List<MinerBase> allMiners, List<AccMinerGroup> virtualGroupList, UserGroup specificGroup = null);

        MinerSettings FilterMinerSettings(MinerSettings minerSettings, UserGroup authContextUserGroup);

        List<Notification> FilterNotifications(List<Notification> notificationList, UserGroup specificGroup = null);

        List<SinglePool> FilterPools(List<SinglePool> poolList, UserGroup specificGroup = null);

        List<AccMinerGroup> FilterVirtualGroups(List<AccMinerGroup> virtualGroupList, UserGroup specificGroup);

        IEnumerable<UserAccount> GetAccountsWithTelegramAccess(int minerId);

        AuditUser GetApplicationAuditUser();

        AuditUser GetAuditUser(AuditSource source);

        string GetCurrentlyLoggedInUsername();

        bool HasAccess(SecureFeatureType featureType, UserGroup specificGroup = null);

        /// <summary>
        /// Adds an objectId, so access can be asked about one object as well as about a whole
        /// feature.
        /// </summary>
        bool HasAccess(SecureFeatureType featureType, int objectId, UserGroup specificGroup = null);

        bool HasMultipleLocalAccountsWithAuth();

        bool HasPoolViewAccess(ISharedSinglePool pool, UserGroup specificGroup);

        bool IsAdminRequest(UserGroup specificGroup);

        bool IsEffectivePoolSpecify(UserGroup specificGroup = null);

        bool IsViewAllMiners(UserGroup specificGroup = null);

        bool IsViewAllPools(UserGroup specificGroup = null);

        UserAccount GetCurrentlyLoggedInAccount();

        UserAccount GetCurrentUserAccountObject();

        /// <summary>
        /// Takes the account and its group together, so both are set in a single call.
        /// </summary>
        void SetLoggedInUserAccount(UserAccount userAccount, UserGroup userGroup);

        void SignOut();

        void TriggerUserChanged();

        UserGroup GetCurrentlyLoggedInGroup();
    }
}
