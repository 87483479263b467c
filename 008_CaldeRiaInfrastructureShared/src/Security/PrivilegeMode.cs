/*
 * The privilege level of a user group; SecurityFilter compares it against Admin and ViewOnly.
 */
using System;

namespace CaldeRia.Infrastructure.Shared.Security
{
	[Serializable]
	public enum PrivilegeMode
	{
		Admin = 0,
		FullMiner = 1,
		ViewOnly = 2
	}
}
