/*
 * Profit profile entry: per-algorithm settings, a profile type, a settable numeric ID and a
 * description.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;

public interface ProfitProfileItem {
	List<AlgorithmSettings> AlgorithmSettingsList { get; }
	ProfitProfileType Type { get; }
	int ID { get; set; }
	string GetDescription();
}
