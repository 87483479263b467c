/*
 * Contract for an online service provider. It lists service entries, gives name, URL, per-key
 * values and type, and computes a profit figure for a miner from a key and value.
 */
using System.Collections.Generic;
using CaldeRia.Components.OnlineServices;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Intelligence;

internal interface IOnlineServiceProvider {
	List<OnlineServiceEntry> GetOnlineServices();
	string GetServiceName();
	string GetServiceUrl();
	string GetServiceKey(string key);
	OnlineServiceType GetProviderType();
	double CalculateProfit(MinerBase miner, string key, double value);
}
