/*
 * Contract for a source of coin statistics, coin labels by key and a summary.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Components.Currency;

internal interface ICoinStatsProvider {
	List<CoinStats> GetCoinStatsList();
	string GetCoinLabel(string key);
	string GetCoinSummary();
}
