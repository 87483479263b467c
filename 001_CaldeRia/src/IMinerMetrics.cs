/*
 * Contract for one miner metric, read as a number and as text.
 */
using CaldeRia.Infrastructure.Mining.Currency;

internal interface IMinerMetrics {
	double GetNumericValue();
	string GetTextValue();
}
