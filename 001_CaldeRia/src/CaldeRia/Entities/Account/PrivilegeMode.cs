/*
 * Serializable account privilege levels: admin, full miner access or view only.
 */
using System;

namespace CaldeRia.Entities.Account {

	[Serializable]
	public enum PrivilegeMode {
		Admin,
		FullMiner,
		ViewOnly
	}

}
