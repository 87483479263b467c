/*
 * Miner statistics a rule can test: shares, percentages, hardware errors and hash rates.
 */
using CaldeRia.Infrastructure.Themes;

namespace CaldeRia.Components.Intelligence.Properties {
	public enum StatisticsPropertyType {
		Accepted,
		AcceptedPercent,
		Rejected,
		RejectedPercent,
		HWErrorPercent,
		KHash5s,
		KHashAvg, 
	}

}
