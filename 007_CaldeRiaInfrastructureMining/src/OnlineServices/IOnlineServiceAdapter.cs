/*
 * Contract for one online service. It exposes the service's statistics, its web and API addresses,
 * API info for a given key, and its own provider type. It also gives a revenue estimate for a
 * miner, algorithm and hash rate, and its mining regions with a default. Callers can check whether
 * it is configurable and get a worker name adjusted to its rules.
 */
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Mining.Pools;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Mining.OnlineServices {
    public interface IOnlineServiceAdapter {
        List<OnlineServiceEntry> GetServiceStats();

        string GetWebSite();

        string GetApiWebSite();

        string GetApiInfo(string apiKey);

        OnlineServiceType GetProviderType();

        double GetMyRevenuePerDay(MinerBase miner, string algorithm, double hashRate);

        List<MiningRegion> GetRegions();

        MiningRegion GetDefaultRegion();

        /// <summary>
        /// Fills the given pool generation properties for the chosen region and pool service, so
        /// callers get service-specific values back through the properties object.
        /// </summary>
        void UpdateGeneratePoolProperties(GeneratePoolProperties properties, MiningRegion miningRegion, PoolService poolService);

        bool IsConfigurable();

        string UpdateWorkerName(string worker);
    }
}
