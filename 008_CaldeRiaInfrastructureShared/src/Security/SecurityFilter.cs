/*
 * Limits lists of miners, groups, pools and notifications to what a user group may see, and
 * answers per-feature and per-object access questions. When the group is Admin, or, for miners,
 * groups and pools, when the relevant scope is All, each filter returns the caller's list instance
 * unchanged. Otherwise it builds a new list of the items that match the group's selected IDs. The
 * two lookup delegates given to the constructor turn an ID into a miner with its root group, or
 * into a pool, for the HasAccess overload that takes an objectId. Feature checks go through the
 * static HasAccessToFeature, which reads the SecureFeatures flags.
 */
using CaldeRia.Infrastructure.Shared.Accounts;
using CaldeRia.Infrastructure.Shared.Mining;
using System;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Shared.Security
{
	public class SecurityFilter
	{
		/// <summary>
		/// Resolves a miner ID to the miner and its root group; used only for the miner features in
		/// HasAccess(featureType, objectId, group).
		/// </summary>
		private readonly Func<int, SharedMinerGroup> minerGetByIdFunc;
		/// <summary>
		/// Resolves a pool ID; used only for PoolOperation in HasAccess(featureType, objectId,
		/// group).
		/// </summary>
		private readonly Func<int, ISharedSinglePool> poolGetByIdFunc;

		public SecurityFilter(Func<int, SharedMinerGroup> minerGetByIdFunc, Func<int, ISharedSinglePool> poolGetByIdFunc)
		{
			this.minerGetByIdFunc = minerGetByIdFunc;
			this.poolGetByIdFunc = poolGetByIdFunc;
		}

		/// <summary>
		/// Keeps a miner when its own ID is selected, when its group is selected, or when its group
		/// ID is in implicitGroupSet. implicitGroupSet is read only when filtering applies.
		/// </summary>
		public List<ISharedMiner> FilterMiners(List<ISharedMiner> minerList, HashSet<int> implicitGroupSet, ISharedUserGroup specificGroup)
		{
			List<ISharedMiner> result = null;

			if (specificGroup.Mode != PrivilegeMode.Admin && specificGroup.Set == PrivilegeSet.Specify)
			{
				result = new List<ISharedMiner>();

				foreach (var miner in minerList)
				{
					if (IsMinerInSet(specificGroup, miner) || implicitGroupSet.Contains(miner.GroupID))
					{
						result.Add(miner);
					}
				}
			}

			// For Admin or Set All, the same list instance is returned, so later changes to it
			// also show up in the result.
			if (result == null)
			{
				result = minerList;
			}

			return result;
		}

		/// <summary>
		/// Works like the three-argument overload, but a miner also passes when its own ID is in
		/// implicitMinerSet.
		/// </summary>
		public List<ISharedMiner> FilterMiners(List<ISharedMiner> minerList, HashSet<int> implicitGroupSet, HashSet<int> implicitMinerSet, ISharedUserGroup specificGroup)
		{
			List<ISharedMiner> result = null;

			if (specificGroup.Mode != PrivilegeMode.Admin && specificGroup.Set == PrivilegeSet.Specify)
			{
				result = new List<ISharedMiner>();

				foreach (var miner in minerList)
				{
					if (IsMinerInSet(specificGroup, miner) || implicitGroupSet.Contains(miner.GroupID) || implicitMinerSet.Contains(miner.ID))
					{
						result.Add(miner);
					}
				}
			}

			if (result == null)
			{
				result = minerList;
			}

			return result;
		}

		/// <summary>
		/// Keeps the selected groups, their direct children, the groups of the selected miners, and
		/// the parents of those groups. Parents are added in one pass over groupList, so a
		/// grandparent is kept only when the parent comes after its child. For example, with A(1,
		/// parent -1), B(2, parent 1), C(3, parent 2) and group 3 selected, the order [A,B,C]
		/// yields B and C, while [C,B,A] also yields A.
		/// </summary>
		public List<ISharedMinerGroupTree> FilterMinerGroups(List<ISharedMinerGroupTree> groupList, IEnumerable<ISharedMiner> allCurrentMinerList, ISharedUserGroup specificGroup)
		{
			List<ISharedMinerGroupTree> result = null;

			if (specificGroup.Mode != PrivilegeMode.Admin && specificGroup.Set == PrivilegeSet.Specify)
			{
				result = new List<ISharedMinerGroupTree>();

				var implicitGroupSet = new HashSet<int>();

				// Step 1: record the group of every selected miner found in allCurrentMinerList.
				if (specificGroup.SelectedMinerList.Count > 0)
				{
					foreach (var miner in allCurrentMinerList)
					{
						if (specificGroup.SelectedMinerList.Contains(miner.ID))
						{
							implicitGroupSet.Add(miner.GroupID);
						}
					}
				}

				foreach (var group in groupList)
				{
					// A negative ParentGroupId marks a top-level group, so there is no parent to
					// add.
					if (group.ParentGroupId >= 0)
					{
						if (specificGroup.SelectedGroupList.Contains(group.ID) || implicitGroupSet.Contains(group.ID))
						{
							implicitGroupSet.Add(group.ParentGroupId);
						}
					}
				}

				// IsMinerGroupInSet also accepts a group whose parent is selected, so direct
				// children of a selected group pass.
				foreach (var group in groupList)
				{
					if (IsMinerGroupInSet(specificGroup, group) || implicitGroupSet.Contains(group.ID))
					{
						result.Add(group);
					}
				}
			}

			if (result == null)
			{
				result = groupList;
			}

			return result;
		}

		/// <summary>
		/// Uses PoolSet rather than Set, so pool scope is independent of miner scope.
		/// </summary>
		public List<ISharedSinglePool> FilterPools(List<ISharedSinglePool> poolList, ISharedUserGroup specificGroup)
		{
			List<ISharedSinglePool> result = null;

			if (specificGroup.Mode != PrivilegeMode.Admin && specificGroup.PoolSet == PrivilegeSet.Specify)
			{
				result = new List<ISharedSinglePool>();

				foreach (var pool in poolList)
				{
					if (IsSinglePoolInSet(specificGroup, pool))
					{
						result.Add(pool);
					}
				}
			}

			if (result == null)
			{
				result = poolList;
			}

			return result;
		}


        public List<ISharedNotification> FilterNotifications(List<ISharedNotification> notificationList, ISharedUserGroup specificGroup)
        {
            List<ISharedNotification> result = null;

            // Only Admin skips filtering here. For a non-Admin group with Set All, the per-miner
            // HasAccess below still returns true for every miner notification.
            if (specificGroup.Mode != PrivilegeMode.Admin)
            {
                result = new List<ISharedNotification>();

                foreach (var notification in notificationList)
                {
                    // allow application notifications (MinerID == 0) to pass through, regardless of miner group settings
                    if (notification.MinerID == 0 || HasAccess(SecureFeatureType.MinerView, notification.MinerID, specificGroup))
                    {
                        result.Add(notification);
                    }
                }
            }

            if (result == null)
            {
                result = notificationList;
            }

            return result;
        }

		public bool HasAccess(SecureFeatureType featureType, ISharedUserGroup specificGroup)
		{
			return HasAccessToFeature(featureType, specificGroup);
		}

		/// <summary>
		/// Grants a feature from the group's mode and flags. A null SecureFeatures is read as the
		/// defaults, so a non-Admin group then gets only PoolInfo, FinancialDetails and
		/// Application, plus MinerOperation when it is not ViewOnly.
		/// </summary>
		public static bool HasAccessToFeature(SecureFeatureType featureType, ISharedUserGroup specificGroup)
		{
			var features = specificGroup.SecureFeatures ?? new SecureFeatures();

			// Miner Operation is different - it is made available to all users with write access
			if (featureType == SecureFeatureType.MinerOperation)
			{
				// A ViewOnly group does not return here; it falls through to the final false.
				if (specificGroup.Mode != PrivilegeMode.ViewOnly)
				{
					return true;
				}
			}

			else if (featureType == SecureFeatureType.PoolInfo)
			{
				return specificGroup.Mode == PrivilegeMode.Admin || features.PoolInfo;
			}
			else if (featureType == SecureFeatureType.PoolOperation)
			{
				return specificGroup.Mode == PrivilegeMode.Admin || features.PoolConfig;
			}
			else if (featureType == SecureFeatureType.PoolUserDefined)
			{
				return specificGroup.Mode == PrivilegeMode.Admin || features.PoolUserDefined;
			}
			else if (featureType == SecureFeatureType.ChangePassword)
			{
				// ChangePassword ignores Mode, so an Admin group also needs the flag.
				return features.ChangePassword;
			}
			else if (featureType == SecureFeatureType.FinancialDetails)
			{
				return specificGroup.Mode == PrivilegeMode.Admin || features.FinancialDetails;
			}
			else if (featureType == SecureFeatureType.BalanceDetails)
			{
				// Balance access also needs FinancialDetails; for example, a FullMiner group with
				// BalanceDetails true and FinancialDetails false gets false.
				return specificGroup.Mode == PrivilegeMode.Admin || (features.BalanceDetails && features.FinancialDetails);
			}
			else if (featureType == SecureFeatureType.ManageMinerGroups)
			{
				return specificGroup.Mode == PrivilegeMode.Admin || features.ManageMinerGroups;
			}
			else if (featureType == SecureFeatureType.OrganizeMiners)
			{
				return specificGroup.Mode == PrivilegeMode.Admin || features.OrganizeMiners;
			}
			else if (featureType == SecureFeatureType.MinerConfig)
			{
				return specificGroup.Mode == PrivilegeMode.Admin || features.MinerConfig;
			}
			else if (featureType == SecureFeatureType.TelegramNotifications)
			{
				return specificGroup.Mode == PrivilegeMode.Admin || features.TelegramNotifications;
			}
			else if (featureType == SecureFeatureType.AddNewMiner)
			{
				return specificGroup.Mode == PrivilegeMode.Admin || features.AddNewMiner;
			}
			else if (featureType == SecureFeatureType.UIConfig)
			{
				return specificGroup.Mode == PrivilegeMode.Admin || features.UIConfig;
			}
			else if (featureType == SecureFeatureType.ManageBackup)
			{
				return specificGroup.Mode == PrivilegeMode.Admin || features.ManageBackup;
			}
			else if (featureType == SecureFeatureType.Application)
			{
				return true;
			}

			// Reached by the unhandled types (Web, Options, MinerView, ApplicationReOpen) and by
			// MinerOperation for ViewOnly groups.
			return false;
		}

		/// <summary>
		/// Checks access to one miner or pool by ID. OrganizeMiners and MinerConfig must first pass
		/// the feature flag check. Miner features then need the looked-up miner to be in scope.
		/// PoolOperation needs the looked-up pool to be in scope. Any other type returns false, and
		/// so does MinerOperation or PoolOperation for a ViewOnly group.
		/// </summary>
		public bool HasAccess(SecureFeatureType featureType, int objectId, ISharedUserGroup specificGroup)
		{
			var result = false;

			if (featureType == SecureFeatureType.OrganizeMiners || featureType == SecureFeatureType.MinerConfig)
			{
				if (!HasAccess(featureType, specificGroup))
				{
					return false;
				}
			}

			// && binds tighter than ||, so the ViewOnly condition applies only to MinerOperation.
			if (featureType == SecureFeatureType.MinerView
				|| featureType == SecureFeatureType.OrganizeMiners
				|| featureType == SecureFeatureType.MinerConfig
				|| featureType == SecureFeatureType.MinerOperation && specificGroup.Mode != PrivilegeMode.ViewOnly)
			{
				if (specificGroup.Mode != PrivilegeMode.Admin && specificGroup.Set == PrivilegeSet.Specify)
				{
					// A null lookup result, or a null Miner inside it, gives false through
					// IsMinerInSet.
					var specificMiner = minerGetByIdFunc(objectId);

					if (IsMinerInSet(specificGroup, specificMiner))
					{
						result = true;
					}
				}
				else
				{
					result = true;
				}
			}
			else if (featureType == SecureFeatureType.PoolOperation && specificGroup.Mode != PrivilegeMode.ViewOnly)
			{
				if (specificGroup.Mode != PrivilegeMode.Admin && specificGroup.PoolSet == PrivilegeSet.Specify)
				{
					// A null pool from the lookup gives false through IsSinglePoolInSet.
					var specificPool = poolGetByIdFunc(objectId);

					if (IsSinglePoolInSet(specificGroup, specificPool))
					{
						result = true;
					}
				}
				else
				{
					result = true;
				}
			}

			return result;
		}

		/// <summary>
		/// Runs the same scope check as the ID overload on a miner that is already resolved,
		/// without the OrganizeMiners or MinerConfig flag check and without handling pools.
		/// </summary>
		public bool HasAccess(SecureFeatureType featureType, SharedMinerGroup miner, ISharedUserGroup specificGroup)
		{
			var result = false;
			if (featureType == SecureFeatureType.MinerView
				|| featureType == SecureFeatureType.OrganizeMiners
				|| featureType == SecureFeatureType.MinerConfig
				|| featureType == SecureFeatureType.MinerOperation && specificGroup.Mode != PrivilegeMode.ViewOnly)
			{
				if (specificGroup.Mode != PrivilegeMode.Admin && specificGroup.Set == PrivilegeSet.Specify)
				{
					if (IsMinerInSet(specificGroup, miner))
					{
						result = true;
					}
				}
				else
				{
					result = true;
				}
			}

			return result;
		}

		/// <summary>
		/// Visibility depends only on PoolSet and the selected pools; Mode matters only as the
		/// Admin bypass, and no feature flag is read.
		/// </summary>
		public bool HasPoolViewAccess(ISharedSinglePool pool, ISharedUserGroup specificGroup)
		{
			var result = false;

			if (specificGroup.Mode != PrivilegeMode.Admin && specificGroup.PoolSet == PrivilegeSet.Specify)
			{
				if (IsSinglePoolInSet(specificGroup, pool))
				{
					result = true;
				}
			}
			else
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Matches a miner by its own ID or by its immediate group; a null miner gives false.
		/// </summary>
		public static bool IsMinerInSet(ISharedUserGroup group, ISharedMiner miner)
		{
			return miner != null && (group.SelectedMinerList.Contains(miner.ID) || group.SelectedGroupList.Contains(miner.GroupID));
		}

		/// <summary>
		/// Also matches the root group, so selecting a top-level group covers miners in nested
		/// groups. For example, with group 5 selected, a miner in group 12 whose RootGroupId is 5
		/// passes.
		/// </summary>
		private bool IsMinerInSet(ISharedUserGroup group, SharedMinerGroup miner)
		{
			return miner != null && miner.Miner != null && (group.SelectedMinerList.Contains(miner.Miner.ID) || group.SelectedGroupList.Exists(i => i == miner.Miner.GroupID || i == miner.RootGroupId));
		}

		/// <summary>
		/// A null pool gives false; otherwise the pool must be in SelectedPoolList.
		/// </summary>
		public static bool IsSinglePoolInSet(ISharedUserGroup group, ISharedSinglePool pool)
		{
			return pool != null && group.SelectedPoolList.Contains(pool.ID);
		}

		/// <summary>
		/// Matches a group that is selected itself or whose parent is selected. A negative parent
		/// never matches, so a selected ID of -1 does not pull in top-level groups.
		/// </summary>
		private bool IsMinerGroupInSet(ISharedUserGroup group, ISharedMinerGroupTree miner)
		{
			return miner != null && group.SelectedGroupList.Exists(i => i == miner.ID || miner.ParentGroupId >= 0 && i == miner.ParentGroupId);
		}
	}
}
