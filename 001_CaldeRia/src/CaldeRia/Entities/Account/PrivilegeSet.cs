/*
 * Serializable choice to grant all privileges or a specified subset.
 */
using System;

namespace CaldeRia.Entities.Account {

	[Serializable]
	public enum PrivilegeSet {
		All,
		Specify
	}

}
