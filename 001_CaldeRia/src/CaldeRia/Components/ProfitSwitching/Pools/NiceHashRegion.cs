/*
 * Serializable NiceHash region codes: EU, USA, HK, JP, IN and BR.
 */
using System;
using CaldeRia.Components.Intelligence.Properties;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.Components.ProfitSwitching.Pools
{
	[Serializable]
	public enum NicehashRegion {
		EU, USA, HK, JP, IN, BR
	}
	
}
