/*
 * Serializable pool service kinds: user-defined, multi-coin pool or single-coin pool.
 */
using System;
using PW = CaldeRia.Infrastructure.Miner.Worker;
using D = CaldeRia.Infrastructure.Contracts.Settings;

namespace CaldeRia.Components.ProfitSwitching.Pools {
	[Serializable]
	public enum PoolServiceType {
		UserDefined,
		MultiCoinPool,
		SingleCoinPool,
	}

}
