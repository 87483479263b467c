/*
 * Serializable results of a user sign-in check. An unset value is InvalidUser (0), not Success.
 */
using System;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.Components.Security {
	[Serializable]
	public enum UserAuthResult {
		InvalidUser,
		InvalidPassword,
		RequireMorePrivileges,
		Failure,
		Success,
	}

}
