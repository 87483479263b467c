/*
 * Serializable set of four cloud modes, from Disabled to partial or full enabling.
 */
using System;

namespace CaldeRia.Components.Cloud
{
	[Serializable]
	public enum CloudState {
		Disabled,
		EnableAll,
		EnableMonitoring,
		EnableBasic
	}
}
