/*
 * Serializable feature areas that access rights can cover: application, web, options, and miner
 * and pool operations.
 */
using System;
using CaldeRia.Components.Intelligence.Properties;
using CaldeRia.Infrastructure.Contracts.Miner.Advanced;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings.Miner;

namespace CaldeRia.Entities.Account {
	[Serializable]
	public enum SecureFeatureType {
		Application,
		Web,
		Options,
		MinerOperation,
		MinerView,
		PoolOperation
	}

}
