/*
 * Describes what a user group may access: its privilege mode, its miner and pool scope, the miner,
 * group and pool IDs it has selected, and its feature flags.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Shared.Security;

namespace CaldeRia.Infrastructure.Shared.Accounts
{
	public interface ISharedUserGroup
	{
		PrivilegeSet Set { get; set; }
		PrivilegeMode Mode { get; set; }
		PrivilegeSet PoolSet { get; set; }

		List<int> SelectedMinerList { get; set; }
		List<int> SelectedGroupList { get; set; }
		List<int> SelectedPoolList { get; set; }

		SecureFeatures SecureFeatures { get; set; }
	}
}
