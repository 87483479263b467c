/*
 * Contract that turns miner, statistics, config and system status snapshots into one string.
 */
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Contracts.Status.System;

namespace CaldeRia.Components.Intelligence {
	public interface IProgressEval {
		string Get(MinerStatus status, StatsStatus stats, ConfigStatus config, SystemStatus system);
	}

}
