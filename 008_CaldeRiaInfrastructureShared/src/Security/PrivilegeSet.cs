/*
 * The selection scope: All grants every item, while Specify limits access to the selected IDs.
 */
using System;

namespace CaldeRia.Infrastructure.Shared.Security
{
	[Serializable]
	public enum PrivilegeSet
	{
		All = 0,
		Specify = 1
	}
}
