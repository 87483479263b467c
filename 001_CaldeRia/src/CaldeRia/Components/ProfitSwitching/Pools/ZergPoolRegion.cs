/*
 * Serializable region choice for ZergPool pools: Europe or USA.
 */
using System;
using CaldeRia.Components.Intelligence.Properties;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.Components.ProfitSwitching.Pools {
	[Serializable]
	public enum ZergPoolRegion {
		Europe, USA
	}
}
